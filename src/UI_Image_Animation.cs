/*
 * Cycles an Image through a sprite array at a fixed frame time, looping back to the first sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Image_Animation : MonoBehaviour {

    public Sprite[] sprites;

    
    Image img;
    float currTime;
    int currFrame;

    public float frameTime=0.25f;
	// Use this for initialization
	void Awake () {
        img = GetComponent<Image>();
    }
	
	// Update is called once per frame
	void Update () {

        currTime -= Time.deltaTime;
        if (currTime < 0)
        {
            // Adding frameTime keeps leftover time, so frameTime 0.25 gives four frames per
            // second, with at most one frame advanced per Update.
            currTime += frameTime;
            currFrame++;
            if(currFrame>= sprites.Length)
            {
                currFrame = 0;
            }

            img.sprite = sprites[currFrame];
        }
    }
}
