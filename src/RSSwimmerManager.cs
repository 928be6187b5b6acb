using UnityEngine;

/// <summary>
/// River stage swimmers: triggerSwimmers sends a group of swimmers at the boat through the
/// player base's SwimmerGroup (a random SwimmerManager), scaled by the difficulty.
/// </summary>
public class RSSwimmerManager : MonoBehaviour {

	public static RSSwimmerManager instance;

	public int numSwimmers = 3;
	public float swimInterval = 1f;

	void Awake() {
		instance = this;
	}

	public static void triggerSwimmers() {
		// These defaults are used when no instance has run Awake.
		int numSwimmers = 3;
		float interval = 1f;
		if (instance != null) {
			numSwimmers = instance.numSwimmers;
			interval = instance.swimInterval;
		}
		// The factor is Ceil(0.5 × difficulty). At difficulty 3 it is 2, so 3 swimmers become 6,
		// and difficulty 0 sends none.
		numSwimmers *= (int)Mathf.Ceil(0.5f * GameData.difficultyLevel);
		PlayerBase.getPlayerBase().GetComponent<SwimmerGroup>().requestRandomSwimmerAssault(numSwimmers, interval);
	}
}
