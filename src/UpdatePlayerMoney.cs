using UnityEngine;

public class UpdatePlayerMoney : MonoBehaviour {

	private UnityEngine.UI.Text txt;



	// Use this for initialization
	void Start () {
		// Requires a UI Text on the same object.
		txt = GetComponent<UnityEngine.UI.Text> ();
	}

	// Update is called once per frame
	void Update () {
		// Rewritten every frame, so money changes show without any notification.
		txt.text = "$ " + GameData.getPlayerMoney().ToString ();
	}
}
