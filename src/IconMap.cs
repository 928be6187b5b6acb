/*
 * Holds the mission and reinforcement sprites; the first IconMap to wake becomes instance and
 * later ones leave it unchanged.
 */
using UnityEngine;

public class IconMap : MonoBehaviour {
	public static IconMap instance;

	public Sprite missionDestroy;
	public Sprite missionAlarm;
	public Sprite missionLoot;
	public Sprite missionRescue;
	public Sprite missionMisc;
	public Sprite missionEnemiesLeft;
	public Sprite reinforcementIcon;

	void Awake()
	{
		if (instance == null) {
			instance = this;
		}
	}
}
