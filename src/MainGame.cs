// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MainGame : MonoBehaviour
{
    public static int aliveEnemies;

    public static TilemapData getBaseTilemapData() { return default(TilemapData); }
    public static GameObject callNewBalloon(string a0, string a1, bool a2, Vector3 a3) { return default(GameObject); }
    public static int getAliveEnemies() { return default(int); }
    public static void askCamFollow(GameObject a0, Vector3 a1, float a2) { }
    public static void callNewChatBalloon(object a0, string a1, bool a2, Vector3 a3, string a4) { }
    public static void criticalHappenedAt(Vector3 a0) { }
    public static void dropItem(Vector3 a0, TilemapData a1) { }
    public static void dropItemAt(Vector3 a0) { }
    public static void enemyAdded() { }
    public static void enemyKilled() { }
    public static void registerEnemyDeath(object a0) { }
    public static void setCamPos(Vector3 a0) { }
    public static void setCamSize(float a0) { }
    public void closeRewards() { }
}
