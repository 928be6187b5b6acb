// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class IconMap : MonoBehaviour
{
    public static IconMap instance;
    public Sprite missionAlarm;
    public Sprite missionDestroy;
    public Sprite missionEnemiesLeft;
    public Sprite missionLoot;
    public Sprite missionMisc;
    public Sprite missionRescue;
    public Sprite reinforcementIcon;
}
