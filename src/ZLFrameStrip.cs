/*
 * Works out UV rectangles for numFrames equal sprites placed side by side. The start point is
 * given in pixels from the texture's top-left corner.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZLFrameStrip  {
	public Texture texture;
	public List<ZLFrameData> frames = new List<ZLFrameData>();
	
	public ZLFrameStrip(Vector2 startPoint, float spriteWidth, float spriteHeight, int numFrames, int textureWidth, int textureHeight) {
		initFrameStrip(startPoint, spriteWidth, spriteHeight, numFrames, textureWidth, textureHeight);
	}
	
	private void initFrameStrip (Vector2 startPoint, float spriteWidth, float spriteHeight, int numFrames, int textureWidth, int textureHeight) {
		float stripWidth = numFrames * spriteWidth;
		float stripHeight = spriteHeight;
		
		float uScale = stripWidth / textureWidth;
		float vScale = stripHeight / textureHeight;
		
		// One sprite's u width comes down to spriteWidth/textureWidth, for example 32/800 = 0.04.
		float uSpriteScale = uScale / numFrames;
		float vSpriteScale = vScale;
		
		// Turns a top-down pixel row into a bottom-up one. With height 128, sprite height 64 and
		// start 0, the bottom edge is at 64, which is v 0.5.
		startPoint.y = textureHeight - spriteHeight - startPoint.y;
		
		float _u = startPoint.x / textureWidth;
		float _v = startPoint.y / textureHeight;
		
		for (int i = 0; i < numFrames; i++) {
			float uvx = _u + (i * uSpriteScale);
			float uvy = _v;
			// Frame i spans u from _u + i·width to one width further, and every frame shares the
			// same v range.
			ZLFrameData data = new ZLFrameData(uvx, uvy, uvx + uSpriteScale, uvy + vSpriteScale);
			frames.Add(data);
		}
	}
}
