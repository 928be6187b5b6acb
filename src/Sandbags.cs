using UnityEngine;

//a piece of terrain cover that bullets wear down until it breaks
public class Sandbags : MonoBehaviour {

	public float energy = 20;
	public GameObject destroyEffect;
	private bool destroyed;

	public void hasHit (float damage) {
		if(destroyed){
			return;
		}
		energy -= damage;
		if(energy <= 0){
			destroyed = true;
			if(destroyEffect != null){
				Instantiate(destroyEffect, transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
		}
	}
}
