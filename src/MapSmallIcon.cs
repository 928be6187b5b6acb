/*
 * Shows the given sprite and string on its UI image and label.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapSmallIcon : MonoBehaviour {
	public Image icon;
	public Text text;

	public void getData(Sprite sprite, string txt)
	{
		icon.sprite = sprite;
		text.text = txt;
	}
}
