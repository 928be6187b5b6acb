/*
 * Component holding an atlas texture, a frame strip, and tile and sprite sizes.
 */
using UnityEngine;

public class ZLAtlas : MonoBehaviour {
	public Texture texture;
	public ZLFrameStrip merc;
	public int tileSize = 32;

	public int spriteWidth = 32;
	public int spriteHeight = 32;
	
	void Awake () {
		initAtlas();
	}
	
	public void initAtlas () {
	}
}
