using UnityEngine;

//a quad showing one frame of a horizontal strip that fills its texture
public class ZLSprite43 : MonoBehaviour {

	public int numFrames = 1;
	public int currentFrame;
	//seconds a frame lasts when the sprite plays by itself; 0: another script sets currentFrame
	public float frameTime;
	//when it plays by itself: start over at the end, else the effect is destroyed after its last frame
	public bool loop = true;

	private Renderer rend;
	private ZLFrameStrip strip;
	private float frameCount;

	void Awake () {
		rend = GetComponent<Renderer>();
		if(numFrames < 1){
			numFrames = 1;
		}
		int textureWidth = numFrames;
		int textureHeight = 1;
		if(rend != null && rend.material.mainTexture != null){
			textureWidth = rend.material.mainTexture.width;
			textureHeight = rend.material.mainTexture.height;
		}
		strip = new ZLFrameStrip(Vector2.zero, textureWidth / (float)numFrames, textureHeight, numFrames, textureWidth, textureHeight);
		frameCount = frameTime;
	}

	void Update () {
		if(frameTime <= 0){
			return;
		}
		frameCount -= Time.deltaTime;
		if(frameCount > 0){
			return;
		}
		frameCount += frameTime;
		currentFrame++;
		if(currentFrame >= numFrames){
			if(loop){
				currentFrame = 0;
			}else{
				currentFrame = numFrames - 1;
				Destroy(gameObject);
			}
		}
	}

	void LateUpdate () {
		if(rend == null){
			return;
		}
		int f = Mathf.Clamp(currentFrame, 0, numFrames - 1);
		ZLFrameData frame = strip.frames[f];
		rend.material.mainTextureOffset = new Vector2(frame.sx, frame.sy);
		rend.material.mainTextureScale = new Vector2(frame.wx - frame.sx, frame.hy - frame.sy);
	}
}
