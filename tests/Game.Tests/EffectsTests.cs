/*
 * Exercises stage triggers, cosmetic effects, voice lines, off-screen HUD markers, sprite-sheet
 * UVs, attack previews, gamepad steering and camera registration. Each test builds the components
 * it needs by hand on top of the shared Field scene. It then steps time with Host.Frame or
 * Host.Run and asserts on the state those components leave behind. Because the constructor
 * rebuilds everything, no test sees objects or statics left by another.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Stage triggers, visual and feedback helpers, the helper library, gamepad steering and the scene leftovers.
public class EffectsTests
{
	/// <summary>
	/// Order matters: Host.Reset clears the previous scene before Field.Build lays down ground,
	/// camera and prefabs. MainGameCamera.instance is cleared last, so
	/// FirstGameCameraBecomesTheMainOne starts with no main game camera.
	/// </summary>
	public EffectsTests()
	{
		Host.Reset();
		Field.Build();
		MainGameCamera.instance = null;
	}

	/// <summary>
	/// The area is built inactive and switched on only once its trigger collider and StageHitArea
	/// with objToActivate are in place, so the component wakes fully configured.
	/// </summary>
	static GameObject Area(Vector3 pos, GameObject toActivate)
	{
		GameObject area = new GameObject("Area");
		area.SetActive(false);
		area.transform.position = pos;
		area.AddComponent<BoxCollider>().isTrigger = true;
		area.AddComponent<StageHitArea>().objToActivate = toActivate;
		area.SetActive(true);
		return area;
	}

	[Fact]
	public void HitAreaActivatesItsObjectWhenACommandoEntersNotAFoe()
	{
		GameObject reinforcements = new GameObject("Reinforcements");
		reinforcements.SetActive(false);
		GameObject other = new GameObject("Other");
		other.SetActive(false);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(-5, 0, 0), false, 0);
		// A foe stands inside the second area from the start. The final assert expects that area
		// never to fire, so only a commando entering counts.
		Field.Soldier<Enemy_BasePatrol>(new Vector3(5, 0, 5), true, 0);
		StageHitArea area = Area(new Vector3(0, 0, 0), reinforcements).GetComponent<StageHitArea>();
		StageHitArea foeArea = Area(new Vector3(5, 0, 5), other).GetComponent<StageHitArea>();
		Host.Run(0.2f);
		Assert.False(area.triggered);

		// The path from x −5 to x 3 passes through the area at the origin, walked at the boid
		// speed of 5 that Field.Soldier gives.
		mate.goToPath(TilemapUtilities.getPath(mate.gameObject, new Vector3(3, 0, 0)));
		Host.Run(3);

		Assert.True(area.triggered && reinforcements.activeSelf);
		Assert.False(foeArea.triggered || other.activeSelf);
	}

	[Fact]
	public void ProximityTriggerFiresWhenTheMainBoatComesNear()
	{
		GameObject boat = new GameObject("_MainBoat");
		boat.transform.position = new Vector3(0, 0, -20);
		GameObject ambush = new GameObject("Ambush");
		ambush.SetActive(false);
		StageProximityTrigger trigger = new GameObject("Trigger").AddComponent<StageProximityTrigger>();
		trigger.triggerObject = ambush;
		// At z −5 the boat is 5 from the trigger at the origin, inside minimunDistance 6; at z −20
		// it is 20 away and the ambush stays off.
		trigger.minimunDistance = 6;
		GameObject raid = new GameObject("Raid");
		raid.SetActive(false);
		// The bridge trigger measures from its own target at z −30 with its default distance: the
		// boat at −5 is 25 away and leaves it off, while at −27 it is 3 away and fires it.
		StageProximityTrigger bridge = new GameObject("BridgeTrigger").AddComponent<StageProximityTrigger>();
		bridge.target = new GameObject("Bridge");
		bridge.target.transform.position = new Vector3(0, 0, -30);
		bridge.triggerObject = raid;
		Host.Run(0.5f);
		Assert.False(ambush.activeSelf);

		boat.transform.position = new Vector3(0, 0, -5);
		Host.Frame();

		Assert.True(ambush.activeSelf);
		Assert.False(raid.activeSelf);
		boat.transform.position = new Vector3(0, 0, -27);
		Host.Frame();
		Assert.True(raid.activeSelf);
	}

	[Fact]
	public void StealthStageShowsOnlyItsStartSection()
	{
		// The stage stays inactive until every section has its EnemyHQ, StageSection and camera
		// point and the manager knows its start, so the manager starts on a complete hierarchy.
		GameObject stage = new GameObject("Stage");
		stage.SetActive(false);
		StageSection[] sections = new StageSection[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject s = Field.Child(stage, "Section" + i);
			s.AddComponent<EnemyHQ>();
			sections[i] = s.AddComponent<StageSection>();
			sections[i].cameraCenterPoint = s;
		}
		stage.AddComponent<StealthStageManager>().startSection = sections[1];
		stage.SetActive(true);

		Host.Frame();

		Assert.True(sections[1].gameObject.activeSelf);
		Assert.False(sections[0].gameObject.activeSelf || sections[2].gameObject.activeSelf);
		// A hidden section's EnemyHQ stays off, not just its object.
		Assert.False(sections[0].GetComponent<EnemyHQ>().turnedOn);
		Assert.Same(sections[1], StageSection.instance);
	}

	[Fact]
	public void ShadowFollowsItsObjectOnTheTerrainAndHidesOffIt()
	{
		// The shadow prefab is registered under _misc/shadow before the addon is added; the sprite
		// is then read as the grenade's first child.
		GameObject shadow = Host.Asset("shadow");
		Resources.Add("_misc/shadow", shadow);
		GameObject grenade = new GameObject("Grenade");
		grenade.transform.position = new Vector3(2, 5, 1);
		grenade.AddComponent<ShadowSpriteAddon>();
		Host.Frame();
		Transform sprite = grenade.transform.GetChild(0);
		// The slab's top is at y 0 (centre −0.5, height 1), so 0.15 is the shadow's lift above the
		// terrain under the grenade, and x follows the grenade's x of 2.
		Assert.Equal(0.15f, sprite.position.y, 3);
		Assert.Equal(2, sprite.position.x);

		// x 40 lies outside the 20-wide slab spanning −10 to 10, so with no terrain beneath it the
		// shadow is switched off.
		grenade.transform.position = new Vector3(40, 5, 0);
		Host.Frame();

		Assert.False(sprite.gameObject.activeSelf);
	}

	[Fact]
	public void DamagedSoldierSmokesBelow40PercentEnergy()
	{
		DutyCommando mate = Field.Soldier<DutyCommando>(Vector3.zero, false, 0);
		SmokeIfDamaged smoke = new GameObject("Smoke").AddComponent<SmokeIfDamaged>();
		smoke.character = mate;
		smoke.dustSprite = new GameObject("dust");
		smoke.dustSprite.SetActive(false);
		Host.Frame();
		// With maxEnergy 10, energy 5 is 50% and shows no dust; 3.5 is 35%, below the 40% line,
		// and turns the dust on.
		mate.currentEnergy = 5;
		Host.Frame();
		Assert.False(smoke.dustSprite.activeSelf);

		mate.currentEnergy = 3.5f;
		Host.Frame();

		Assert.True(smoke.dustSprite.activeSelf);
	}

	[Fact]
	public void FlyingBodyLandingOnTheRoadRollsAwayThenVanishes()
	{
		// A road slab tagged RoadTerrain lies under the body; its top is at y 1, where the body
		// starts.
		GameObject road = Field.Wall(new Vector3(0, 0.5f, 0), new Vector3(20, 1, 4));
		road.tag = "RoadTerrain";
		GameObject body = new GameObject("Body");
		body.SetActive(false);
		body.transform.position = new Vector3(0, 1, 0);
		body.AddComponent<Rigidbody>();
		body.AddComponent<BoxCollider>();
		FlyingSoldier flying = body.AddComponent<FlyingSoldier>();
		flying.flatty = Field.Child(body, "flatty");
		Animator flatty = flying.flatty.AddComponent<Animator>();
		flying.flatty.AddComponent<Sprite8>();
		body.SetActive(true);
		Host.Run(1);

		// Landing on the road sets both animator flags, rolls the body past x −10 within a second
		// and makes its Rigidbody kinematic. 3.1 seconds later the body is destroyed, which
		// Unity's overloaded == reports as null.
		Assert.True(flatty.GetBool("setToBlowUp") && flatty.GetBool("setToRoll"));
		Assert.True(body.transform.position.x < -10);
		Assert.True(body.GetComponent<Rigidbody>().isKinematic);
		Host.Run(3.1f);
		Assert.True(body == null);
	}

	[Fact]
	public void DebrisIsKickedAndGoneAfter4Seconds()
	{
		GameObject debris = new GameObject("Debris");
		debris.SetActive(false);
		RandomKickAndDie kick = debris.AddComponent<RandomKickAndDie>();
		kick.rigid = debris.AddComponent<Rigidbody>();
		// forceY 300 lifts the debris above y 1 within half a second; at 4.1 seconds in total it
		// has been destroyed.
		kick.forceY = 300;
		debris.SetActive(true);
		Host.Run(0.5f);
		Assert.True(debris.transform.position.y > 1);

		Host.Run(3.6f);

		Assert.True(debris == null);
	}

	[Fact]
	public void BlinkingMeshAsksForTheWhiteFadeEveryFrame()
	{
		GameObject mesh = new GameObject("Mesh");
		Animator animator = mesh.AddComponent<Animator>();
		// hardDisableFade starts true so the first frame shows it being cleared. The trigger is
		// then reset by hand, so the second frame proves fadingWhite is set again each frame
		// rather than left over.
		animator.SetBool("hardDisableFade", true);
		mesh.AddComponent<SetMeshToBlink>();
		Host.Frame();
		Assert.False(animator.GetBool("hardDisableFade"));
		animator.ResetTrigger("fadingWhite");

		Host.Frame();

		Assert.True(animator.GetBool("fadingWhite"));
	}

	[Fact]
	public void HideRendererTurnsItsMeshOffWhenItWakes()
	{
		GameObject marker = new GameObject("Marker");
		MeshRenderer renderer = marker.AddComponent<MeshRenderer>();

		// No frame is run: the renderer is already off when AddComponent returns, so the work
		// happens as the component wakes.
		marker.AddComponent<HideRenderer>();

		Assert.False(renderer.enabled);
	}

	[Fact]
	public void OffscreenTagPointsAtItsSoldierFromTheScreenEdgeWhileItIsOffScreen()
	{
		Enemy_BasePatrol enemy = Field.Soldier<Enemy_BasePatrol>(new Vector3(8, 0, 0), true, 0);
		GameObject canvas = new GameObject("Canvas");
		RectTransform hud = canvas.AddComponent<RectTransform>();
		// With a 1280 by 720 HUD and a 40-wide tag, the expected x of 600 is 640 minus 20, the tag
		// held inside the right edge by its half width while the enemy at x 8 is right of the
		// view.
		hud.sizeDelta = new Vector2(1280, 720);
		GameObject go = new GameObject("OosTag");
		RectTransform rect = go.AddComponent<RectTransform>();
		rect.sizeDelta = new Vector2(40, 40);
		OosTag tag = go.AddComponent<OosTag>();
		tag.cr2 = go.AddComponent<Image>();
		tag.init(enemy);
		tag.initCam(hud, Camera.main);
		Transform cam = Camera.main.transform;
		cam.position = new Vector3(-30, 20, -20);
		cam.LookAt(new Vector3(-30, 0, 0));
		Host.Run(0.1f);
		Assert.Equal(600, rect.localPosition.x);
		Assert.True(tag.cr2.enabled);

		// Looking at the origin puts the enemy at x 8 on screen and hides the tag's image; moving
		// back off it shows the image again.
		cam.position = new Vector3(0, 20, -20);
		cam.LookAt(Vector3.zero);
		Host.Run(0.1f);
		Assert.False(tag.cr2.enabled);
		cam.position = new Vector3(-30, 20, -20);
		Host.Run(0.1f);
		Assert.True(tag.cr2.enabled);

		// Once its soldier is destroyed, the tag destroys itself within 0.1 seconds.
		Object.Destroy(enemy.gameObject);
		Host.Run(0.1f);
		Assert.True(tag == null);
	}

	[Fact]
	public void ForceFieldSwallowsBulletsAndRechargesWhenUnused()
	{
		GameObject go = new GameObject("ForceField");
		go.SetActive(false);
		// A damage-3 enemy bullet fired from z 3 toward the field is absorbed: 10 − 3 leaves 7
		// energy and a 0.7 fill on the bar.
		go.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		ForceField field = go.AddComponent<ForceField>();
		field.healthBar = go.AddComponent<HealthBarSprite>();
		((HealthBarSprite)field.healthBar).healthBar = go.AddComponent<Image>();
		field.maxEnergy = 10;
		go.SetActive(true);
		GameObject shot = Object.Instantiate(Field.Bullet(3), new Vector3(0, 0, 3), Quaternion.LookRotation(Vector3.back));
		shot.GetComponent<BaseBullet>().initBullet(LayerData.layerBulletsEnemy, null, null, null);
		shot.GetComponent<BaseBullet>().setLifetime(10);
		Host.Run(0.2f);

		Assert.True(shot == null);
		Assert.Equal(7, field.currentEnergy);
		Assert.Equal(0.7f, ((HealthBarSprite)field.healthBar).healthBar.fillAmount, 2);
		// Sixty frames, each followed by a rechargeOnNoUse call, bring energy from 7 to about 9.
		for (int i = 0; i < 60; i++)
		{
			Host.Frame();
			field.rechargeOnNoUse();
		}
		Assert.Equal(9, field.currentEnergy, 1);
	}

	[Fact]
	public void VoiceLinesPlayEachClipBeforeRepeatingAndDontCutThemselves()
	{
		GameObject go = new GameObject("Commando");
		go.SetActive(false);
		AudioSource source = go.AddComponent<AudioSource>();
		CommandoSoundBox box = go.AddComponent<CommandoSoundBox>();
		box.yes = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
		box.go = new[] { new AudioClip() };
		// Unused lines get empty arrays.
		box.attack = box.charge = box.medic = new AudioClip[0];
		go.SetActive(true);
		Host.Frame();
		List<AudioClip> heard = new List<AudioClip>();
		// Each round plays yes twice at once, and the second call must leave the first clip
		// playing. Waiting 1.1 seconds lets the clip end, and three rounds over three clips must
		// give three different ones, so no clip repeats before all have played.
		for (int i = 0; i < 3; i++)
		{
			box.playSoundYes();
			heard.Add(source.clip);
			box.playSoundYes();
			Assert.Same(heard[i], source.clip);
			Host.Run(1.1f);
		}
		Assert.Equal(3, heard.Distinct().Count());

		// A go line straight after a yes line does replace it, so only a repeat of the same kind
		// is held back.
		box.playSoundYes();
		box.playSoundGo();

		Assert.Same(box.go[0], source.clip);
	}

	[Fact]
	public void SoldierThatDropsMoneyPaysWhenItsBodyGoes()
	{
		GameData.instance.playerData.money = 100;
		Enemy_BasePatrol enemy = Field.Soldier<Enemy_BasePatrol>(new Vector3(2, 0, 0), true, 0);
		enemy.maxEnergy = 1;
		// The commando's damage 2 kills the 1-energy enemy within a second, but the money arrives
		// only once the body is removed after MainCon.enemyDeadTime: 100 plus amount 25 gives 125.
		DropMoneyIfKilled drop = enemy.gameObject.AddComponent<DropMoneyIfKilled>();
		drop.amount = 25;
		drop.character = enemy;
		// A second dropper destroyed while still alive must pay nothing, which keeps the total at
		// 125.
		Enemy_BasePatrol removed = Field.Soldier<Enemy_BasePatrol>(new Vector3(-6, 0, 6), true, 0);
		removed.gameObject.AddComponent<DropMoneyIfKilled>().character = removed;
		Object.Destroy(removed.gameObject);
		Field.Soldier<DutyCommando>(Vector3.zero, false, 2);
		Host.Run(1);
		Assert.False(enemy.isAlive);
		Assert.Equal(100, GameData.instance.playerData.money);

		Host.Run(MainCon.enemyDeadTime);

		Assert.True(enemy == null);
		Assert.Equal(125, GameData.instance.playerData.money);
	}

	/// <summary>
	/// Compares to four decimals to absorb float error in the UV arithmetic.
	/// </summary>
	static void Uv(float u, float v, Vector2 uv)
	{
		Assert.Equal(u, uv.x, 4);
		Assert.Equal(v, uv.y, 4);
	}

	[Fact]
	public void AnimatedQuadShowsFrame15ThenStepsThroughItsFrameStrip()
	{
		// A 0.04-wide frame means 25 frames across, and frame 15 starts at 15 × 0.04 = 0.6. v
		// running from 1 to 0.5 is the top half of the sheet.
		Tilemap quad = new GameObject("Quad").AddComponent<Tilemap>();
		Host.Frame();
		Mesh mesh = quad.GetComponent<MeshFilter>().mesh;
		Uv(0.6f, 1, mesh.uv[0]);
		Uv(0.64f, 0.5f, mesh.uv[3]);

		// After 0.1 seconds the quad shows frame 1 (0.04 to 0.08) and faces the camera: a positive
		// dot product between its forward axis and the direction to the camera.
		Host.Run(0.1f);

		Uv(0.04f, 1, mesh.uv[0]);
		Uv(0.08f, 0.5f, mesh.uv[3]);
		Assert.True(Vector3.Dot(quad.transform.forward, Camera.main.transform.position - quad.transform.position) > 0);
	}

	[Fact]
	public void FrameStripOfALowerRowSamplesThatRowAndAnUndirectedStripPlaysEveryFrame()
	{
		// The asserts place the first frame of the strip starting at y 64 at sy 0 with hy 0.5, the
		// lower half of the sheet.
		ZLFrameStrip lower = new ZLFrameStrip(new Vector2(0, 64), 32f, 64, 25, 800, 128);
		Assert.Equal(0f, lower.frames[0].sy, 4);
		Assert.Equal(0.5f, lower.frames[0].hy, 4);

		// With false as the last argument the strip plays frames regardless of direction:
		// getFrame(2, 0) returns the third listed frame, 6.
		AniStrip burn = new AniStrip();
		burn.getFrames(new[] { 4, 5, 6 }, 0, false);
		Assert.Equal(6, burn.getFrame(2, 0));
	}

	[Fact]
	public void WalkingSoldierShowsTheSpriteOfItsDirectionSeenFromTheCamera()
	{
		DutyCommando mate = Field.Soldier<DutyCommando>(Vector3.zero, false, 0);
		Animator animator = mate.animator;
		Host.Frame();

		// Walking +x gives direction 7, −x gives 3, and −z toward the camera gives 1, each leg run
		// for half a second.
		mate.goToPath(TilemapUtilities.getPath(mate.gameObject, new Vector3(6, 0, 0)));
		Host.Run(0.5f);
		Assert.Equal(7, animator.GetFloat("direction"));
		mate.goToPath(TilemapUtilities.getPath(mate.gameObject, new Vector3(-6, 0, 0)));
		Host.Run(0.5f);
		Assert.Equal(3, animator.GetFloat("direction"));
		mate.goToPath(TilemapUtilities.getPath(mate.gameObject, mate.transform.position + new Vector3(0, 0, -6)));
		Host.Run(0.5f);
		Assert.Equal(1, animator.GetFloat("direction"));
	}

	[Fact]
	public void AttackPreviewReportsHitChanceInSightAndTheBlockedLineOutOfIt()
	{
		DutyCommando mate = Field.Soldier<DutyCommando>(Vector3.zero, false, 0);
		// precisionOffset 5 sets the drop-off: at distance d the expected chance is 100 − 5 × 0.4
		// × d, so 6 units gives 88.
		mate.GetComponentInChildren<BaseWeapon>().precisionOffset = 5;
		Enemy_BasePatrol seen = Field.Soldier<Enemy_BasePatrol>(new Vector3(6, 0, 0), true, 0);
		// The wall centred at z 3 with depth 0.5 stands between the commando and this foe. red0
		// stops at its near face, z 2.75, and red1 is the foe's first target point.
		Enemy_BasePatrol hidden = Field.Soldier<Enemy_BasePatrol>(new Vector3(0, 0, 6), true, 0);
		GameObject wall = Field.Wall(new Vector3(0, 1, 3), new Vector3(4, 4, 0.5f));
		Host.Frame();

		TargetReport report = mate.getAttackOrder(seen, false);
		Assert.True(report.targetAquired && !report.outOfSight);
		Assert.Equal(100 - 5 * 0.4f * report.targetDistance, report.hitChance, 3);
		Assert.InRange(report.targetDistance, 6, 6.1f);

		report = mate.getAttackOrder(hidden, false);

		Assert.False(report.targetAquired);
		Assert.True(report.outOfSight);
		Assert.Equal(0, report.hitChance);
		Assert.Equal(2.75f, report.red0.z, 2);
		Assert.Equal(hidden.targetPoints[0].transform.position, report.red1);
	}

	[Fact]
	public void SelectedGamepadCommandoWalksWhereTheStickPointsFromTheCamera()
	{
		GamepadCommando mate = Field.Soldier<GamepadCommando>(Vector3.zero, false, 0);
		Host.Frame();
		// Stick input is ignored while the commando is not selected, so x stays near 0.
		Input.SetAxis("Horizontal", 1);
		Host.Run(0.5f);
		Assert.Equal(0, mate.transform.position.x, 1);

		mate.setSelected();
		Host.Run(0.5f);
		Assert.True(mate.transform.position.x > 1);
		Assert.True(mate.animator.GetBool("setToWalk"));
		Input.SetAxis("Horizontal", 0);
		// Vertical −1 walks toward −z, the side where the camera sits at z −20.
		Input.SetAxis("Vertical", -1);
		Host.Run(0.5f);
		Assert.True(mate.transform.position.z < -1);
		// With the stick released, the commando goes idle and moves less than 0.1 in half a
		// second.
		Input.SetAxis("Vertical", 0);
		Vector3 stop = mate.transform.position;
		Host.Run(0.5f);

		Assert.True(mate.animator.GetBool("setToIddle"));
		Assert.True(Vector3.Distance(stop, mate.transform.position) < 0.1f);
	}

	[Fact]
	public void BodyRollerConveysItsBodyLeftAt80PerSecond()
	{
		GameObject body = new GameObject("Body");
		body.transform.position = new Vector3(60, 0, 0);
		body.AddComponent<Rigidbody>().isKinematic = true;
		body.AddComponent<bodyRoller>();

		// 80 units per second for 0.5 seconds takes the body from x 60 to x 20.
		Host.Run(0.5f);

		Assert.Equal(20, body.transform.position.x, 0);
	}

	[Fact]
	public void FirstGameCameraBecomesTheMainOne()
	{
		Camera first = new GameObject("GameCamera").AddComponent<Camera>();
		first.gameObject.AddComponent<MainGameCamera>();
		// A second MainGameCamera does not replace the first.
		new GameObject("Other").AddComponent<Camera>().gameObject.AddComponent<MainGameCamera>();

		Assert.Same(first, MainGameCamera.main);
		Assert.Same(first.gameObject, MainGameCamera.instance.gameObject);
	}
}
