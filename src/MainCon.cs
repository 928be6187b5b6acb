using UnityEngine;

public class MainCon : MonoBehaviour {

	//health bar of the squad panel (CharPanelScript)
	public static float ratioHealthFull = 0.66f;
	public static float ratioHealthMedium = 0.33f;
	public static Color colorHealthFull = Color.green;
	public static Color colorHealthMedium = Color.yellow;
	public static Color colorHealthLow = Color.red;

	//soldiers
	public static float enemyDeadTime = 5f;				//time a dead enemy body stays before being destroyed, it blinks on the last half
	public static float defaultBlinkTime = 0.5f;
	public static float rescueTime = 4f;					//time a medic takes to bring a fallen commando back
	public static float defaultTimeToFixTurret = 5f;
	public static bool showPlayerRect = false;			//keeps the debug mesh of the commandos visible

	//mouse
	public static float DistanceToStartMultiSelectionBox = 10f;	//pixels the mouse must be dragged to start the selection box
	public static float minimunRaycastMouseShootDis = 400f;

	//pickups
	public static float moneyPickupBonus = 50f;
}
