/*
 * Serializable settings for one chat balloon: portraits, text, speaker name, and a fixed screen
 * position or a followed commando.
 */
using UnityEngine;

[System.Serializable]
public class ChatBaloonScript {

	public enum ChatType {
		fixedPos=0,
		followCommando=1
	}

	public Sprite[] thumbImage;
	public bool clickToNext;
	public Vector2 screenPos;
	public ChatType chatType;
	public int comandoIndexToFollow;
	public string text="no text";
	public string charName="???";
}
