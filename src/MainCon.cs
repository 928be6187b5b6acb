// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MainCon : MonoBehaviour
{
    public static Color colorHealthFull;
    public static Color colorHealthLow;
    public static Color colorHealthMedium;
    public static bool showPlayerRect;
    public static float DistanceToStartMultiSelectionBox;
    public static float defaultBlinkTime;
    public static float defaultTimeToFixTurret;
    public static float enemyDeadTime;
    public static float minimunRaycastMouseShootDis;
    public static float moneyPickupBonus;
    public static float ratioHealthFull;
    public static float ratioHealthMedium;
    public static float rescueTime;
}
