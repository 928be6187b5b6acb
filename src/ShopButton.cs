using UnityEngine;

public class ShopButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void updateInfo(int index,float price) {


	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
