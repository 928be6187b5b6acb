/*
 * Looks up Unity layer indices by layer name once, in Awake, and caches them in static fields so
 * other code can read them without repeated name lookups. The static instance points at the most
 * recently awakened component. Because the values are filled only in Awake, code reading them
 * should run after this component has awakened, and until then each field holds 0, the Default
 * layer index.
 */
using UnityEngine;

public class LayerData : MonoBehaviour {

	/// <summary>
	/// Tags for bullet ownership; these are plain enum numbers, not Unity layer indices.
	/// </summary>
	public enum Layer
	{
		none=0,
		PlayerBullet = 1,
		EnemyBullet = 2
	}

	public static LayerData instance { get; private set; }
	public static int layerSquadPlayer;
	public static int layerSquadEnemy;
	public static int layerSquadNeutral;
	public static int layerTerrain;
	public static int layerTerrainAll;
	public static int layerTerrainCover;
	public static int layerEnemyDropFlag;
	public static int layerBulletsPlayer;
	public static int layerBulletsEnemy;
	public static int layerWatchPlayer;
	public static int layerWatchEnemy;
	public static int layerTurret;
	public static int layerHud;
	public static int layerDeadyBody;
	public static int layerStageElement;
	public static int layerStageTrigger;
	public static int layerPickup;
	public static int layerUI;
	public static int layerNeutralCover;
	public static int layerDefault;
	public static int layerTransparentFX;
	public static int layerMapVehicle;
	public static int layerWater;
	public static int layerSwamp;

	/// <summary>
	/// LayerMask.NameToLayer returns -1 for a name not defined in the project's layer settings, so
	/// a missing layer shows up as -1 in its field rather than as an error.
	/// </summary>
	void Awake()
	{
		instance = this;
		layerWater = LayerMask.NameToLayer("Water");
		layerSwamp = LayerMask.NameToLayer("Swamp");
		layerSquadPlayer = LayerMask.NameToLayer("Player_Squad");
		layerSquadEnemy = LayerMask.NameToLayer("Enemy_Squad");
		layerSquadNeutral = LayerMask.NameToLayer("NeutralLayer");
		layerTerrain = LayerMask.NameToLayer("Terrain");
		layerTerrainCover = LayerMask.NameToLayer("TerrainCover");
		layerNeutralCover = LayerMask.NameToLayer("NeutralCover");
		layerDefault = LayerMask.NameToLayer("Default");
		layerEnemyDropFlag = LayerMask.NameToLayer("layerEnemyDropFlag");
		layerBulletsPlayer = LayerMask.NameToLayer("Player_Bullets");
		layerBulletsEnemy = LayerMask.NameToLayer("Enemy_Bullets");
		layerWatchPlayer = LayerMask.NameToLayer("Player_Watch");
		layerWatchEnemy = LayerMask.NameToLayer("Enemy_Watch");
		layerTurret = LayerMask.NameToLayer("Turret");
		layerHud = LayerMask.NameToLayer("Hud");
		layerDeadyBody = LayerMask.NameToLayer("DeadBody");
		layerUI = LayerMask.NameToLayer("UI");
		layerStageElement = LayerMask.NameToLayer("StageElement");
		layerStageTrigger = LayerMask.NameToLayer("StageTrigger");
		layerPickup = LayerMask.NameToLayer("Pickup");
		layerTransparentFX = LayerMask.NameToLayer("TransparentFX");
		layerMapVehicle = LayerMask.NameToLayer("layerMapVehicle");
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
