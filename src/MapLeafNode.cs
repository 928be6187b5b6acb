using UnityEngine;

/// <summary>
/// A stage on the map travel window: what the popup shows when the player's pin stops on it,
/// and the scene that loads when the player goes in.
/// </summary>
public class MapLeafNode : MonoBehaviour
{
	public string levelName;
	public bool onLine = true;
	public float currentPower = 1;
	public float rewardMoney = 100;
	public MapEquipmentData[] enemyEquipment = new MapEquipmentData[0];
	public MapEquipmentData[] possibleGifts = new MapEquipmentData[0];
}
