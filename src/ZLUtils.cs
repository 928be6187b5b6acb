using UnityEngine;

public class ZLUtils : MonoBehaviour {

	//ratio of value over max, from 0 to 1 (bar fills)
	public static float getRatio(float value, float max){
		if(max <= 0){
			return 0;
		}
		return Mathf.Clamp01(value / max);
	}
}
