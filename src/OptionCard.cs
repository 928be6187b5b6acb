using UnityEngine;
using UnityEngine.UI;

public class OptionCard : MonoBehaviour {

	public Text txt;
	public Image img;
	
	public void updateas(string txtt, Sprite spr){
		this.txt.text = txtt;
		this.img.sprite = spr;
	}
}
