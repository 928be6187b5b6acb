/*
 * Shows a title and a description in two UI Text fields, and updateText replaces both.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipWindow : MonoBehaviour {

	public Text title;
	public Text desc;

	void Start () {
	
	}

	void Update () {
		
	}

	public void updateText(string title, string desc) {
		this.title.text = title;
		this.desc.text = desc;
	}
}
