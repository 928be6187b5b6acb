using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One quadrant around the player's base where a wave control (WaveControlSP) drops its attacks.
/// Each child of the quadrant is an assault rect; each child of a rect (or the rect itself when it
/// has none) is an assault position. madeDrop sends a unit from the spawn point into a free position
/// through the stage manager and returns the strength it cost.
/// </summary>
public class AssaultQuadrantScript : MonoBehaviour {

	/// <summary>Kind of unit the quadrant's positions ask for ("attack", "drop", "towner", "dirtyCarOrTowner").</summary>
	public string unitKind = "attack";
	/// <summary>Where the units come from; the quadrant itself when empty.</summary>
	public GameObject spawnPoint;
	/// <summary>The stage manager that spawns the units; the scene's one when empty.</summary>
	public BaseStageManager stageManager;
	/// <summary>Wave strength one unit costs.</summary>
	public float unitStrength = 10;

	AssaultQuad quad = new AssaultQuad();

	public List<AssaultRect> rects {
		get { return quad.rects; }
	}

	void Awake() {
		foreach (Transform rectTransform in transform) {
			if (spawnPoint != null && rectTransform == spawnPoint.transform) {
				continue;
			}
			AssaultRect rect = new AssaultRect();
			if (rectTransform.childCount == 0) {
				rect.addPos(newPos(rectTransform));
			} else {
				foreach (Transform posTransform in rectTransform) {
					rect.addPos(newPos(posTransform));
				}
			}
			quad.add(rect);
		}
	}

	AssaultPos newPos(Transform t) {
		AssaultPos pos = new AssaultPos(t.position, unitKind);
		pos.getPosRef(t.gameObject);
		return pos;
	}

	/// <summary>
	/// Frees the positions whose unit is gone or dead.
	/// </summary>
	public void Update() {
		quad.Update();
	}

	public int getNumBusy() {
		return quad.getNumBusy();
	}

	public float madeDrop() {
		return madeDrop(unitKind);
	}

	/// <summary>
	/// Drops a unit of the given kind into a free position of the quadrant.
	/// Returns the strength spent, 0 when no position was free.
	/// </summary>
	public float madeDrop(string kind) {
		List<AssaultPos> free = new List<AssaultPos>();
		for (int i = 0; i < quad.rects.Count; i++) {
			if (quad.rects[i].available()) {
				free.Add(quad.rects[i].posAvailable());
			}
		}
		if (free.Count == 0) {
			return 0;
		}
		if (stageManager == null) {
			stageManager = FindObjectOfType<BaseStageManager>();
		}
		AssaultPos assaultPos = free[Random.Range(0, free.Count)];
		assaultPos.kind = kind;
		Vector3 start = spawnPoint != null ? spawnPoint.transform.position : transform.position;
		GameObject unit = stageManager.dropAttack(assaultPos, start, 0);
		if (unit == null) {
			return 0;
		}
		if (assaultPos.gameObject != unit) {
			assaultPos.getGameObject(unit);
		}
		return unitStrength;
	}
}
