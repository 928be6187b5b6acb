/*
 * Exercises the map scene's steering systems, order feedback, weather and scene scripts through
 * xunit facts. Each fact builds its GameObjects in code, advances the Host loop with Frame or Run,
 * and asserts on positions, sprites, mesh UVs or render settings. The constructor clears Host and
 * the static singletons and flags these components read, so every fact starts from the same empty
 * state whatever the run order. Boid<T> and Arrow are the shared builders, and Arrow reaches the
 * private CommandoControl.showArrowAt through reflection.
 */
using System.Collections.Generic;
using CurveExtended;
using UnityEngine;
using Xunit;

// Vehicle boids (J13), command feedback (J18), weather (J19) and the scene scripts left over in jobs/B.md section 3.
public class MapSceneTests
{
	/// <summary>
	/// xunit makes a new instance per fact, so this constructor is the per-fact reset. Without it a
	/// worldMode left true by one fact would change the push-out that another fact asserts.
	/// </summary>
	public MapSceneTests()
	{
		Host.Reset();
		BoidSystem.instance = null;
		MapSceneBoidSystem.instance = null;
		MapPlayerVehicle.worldMode = false;
		CommandoControl.instance = null;
		PathDisplaySystem.instance = null;
	}

	/// <summary>
	/// Names the object after T and places it before adding T. The radius argument is applied only
	/// when the added component is a Boid or derives from it, and is ignored for any other T.
	/// </summary>
	static T Boid<T>(Vector3 at, float radius = 1) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = at;
		T boid = go.AddComponent<T>();
		if (boid is Boid)
			(boid as Boid).radius = radius;
		return boid;
	}

	[Fact]
	public void BoidSystemSpreadsCrowdedVehiclesApart()
	{
		// Both boids have radius 1 and start 0.5 apart, so they overlap. After the run the car
		// must be pushed past x -0.5 and the truck past 1.5, with the car's y still 0. The truck's
		// Motor must also get a targetDirection pointing along +x.
		new GameObject("Boids").AddComponent<BoidSystem>();
		Boid car = Boid<Boid>(Vector3.zero);
		Boid truck = Boid<Boid>(new Vector3(0.5f, 0, 0));
		truck.motor = truck.gameObject.AddComponent<Motor>();

		Host.Run(2);

		Assert.True(car.transform.position.x < -0.5f);
		Assert.True(truck.transform.position.x > 1.5f);
		Assert.Equal(0, car.transform.position.y);
		Assert.True(truck.motor.targetDirection.x > 0.5f);
	}

	[Fact]
	public void StandingBoidsPushMovingOnesOutOfTheirRadiusOffTheWorldMap()
	{
		new GameObject("Boids").AddComponent<BoidSystem>();
		// The post has radius 2 and dontMove, and the car starts at x 1 inside it. After one frame
		// the car must be at x 2 or more, which is the post's edge.
		Boid post = Boid<Boid>(Vector3.zero, 2);
		post.dontMove = true;
		Boid car = Boid<Boid>(new Vector3(1, 0, 0), 0.1f);
		Host.Frame();
		Assert.True(car.transform.position.x >= 2);

		// With worldMode on, the same start must leave the car below x 1.1, so the standing boid
		// no longer pushes it out.
		MapPlayerVehicle.worldMode = true;
		car.transform.position = new Vector3(1, 0, 0);
		Host.Frame();
		Assert.True(car.transform.position.x < 1.1f);

		// The river object stays inactive until baseBoids is assigned, because Unity runs Awake
		// and OnEnable only on activation. The boat starts 2 from the base boid at z 10 and must
		// end at z 7 or less.
		Host.Reset();
		GameObject river = new GameObject("River");
		river.SetActive(false);
		RiverBoidSystem system = river.AddComponent<RiverBoidSystem>();
		system.baseBoids = new[] { Boid<SphereBoidHelper>(new Vector3(0, 0, 10)) };
		river.SetActive(true);
		Boid boat = Boid<Boid>(new Vector3(0, 0, 8), 0.1f);
		Host.Frame();
		Assert.True(boat.transform.position.z <= 7);
	}

	[Fact]
	public void RoadPatrolMemberFacesItsFrustumAndSteersItsBoid()
	{
		new GameObject("Boids").AddComponent<BoidSystem>();
		RoadPatrolMember member = Boid<Boid>(Vector3.zero).gameObject.AddComponent<RoadPatrolMember>();
		// A 90 degree turn about y makes the transform face +x, so frustumFacing must equal
		// Vector2.right, read in the x/z plane.
		member.transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Frame();
		Assert.True((member.frustumFacing - Vector2.right).magnitude < 0.0001f);
		Assert.Equal(30, member.halfFrustumView);

		// seek is called again before every frame. After 30 frames the member must have moved more
		// than 0.3 toward the target on +z.
		for (int i = 0; i < 30; i++)
		{
			member.seek(new Vector3(0, 0, 50), 1);
			Host.Frame();
		}
		Assert.True(member.transform.position.z > 0.3f);
	}

	[Fact]
	public void MapSceneBoidsOfARouteSpreadApart()
	{
		// This repeats the first separation check for MapSceneBoidSystem along z. The boids list
		// is assigned while the object is inactive, and the moving boid carries a RouteCar.
		GameObject go = new GameObject("Map boids");
		go.SetActive(false);
		go.AddComponent<MapSceneBoidSystem>().boids = new List<MapSceneBoid>();
		go.SetActive(true);
		MapSceneBoid a = Boid<MapSceneBoid>(Vector3.zero);
		MapSceneBoid b = Boid<MapSceneBoid>(new Vector3(0, 0, 0.5f));
		b.gameObject.AddComponent<RouteCar>();

		Host.Run(2);

		Assert.True(a.transform.position.z < -0.5f);
		Assert.True(b.transform.position.z > 1.5f);
	}

	[Fact]
	public void BoidsKeepTheirCourseAndSteerAwayFromAHigherPriorityBoidInRange()
	{
		// The car seeks straight along +z while a priority 2 boid sits 2 to its right. It must end
		// left of x -0.5 and still have advanced in z. The second priority 2 boid at x 50 is out
		// of range and checks that only near boids steer it.
		new GameObject("Boids").AddComponent<BoidSystem>();
		Boid car = Boid<Boid>(Vector3.zero);
		Boid<Boid>(new Vector3(2, 0, 0)).priority = 2;
		Boid<Boid>(new Vector3(50, 0, 0)).priority = 2;
		for (int i = 0; i < 120; i++)
		{
			car.seek(new Vector3(0, 0, 50), 1);
			Host.Frame();
		}
		Assert.True(car.transform.position.x < -0.5f && car.transform.position.z > 0);

		// The same course is run again after a reset, with MapSceneBoid under a
		// MapSceneBoidSystem, and must give the same result.
		Host.Reset();
		GameObject go = new GameObject("Map boids");
		go.SetActive(false);
		go.AddComponent<MapSceneBoidSystem>().boids = new List<MapSceneBoid>();
		go.SetActive(true);
		MapSceneBoid truck = Boid<MapSceneBoid>(Vector3.zero);
		Boid<MapSceneBoid>(new Vector3(2, 0, 0)).priority = 2;
		Boid<MapSceneBoid>(new Vector3(50, 0, 0)).priority = 2;
		for (int i = 0; i < 120; i++)
		{
			truck.seek(new Vector3(0, 0, 50), 1);
			Host.Frame();
		}
		Assert.True(truck.transform.position.x < -0.5f && truck.transform.position.z > 0);
	}

	[Fact]
	public void SteerWaveManagerSendsASoldierEveryIntervalAtTheBase()
	{
		// The soldat asset gets a BoidBase, so spawned copies can be collected as BoidBase in
		// waves.boids. After 2.1 there must be two, the second at distance 10 from the base at the
		// origin and targeting that base's BoidBase.
		GameObject soldat = Host.Asset("Soldat");
		soldat.AddComponent<BoidBase>();
		GameObject go = new GameObject("Waves");
		go.SetActive(false);
		SteerWaveManager waves = go.AddComponent<SteerWaveManager>();
		waves.soldat = soldat;
		waves.targetBase = Boid<BoidBase>(Vector3.zero).gameObject;
		waves.boids = new List<BoidBase>();
		go.SetActive(true);

		Host.Run(2.1f);

		Assert.Equal(2, waves.boids.Count);
		Assert.Equal(10, waves.boids[1].transform.position.magnitude, 3);
		Assert.Same(waves.targetBase.GetComponent<BoidBase>(), waves.boids[1].target);
	}

	[Fact]
	public void PinScriptHidesItsMarkerAndDropsItsEditorObject()
	{
		// After one frame the pin's MeshRenderer must be disabled and the referenced label
		// destroyed. Unity's overloaded == reports a destroyed object as null, which the second
		// assert relies on.
		GameObject go = new GameObject("Pin");
		go.SetActive(false);
		MeshRenderer marker = go.AddComponent<MeshRenderer>();
		GameObject editorOnly = new GameObject("Label");
		go.AddComponent<PinScript>().refToDestroy = editorOnly;
		go.SetActive(true);
		Host.Frame();

		Assert.False(marker.enabled);
		Assert.True(editorOnly == null);
	}

	[Fact]
	public void TilemapQuadCyclesItsFrameStripAndFacesTheCamera()
	{
		// The expected uv x values are 15 * 32 / 800 = 0.6 after the first frame, 32 / 800 = 0.04
		// after a further 0.1, and 0 after 12.3 more, so the strip advances and wraps. With the
		// camera at z -10, forward must point back toward it.
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		Tilemap quad = new GameObject("Billboard").AddComponent<Tilemap>();
		Host.Frame();
		Mesh mesh = quad.GetComponent<MeshFilter>().mesh;
		Assert.Equal(15 * 32 / 800f, mesh.uv[0].x, 4);

		Host.Run(0.1f);
		Assert.Equal(32 / 800f, mesh.uv[0].x, 4);
		Host.Run(12.3f);
		Assert.Equal(0, mesh.uv[0].x, 4);
		Assert.Equal(Vector3.back, quad.transform.forward);
	}

	[Fact]
	public void CurveExtensionSetsLinearTangentsAndSteppedKeys()
	{
		// Keys (0,0), (1,2) and (3,1) give segment slopes (2 - 0) / 1 = 2 and (1 - 2) / 2 = -0.5.
		// Key 0's out tangent and key 1's in tangent must therefore be 2, and key 1's out tangent
		// -0.5. A stepped key must get an infinite out tangent.
		AnimationCurve curve = new AnimationCurve(KeyframeUtil.GetNew(0, 0, TangentMode.Linear), KeyframeUtil.GetNew(1, 2, TangentMode.Linear), KeyframeUtil.GetNew(3, 1, TangentMode.Linear));

		curve.UpdateAllLinearTangents();

		Assert.Equal(2, curve[0].outTangent);
		Assert.Equal(2, curve[1].inTangent);
		Assert.Equal(-0.5f, curve[1].outTangent);
		Assert.Equal(TangentMode.Linear, KeyframeUtil.GetKeyTangentMode(curve[2], 0));
		Assert.Equal(float.PositiveInfinity, KeyframeUtil.GetNew(0, 0, TangentMode.Stepped).outTangent);
	}

	// The arrow the squad control drops where an order goes (CommandoControl.showArrowAt, reached from its mouse orders).
	static CommandArrow Arrow(string kind, Transform on)
	{
		// The prefab's child sprite defaults to walkArrow and is registered in Resources as
		// commandArrow. A CommandoControl and its MouseCursorSprite are created only when none
		// exists, since a fact may call Arrow twice. showArrowAt is found by its exact (Vector3,
		// string, Transform) signature and invoked at (3, 0, 4), and the arrow is then looked for
		// under the given transform.
		GameObject prefab = Host.Asset("commandArrow");
		CommandArrow arrow = prefab.AddComponent<CommandArrow>();
		arrow.GOSprite = new GameObject("Sprite");
		arrow.GOSprite.transform.SetParent(prefab.transform);
		arrow.GOSprite.AddComponent<SpriteRenderer>().sprite = arrow.walkArrow = new Sprite();
		arrow.healArrow = new Sprite();
		Resources.Add("commandArrow", prefab);
		if (CommandoControl.instance == null)
		{
			new GameObject("MouseCursor").AddComponent<MouseCursorSprite>();
			new GameObject("Control").AddComponent<CommandoControl>();
		}
		typeof(CommandoControl).GetMethod("showArrowAt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { typeof(Vector3), typeof(string), typeof(Transform) }, null)
			.Invoke(CommandoControl.instance, new object[] { new Vector3(3, 0, 4), kind, on });
		return on.GetComponentInChildren<CommandArrow>();
	}

	[Fact]
	public void OrderArrowShowsItsKindAboveTheTargetAndGoes()
	{
		// The heal arrow must switch its sprite to healArrow and sit 0.5 above the requested
		// point, at (3, 0.5, 4).
		Transform wounded = new GameObject("Wounded").transform;
		CommandArrow heal = Arrow("healArrow", wounded);
		Host.Frame();

		Assert.Same(heal.healArrow, heal.GOSprite.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(new Vector3(3, 0.5f, 4), heal.transform.position);
		// A walk arrow must keep walkArrow. After 0.8 more the first arrow must have been
		// destroyed.
		CommandArrow walk = Arrow("walkArrow", new GameObject("Ground").transform);
		Host.Frame();
		Assert.Same(walk.walkArrow, walk.GOSprite.GetComponent<SpriteRenderer>().sprite);
		Host.Run(0.8f);
		Assert.True(heal == null);
	}

	[Fact]
	public void PathDisplayPlacesOneMarkerPerDestinationAskedThisFrame()
	{
		// The pool starts with one inactive marker. Three destinations asked in one frame must
		// grow it to three, each active at its destination raised 0.125 in y.
		GameObject marker = new GameObject("Marker");
		marker.SetActive(false);
		GameObject go = new GameObject("PathDisplay");
		go.SetActive(false);
		PathDisplaySystem display = go.AddComponent<PathDisplaySystem>();
		display.pathDestinyObj = new List<GameObject> { marker };
		go.SetActive(true);

		PathDisplaySystem.addDestinyDraw(new Vector3(1, 0, 0));
		PathDisplaySystem.addDestinyDraw(new Vector3(2, 0, 0));
		PathDisplaySystem.addDestinyDraw(new Vector3(3, 0, 0));
		Host.Frame();
		Assert.Equal(3, display.pathDestinyObj.Count);
		Assert.Equal(new Vector3(3, 0.125f, 0), display.pathDestinyObj[2].transform.position);
		Assert.True(display.pathDestinyObj[2].activeSelf);

		// The next frame asks for only one destination. It must reuse the first marker and
		// deactivate the extra ones, which stay in the list.
		PathDisplaySystem.addDestinyDraw(new Vector3(5, 0, 0));
		Host.Frame();
		Assert.Equal(new Vector3(5, 0.125f, 0), marker.transform.position);
		Assert.False(display.pathDestinyObj[1].activeSelf);
	}

	[Fact]
	public void WeatherFadesTheLightsAndSkyToEachNextWeather()
	{
		// The component sits inactive until the lights, the two weather entries, the target
		// weather 1 and speed 0.5 are set.
		GameObject sun = new GameObject("Sun");
		sun.SetActive(false);
		WeatherControl weather = sun.AddComponent<WeatherControl>();
		weather.lights = new[] { sun.AddComponent<Light>() };
		weather.weatherData = new[]
		{
			new WeatherData { ambientColor = Color.black, lightRotation = Quaternion.identity, lightData = new[] { new LightData { color = Color.black, intensity = 0 } } },
			new WeatherData { ambientColor = Color.white, lightRotation = Quaternion.Euler(90, 0, 0), lightData = new[] { new LightData { color = Color.white, intensity = 2 } } },
		};
		weather.currentWeather = 1;
		weather.weatherSpeed = 0.5f;
		sun.SetActive(true);

		// At speed 0.5 the values must be halfway after 1 second: ambient red 0.5, intensity 1 of
		// 2, and 45 of 90 degrees of rotation.
		Host.Run(1);
		Assert.Equal(0.5f, RenderSettings.ambientSkyColor.r, 2);
		Assert.Equal(1, weather.lights[0].intensity, 2);
		Assert.Equal(45, Quaternion.Angle(Quaternion.identity, sun.transform.rotation), 0);

		// At 2.5 in total the current weather must be back to 0, and the values a quarter of the
		// way back toward black: red 0.75 and intensity 1.5.
		Host.Run(1.5f);
		Assert.Equal(0, weather.currentWeather);
		Assert.Equal(0.75f, RenderSettings.ambientSkyColor.r, 2);
		Assert.Equal(1.5f, weather.lights[0].intensity, 2);
	}
}
