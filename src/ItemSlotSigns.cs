/*
 * Shows or hides two assigned sign objects, each switched on its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlotSigns : MonoBehaviour {
	public GameObject sign1;
	public GameObject sign2;

	internal void activateSign1(bool active){
		sign1.SetActive(active);
	}

	internal void activateSign2(bool active){
		sign2.SetActive(active);
	}
}
