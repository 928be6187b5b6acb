/*
 * Scales the object uniformly on Awake by a random factor from sizeVar times its current x scale,
 * and picks a random drift velocity with each axis drawn from speedVar. Update moves it along that
 * velocity per second.
 */
using UnityEngine;

public class RandomSizeAndDir : MonoBehaviour {
    public Vector2 speedVar;
    public Vector2 sizeVar;
    Vector3 dir;

	
	void Awake () {
       
        float scaling = transform.localScale.x * RU.Range(sizeVar.x, sizeVar.y);
        dir = new Vector3(RU.Range(speedVar.x, speedVar.y), RU.Range(speedVar.x, speedVar.y), RU.Range(speedVar.x, speedVar.y));
        transform.localScale = new Vector3(scaling, scaling, scaling);
  
    }
	

	void Update () {
        transform.position = transform.position + dir * Time.deltaTime;
    }

    /// <summary>
    /// Adds 35 times the given direction to the drift, so repeated calls add up.
    /// </summary>
    internal void getDir(Vector3 direction) {
        dir += direction * 35f;
    }
}
