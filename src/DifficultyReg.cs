// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class DifficultyReg : MonoBehaviour
{
    public static float platoonScaleRatio;

    public static float currentSquadScore() { return default(float); }
    public static float getCurrentDifficult() { return default(float); }
    public static void registerEnemyKilledFarDistance() { }
    public static void registerPlayerDamageTaken(float a0) { }
    public static void registerTroopLanded() { }
}
