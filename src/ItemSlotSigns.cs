using UnityEngine;
using UnityEngine.UI;

public class ItemSlotSigns : MonoBehaviour {
	public GameObject sign1;
	public GameObject sign2;

	internal void activateSign1(bool v){
		sign1.SetActive(v);
	}

	internal void activateSign2(bool v){
		sign2.SetActive(v);
	}
}
