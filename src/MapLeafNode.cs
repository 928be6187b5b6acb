// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MapLeafNode : MonoBehaviour
{
    public MapEquipmentData[] enemyEquipment;
    public MapEquipmentData[] possibleGifts;
    public bool onLine;
    public float currentPower;
    public string levelName;
    public string rewardMoney;
}
