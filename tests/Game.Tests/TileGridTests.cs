/*
 * Builds tile-grid stages from box colliders on the Terrain layer and checks how a TilemapData
 * samples them into tiles, finds paths and moves commandos. The constructor resets the host,
 * clears the TilemapUtilities singleton and adds LayerData, TilemapUtilities and a main camera at
 * (0, 20, -20) aimed at the origin. Grid, Block and Tile lay out a stage and locate its cells.
 * Commando and Walk place a soldier on a stage and drive it frame by frame through Host.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TileGridTests
{
	public TileGridTests()
	{
		Host.Reset();
		TilemapUtilities.instance = null;
		GameObject services = new GameObject("Services");
		services.AddComponent<LayerData>();
		services.AddComponent<TilemapUtilities>();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 20, -20);
		cam.transform.LookAt(Vector3.zero);
		// The grid counter is static, so resetting it here puts every test's first stage at x 0
		// again.
		grids = 0;
	}

	/// <summary>
	/// Counts the stages built in the current test. Grid places each one 30 m further along x, and
	/// the widest grid here (7 tiles) stays well inside that spacing, so no stage's boxes fall on
	/// another's tiles.
	/// </summary>
	static int grids;

	// A stage whose ground is a flat box (top at y 0) under a w x h grid of 1 m tiles; each cell (x, y, top, tag)
	// raises a terrain box on that tile to the given top, as the scene's terrain pieces would.
	internal static TilemapData Grid(int w, int h, params (int x, int y, float top, string tag)[] cells)
	{
		// The stage stays inactive until every block is parented. The tests read tiles straight
		// after Grid returns, so they rely on the map sampling when it is activated.
		GameObject stage = new GameObject("Stage");
		stage.transform.position = new Vector3(30 * grids++, 0, 0);
		stage.SetActive(false);
		TilemapData map = stage.AddComponent<TilemapData>();
		map.mapWidth = w;
		map.mapHeight = h;
		// Block lowers a box by half a metre below its top, so the ground of size (w, 1, h) with
		// top 0 spans y -1 to 0.
		Block(stage, "Ground", Vector3.zero, new Vector3(w, 1, h), 0, "Untagged");
		// Tile returns a world point, and subtracting the stage position turns it into the local
		// offset that Block uses for x and z.
		foreach (var c in cells)
			Block(stage, "Piece", Tile(map, c.x, c.y) - stage.transform.position, new Vector3(0.9f, 1, 0.9f), c.top, c.tag);
		stage.SetActive(true);
		return map;
	}

	/// <summary>
	/// Places a box collider on the Terrain layer under the stage. Its centre sits half a metre
	/// below top, so a 1 m high box has its top face exactly at top; the y of at is ignored.
	/// </summary>
	static void Block(GameObject stage, string name, Vector3 at, Vector3 size, float top, string tag)
	{
		GameObject piece = new GameObject(name);
		piece.layer = LayerMask.NameToLayer("Terrain");
		piece.tag = tag;
		piece.transform.SetParent(stage.transform);
		piece.transform.localPosition = new Vector3(at.x, top - 0.5f, at.z);
		piece.AddComponent<BoxCollider>().size = size;
	}

	/// <summary>
	/// Maps a cell to the world point at ground level on its centre, with cells centred on the
	/// stage origin and y running along z. For example, on a 5 x 3 grid cell (0, 0) is local (-2,
	/// 0, -1) and cell (4, 2) is local (2, 0, 1).
	/// </summary>
	internal static Vector3 Tile(TilemapData map, int x, int y)
	{
		return map.transform.TransformPoint(new Vector3(x - (map.mapWidth - 1) * 0.5f, 0, y - (map.mapHeight - 1) * 0.5f));
	}

	/// <summary>
	/// Turns a path into (x, y) pairs for comparison. A null path stays null, so an unreachable
	/// goal can be asserted directly.
	/// </summary>
	static List<(int, int)> Cells(List<Tiledata> path)
	{
		return path == null ? null : path.Select(t => (t.x, t.y)).ToList();
	}

	[Fact]
	public void SampledGridGivesAPathAroundABlockedTile()
	{
		// With (2, 0) and (2, 1) walled off, row y 2 is the only way across column 2.
		TilemapData map = Grid(5, 3, (2, 1, 0.5f, "NotWalkableTile"), (2, 0, 0.5f, "NotWalkableTile"));

		// The path comes back ordered from goal to start, so its first cell is (4, 0) and its last
		// is (0, 0).
		List<Tiledata> path = map.getPathFromWorldPos(Tile(map, 0, 0), Tile(map, 4, 0));

		List<(int, int)> cells = Cells(path);
		Assert.Equal((4, 0), cells[0]);
		Assert.Equal((0, 0), cells[cells.Count - 1]);
		Assert.Contains((2, 2), cells);
		Assert.DoesNotContain((2, 1), cells);
		Assert.Equal(Tiledata.WP_NON_WALKABLE, map.getTileAt(Tile(map, 2, 0)).tileKind);
		// Each sampled terrain collider gets a TilemapdataPointer that refers back to the map that
		// owns it.
		Assert.Same(map, map.transform.Find("Ground").GetComponent<TilemapdataPointer>().tilemapRef);
	}

	[Fact]
	public void PathKeepsOffARoadBetweenTwoLadders()
	{
		// Ladders on both sides of a road cell on row 0, plus a wall from y 1 to 7, leave two ways
		// across column 2: the road at (2, 0) and the open cell (2, 8). The path must take the
		// long way round.
		var cells = new List<(int, int, float, string)> { (1, 0, 0.1f, "ladder"), (2, 0, 0.05f, "RoadTerrain"), (3, 0, 0.1f, "ladder") };
		for (int y = 1; y < 8; y++)
			cells.Add((2, y, 8, "Untagged"));
		TilemapData map = Grid(5, 9, cells.ToArray());

		List<(int, int)> path = Cells(map.getPathFromWorldPos(Tile(map, 0, 0), Tile(map, 4, 0)));

		Assert.Contains((2, 8), path);
		Assert.DoesNotContain((2, 0), path);
	}

	[Fact]
	public void SamplingReadsEachTerrainTagAndLooksThroughForeignTerrain()
	{
		GameObject roof = new GameObject("Other stage roof");
		roof.layer = LayerMask.NameToLayer("Terrain");
		// grids still holds the index the next Grid call will use, so this box sits 3 m above
		// local x 2 of that stage, over cell (4, 0), without being part of the stage.
		roof.transform.position = new Vector3(30 * grids + 2, 3, 0);
		roof.AddComponent<BoxCollider>();
		TilemapData map = Grid(5, 1, (0, 0, 0.5f, "terrainNoTilemap"), (1, 0, 0.5f, "RoadTerrain"), (2, 0, 0.5f, "noTurret"), (3, 0, 0.5f, "TileGroup"));

		// terrainNoTilemap gives no tile, RoadTerrain gives a tile that is not walkable, noTurret
		// is walkable but refuses turrets, and untagged ground takes one. Cell (4, 0) still reads
		// height 0 under the roof box.
		Assert.Null(map.getTileAt(Tile(map, 0, 0)));
		Assert.False(map.getTileAt(Tile(map, 1, 0)).isWalkable());
		Assert.Null(map.getNearestTurretTile(Tile(map, 1, 0)));
		Assert.True(map.getTileAt(Tile(map, 2, 0)).isWalkable());
		Assert.Null(map.getNearestTurretTile(Tile(map, 2, 0)));
		Assert.Equal(0, map.getTileAt(Tile(map, 4, 0)).vector3.y);
		Assert.NotNull(map.getNearestTurretTile(Tile(map, 4, 0)));

		// Child 0 is Ground and children 1 to 4 are the pieces in cell order, so child 4 is the
		// TileGroup piece at (3, 0). Raising it 1 m moves its top from 0.5 to 1.5.
		Transform lift = map.transform.GetChild(4);
		lift.position += Vector3.up;
		map.resampleTileGroupHeight(lift.name);
		Assert.Equal(1.5f, map.getTileAt(Tile(map, 3, 0)).vector3.y);
	}

	[Fact]
	public void TilePositionOverAnEmptyCellIsThePositionItselfAndOffTheMapTheEdgeTile()
	{
		// Cell (0, 0) has no tile, so each lookup returns the local position it was given. A point
		// at x 9, off the right edge of a 3-wide grid, gives the edge tile (2, 0).
		TilemapData map = Grid(3, 1, (0, 0, 0.5f, "terrainNoTilemap"));
		Vector3 empty = map.transform.InverseTransformPoint(Tile(map, 0, 0));

		Assert.Equal(empty, map.getTilePosFromGlobal(Tile(map, 0, 0)));
		Assert.Equal(empty, map.getNearestTilePosFromWorldPos(Tile(map, 0, 0)));
		Assert.Equal(empty, map.getTilemapTilePos(empty));
		Assert.Equal(map.getTileAt(Tile(map, 2, 0)).vector3, map.getNearestTilePosFromWorldPos(Tile(map, 9, 0)));
	}

	[Fact]
	public void PathRefusesAnEnclosedTileAndCutsNoCornerPastAWall()
	{
		var walls = new List<(int, int, float, string)>();
		// Eight walls ring cell (2, 2), so it cannot be reached, while (4, 4) can be reached
		// around the ring.
		foreach ((int x, int y) in new[] { (1, 1), (2, 1), (3, 1), (1, 2), (3, 2), (1, 3), (2, 3), (3, 3) })
			walls.Add((x, y, 8, "Untagged"));
		TilemapData map = Grid(5, 5, walls.ToArray());

		Assert.Null(map.getPathFromWorldPos(Tile(map, 0, 0), Tile(map, 2, 2)));
		Assert.NotNull(map.getPathFromWorldPos(Tile(map, 0, 0), Tile(map, 4, 4)));
		// From (0, 1) to (1, 0), the wall at (1, 1) forces the path through (0, 0) instead of a
		// diagonal step past the wall's corner; as always, the goal comes first.
		Assert.Equal(new List<(int, int)> { (1, 0), (0, 0), (0, 1) }, Cells(map.getPathFromWorldPos(Tile(map, 0, 1), Tile(map, 1, 0))));
	}

	[Fact]
	public void LadderJumpAndZiplineLinksAreTakenWhereAStepIsTooHigh()
	{
		var cliff = new List<(int, int, float, string)>();
		// Columns 3 and 4 rise 4 m. The deep stage uses 7 m. With no ladder, a plain path can drop
		// down the 4 m cliff but cannot climb it, and it cannot drop down the 7 m one.
		for (int y = 0; y < 3; y++)
			cliff.AddRange(new[] { (3, y, 4f, "Untagged"), (4, y, 4f, "Untagged") });
		TilemapData plain = Grid(5, 3, cliff.ToArray());
		cliff.Add((2, 1, 0.1f, "ladder"));
		TilemapData ladder = Grid(5, 3, cliff.ToArray());
		TilemapData deep = Grid(5, 1, (3, 0, 7, "Untagged"), (4, 0, 7, "Untagged"));

		Assert.Null(plain.getPathFromWorldPos(Tile(plain, 0, 0), Tile(plain, 4, 0)));
		List<(int, int)> down = Cells(plain.getPathFromWorldPos(Tile(plain, 4, 0), Tile(plain, 0, 0)));
		Assert.Equal((4, 0), down[down.Count - 1]);
		Assert.Equal((0, 0), down[0]);
		Assert.Null(deep.getPathFromWorldPos(Tile(deep, 4, 0), Tile(deep, 0, 0)));

		List<(int, int)> up = Cells(ladder.getPathFromWorldPos(Tile(ladder, 0, 0), Tile(ladder, 4, 0)));
		// The list runs from goal back to start, so the entry before the ladder cell is the
		// cliff-top cell (3, 1) that the climb leads onto.
		int onLadder = up.IndexOf((2, 1));
		Assert.Equal((3, 1), up[onLadder - 1]);
		Assert.True(ladder.getTileAt(Tile(ladder, 2, 1)).isLadder);

		// 8 m walls across x 2 to 4 cut the row in two until a zipline joins cell 1 to cell 5.
		// After one frame, the path jumps straight from (1, 0) to (5, 0).
		TilemapData gap = Grid(7, 1, (2, 0, 8, "Untagged"), (3, 0, 8, "Untagged"), (4, 0, 8, "Untagged"));
		Assert.Null(gap.getPathFromWorldPos(Tile(gap, 0, 0), Tile(gap, 6, 0)));
		Zipline zipline = Zipline(gap, 1, 5);
		Host.Frame();
		Assert.Equal(new List<(int, int)> { (6, 0), (5, 0), (1, 0), (0, 0) }, Cells(gap.getPathFromWorldPos(Tile(gap, 0, 0), Tile(gap, 6, 0))));
	}

	internal static Zipline Zipline(TilemapData map, int from, int to)
	{
		// Built inactive so both end points are set before the Zipline activates. Each end hangs 3
		// m above its cell on row 0.
		GameObject cable = new GameObject("Zipline");
		cable.SetActive(false);
		Zipline zipline = cable.AddComponent<Zipline>();
		zipline.points = new[] { new GameObject("End0"), new GameObject("End1") };
		zipline.points[0].transform.position = Tile(map, from, 0) + Vector3.up * 3;
		zipline.points[1].transform.position = Tile(map, to, 0) + Vector3.up * 3;
		cable.SetActive(true);
		return zipline;
	}

	// A commando as the squad prefab holds it: soldier, tile-grid boid and box collider, planted on the stage's grid.
	internal static DutyCommando Commando(TilemapData map, int x, int y)
	{
		// The health bar and help-sign assets are registered under their resource paths before the
		// commando is created.
		GameObject bar = Host.Asset("NwHealthBar");
		bar.AddComponent<HealthBarSprite>().healthBar = bar.AddComponent<UnityEngine.UI.Image>();
		Resources.Add("HUD/player signs/NwHealthBar", bar);
		Resources.Add("interface/warningHelpNeeded", Host.Asset("warningHelpNeeded"));
		GameObject go = new GameObject("Commando");
		// The commando stays inactive while its collider, boid and sprite are added.
		// plantSoldierOnBoid runs only after activation.
		go.SetActive(false);
		go.AddComponent<BoxCollider>();
		go.AddComponent<TilemapBoid>();
		DutyCommando commando = go.AddComponent<DutyCommando>();
		commando.soldierType = DutyCommando.SoldierType.Melee;
		commando.spriteType = BaseSoldier.SpriteType.UnitySprite;
		commando.spriteGameObject = new GameObject("Sprite");
		commando.spriteGameObject.transform.SetParent(go.transform);
		commando.spriteGameObject.AddComponent<Animator>();
		commando.spriteGameObject.AddComponent<SpriteRenderer>();
		go.transform.position = Tile(map, x, y);
		go.SetActive(true);
		map.plantSoldierOnBoid(commando);
		return commando;
	}

	/// <summary>
	/// The same cliff as above on a 5 x 3 grid: columns 3 and 4 raised to height, with an optional
	/// ladder at (2, 1).
	/// </summary>
	static TilemapData Cliff(float height, bool ladder)
	{
		var cliff = new List<(int, int, float, string)>();
		for (int y = 0; y < 3; y++)
			cliff.AddRange(new[] { (3, y, height, "Untagged"), (4, y, height, "Untagged") });
		if (ladder)
			cliff.Add((2, 1, 0.1f, "ladder"));
		return Grid(5, 3, cliff.ToArray());
	}

	// Sends the commando as the squad control does and runs frames; returns each frame's position.
	static List<Vector3> Walk(DutyCommando commando, Vector3 to, float seconds)
	{
		// One frame runs before the path is requested. The trail then holds seconds × 60 frames,
		// so 6 seconds gives 360 positions.
		Host.Frame();
		commando.goToPath(TilemapUtilities.getPath(commando.gameObject, to));
		List<Vector3> trail = new List<Vector3>();
		for (int i = 0; i < seconds * 60; i++)
		{
			Host.Frame();
			trail.Add(commando.transform.position);
		}
		return trail;
	}

	[Fact]
	public void CommandoWalksItsPathUpALadder()
	{
		TilemapData map = Cliff(4, true);
		DutyCommando commando = Commando(map, 0, 1);

		List<Vector3> trail = Walk(commando, Tile(map, 4, 1), 6);

		// Some frame must find the commando on the ladder's x partway up the 4 m climb. It must
		// end on the cliff top at (4, 1), 4 m up, and stand idle.
		Assert.Contains(trail, p => p.x == Tile(map, 2, 1).x && p.y > 1 && p.y < 3);
		Assert.True(Vector3.Distance(Tile(map, 4, 1) + Vector3.up * 4, commando.transform.position) < 0.4f);
		Assert.True(commando.isIddle());
	}

	[Fact]
	public void CommandoRollsOnAfterThePathItWalkedIsDropped()
	{
		TilemapData map = Grid(5, 1);
		DutyCommando commando = Commando(map, 0, 0);

		Walk(commando, Tile(map, 4, 0), 1);
		// The roll jump starts after the path is dropped and must be over within 1.5 s.
		commando.boid.resetPath();
		commando.boid.rollJumpToPos(Tile(map, 0, 0));
		Assert.True(commando.boid.onRollJump());
		Host.Run(1.5f);
		Assert.False(commando.boid.onRollJump());
	}

	[Fact]
	public void CommandoJumpsDownACliffAndRidesAZipline()
	{
		TilemapData cliff = Cliff(4, false);
		DutyCommando jumper = Commando(cliff, 4, 1);
		List<Vector3> trail = Walk(jumper, Tile(cliff, 0, 1), 5);
		// The jumper's trail rises above 4.5, higher than the 4 m cliff top, before it lands near
		// (0, 1).
		Assert.Contains(trail, p => p.y > 4.5f);
		Assert.True(Vector3.Distance(Tile(cliff, 0, 1), jumper.transform.position) < 0.4f);

		TilemapData gap = Grid(7, 1, (2, 0, 8, "Untagged"), (3, 0, 8, "Untagged"), (4, 0, 8, "Untagged"));
		Zipline(gap, 1, 5);
		DutyCommando rider = Commando(gap, 0, 0);
		trail = Walk(rider, Tile(gap, 6, 0), 6);
		// While riding, the y is exactly 3, the cable height, somewhere between the columns of
		// cells 2 and 4 over the wall.
		Assert.Contains(trail, p => p.y == 3 && p.x > Tile(gap, 2, 0).x && p.x < Tile(gap, 4, 0).x);
		Assert.True(Vector3.Distance(Tile(gap, 6, 0), rider.transform.position) < 0.4f);
	}

	[Fact]
	public void CommandoBoardsALinkedDeckThroughItsAboardSection()
	{
		TilemapData ground = Grid(5, 3);
		TilemapData deck = Grid(3, 3);
		// The aboard section's path runs from ground cell (4, 1) to deck cell (0, 1). The deck is
		// a separate stage 30 m away, and no path to it exists until a TilemapLinker joins it to
		// the ground.
		GameObject entry = new GameObject("Entry"), end = new GameObject("DeckEnd");
		entry.transform.position = Tile(ground, 4, 1);
		end.transform.position = Tile(deck, 0, 1);
		AboardSection section = new GameObject("Section").AddComponent<AboardSection>();
		section.transform.SetParent(deck.transform, false);
		section.path = new[] { entry, end };
		deck.aboardSections = new[] { section };
		DutyCommando commando = Commando(ground, 0, 1);

		Assert.Null(TilemapUtilities.getPath(commando.gameObject, Tile(deck, 2, 1)));
		deck.gameObject.AddComponent<TilemapLinker>().tilemapToLink = ground;
		List<Vector3> trail = Walk(commando, Tile(deck, 2, 1), 10);

		// Boarding lifts the commando above 0.5 at some point. The commando then belongs to the
		// deck: its tilemapData and its parent transform both switch to the deck.
		Assert.Contains(trail, p => p.y > 0.5f);
		Assert.Same(deck, commando.tilemapData);
		Assert.Same(deck.transform, commando.transform.parent);
		Assert.True(Vector3.Distance(Tile(deck, 2, 1), commando.transform.position) < 0.4f);
	}

	[Fact]
	public void ResamplerMarksAnObstaclePlacedAfterSampling()
	{
		TilemapData map = Grid(5, 1);
		// The barricade is added after the stage was sampled, so at first its tile still reads
		// walkable.
		Block(map.gameObject, "Barricade", Tile(map, 2, 0) - map.transform.position, new Vector3(0.9f, 1, 0.9f), 0.5f, "NotWalkableTile");
		TilemapResampler resampler = new GameObject("Resampler").AddComponent<TilemapResampler>();
		resampler.transform.position = Tile(map, 1, 0);

		resampler.resampleTilemapUnder();
		// At 0.4 s the old sampling still holds. By 0.6 s the resample under the resampler has
		// marked (2, 0) as blocked and the path is gone.
		Host.Run(0.4f);
		Assert.NotNull(map.getPathFromWorldPos(Tile(map, 0, 0), Tile(map, 4, 0)));
		Host.Run(0.2f);

		Assert.False(map.getTileAt(Tile(map, 2, 0)).isWalkable());
		Assert.Null(map.getPathFromWorldPos(Tile(map, 0, 0), Tile(map, 4, 0)));
	}

	[Fact]
	public void PushedCommandoStopsAtAWallAndWadesSwampAtHalfPace()
	{
		TilemapData walled = Grid(3, 1, (2, 0, 8, "Untagged"));
		DutyCommando pushed = Commando(walled, 0, 0);
		Host.Frame();
		// A push of 10 toward the 8 m wall at x 2 must leave the commando on cell 1, from 0.1
		// before its centre to 0.26 past it.
		pushed.boid.getPush(Vector3.right * 10);
		Host.Run(2);
		Assert.InRange(pushed.transform.position.x, Tile(walled, 1, 0).x - 0.1f, Tile(walled, 1, 0).x + 0.26f);

		var swamp = new List<(int, int, float, string)>();
		for (int x = 0; x < 7; x++)
			swamp.Add((x, 0, 0.05f, "Swamp"));
		TilemapData dry = Grid(7, 1), wet = Grid(7, 1, swamp.ToArray());
		DutyCommando walker = Commando(dry, 0, 0), wader = Commando(wet, 0, 0);
		Host.Frame();
		walker.goToPath(TilemapUtilities.getPath(walker.gameObject, Tile(dry, 6, 0)));
		wader.goToPath(TilemapUtilities.getPath(wader.gameObject, Tile(wet, 6, 0)));
		Host.Run(2);
		float walked = walker.transform.position.x - Tile(dry, 0, 0).x, waded = wader.transform.position.x - Tile(wet, 0, 0).x;
		// Every tile of the wet row is tagged Swamp. After 2 s, the wader must cover 45 to 55
		// percent of the walker's distance.
		Assert.InRange(waded / walked, 0.45f, 0.55f);
	}

	[Fact]
	public void CircularEffectRipplesRingsOfTilesAroundItsTileAndGoes()
	{
		TilemapData map = Grid(7, 7);
		TileCircularEffect effect = new GameObject("TileCircularEffect").AddComponent<TileCircularEffect>();
		// The effect is placed off centre, and init snaps it to the centre of cell (3, 3).
		effect.transform.position = Tile(map, 3, 3) + new Vector3(0.2f, 0, 0.1f);

		effect.init(map);
		HashSet<int> drawn = new HashSet<int>();
		for (int i = 0; i < 30; i++)
		{
			Host.Frame();
			// The number of lines drawn each frame is collected, and the frames must include
			// 16-line and 48-line rings.
			drawn.Add(GLCamera.getFrameLines().Count);
		}

		Assert.Equal(Tile(map, 3, 3), effect.transform.position);
		Assert.Contains(16, drawn);
		Assert.Contains(48, drawn);
		// Unity's overloaded equality makes a destroyed component compare equal to null, so this
		// checks that the effect removed itself within 30 frames.
		Assert.True(effect == null);
	}
}
