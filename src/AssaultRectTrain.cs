using System.Collections.Generic;

/// <summary>
/// A row of assault positions of a boss train car, filled from the last one.
/// </summary>
[System.Serializable]
public class AssaultRectTrain {

	public List<AssaultPosTrain> positions = new List<AssaultPosTrain>();

	public bool available() {
		return posAvailable() != null;
	}

	/// <summary>
	/// Only the last position is ever offered. Null when the list is empty or that last position is
	/// taken.
	/// </summary>
	public AssaultPosTrain posAvailable() {
		if (positions.Count > 0 && positions[positions.Count - 1].available) {
			return positions[positions.Count - 1];
		}
		return null;
	}

	public void Update() {
		for (int i = positions.Count - 1; i >= 0; i--) {
			positions[i].Update();
		}
	}

	internal int getNumBusy() {
		int busy = 0;
		for (int i = 0; i < positions.Count; i++) {
			// A position is busy while its gameObject is set.
			if (positions[i].gameObject != null) {
				busy++;
			}
		}
		return busy;
	}
}
