/*
 * Sets a menu card's label text and image sprite in one call.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionCard : MonoBehaviour {

	public Text txt;
	public Image img;
	
	public void updateas(string text, Sprite spr){
		this.txt.text = text;
		this.img.sprite = spr;
	}
}
