using UnityEngine;

/// <summary>
/// Stage manager of the desert road stages. roadSpeed is the ratio at which the road and its props
/// scroll by (RoadRun, RandomObjSpawner); whoever slows the truck lowers it and the manager brings it
/// back to normalSpeed at truckRegainSpeed per second.
/// </summary>
public class DesertStageManager : BaseStageManager {

	public static float roadSpeed = 1;

	void Awake() {
		playerBase = GameObject.Find("_PlayerBase");
		roadSpeed = normalSpeed;
	}

	void Update() {
		roadSpeed = RU.updateToLimit(roadSpeed, normalSpeed, truckRegainSpeed);
	}
}
