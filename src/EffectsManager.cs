using UnityEngine;

public class EffectsManager : MonoBehaviour {

	const string bloodEffectPath = "_effects/Effect_Blood";

	//blood splash where a bullet hit a char; mirrored sets the splash flipped, so two hits don't look the same
	public static void showBlood(Vector3 position, Quaternion rotation, bool mirrored){
		// The prefab is loaded on each call. If it is missing, no blood is shown.
		GameObject prefab = Resources.Load(bloodEffectPath) as GameObject;
		if(prefab == null){
			return;
		}
		GameObject blood = Instantiate(prefab, position, rotation);
		if(mirrored){
			Vector3 scale = blood.transform.localScale;
			// A negative x scale flips the splash sideways.
			scale.x = -scale.x;
			blood.transform.localScale = scale;
		}
	}
}
