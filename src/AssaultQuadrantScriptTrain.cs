using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The assault positions of one boss train car (BossTrain_EnemyDrop), grouped in rects.
/// </summary>
public class AssaultQuadrantScriptTrain : MonoBehaviour {

	public List<AssaultRectTrain> rects = new List<AssaultRectTrain>();

	/// <summary>
	/// Frees the positions whose soldier is gone or dead.
	/// </summary>
	public void Update() {
		for (int i = 0; i < rects.Count; i++) {
			rects[i].Update();
		}
	}

	/// <summary>
	/// Counts the positions of every rect that hold a soldier, so the whole car is summed.
	/// </summary>
	public int getNumBusy() {
		int busy = 0;
		for (int i = 0; i < rects.Count; i++) {
			busy += rects[i].getNumBusy();
		}
		return busy;
	}
}
