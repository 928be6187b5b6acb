/*
 * Turns dustSprite on once the character's energy drops below 40% of its maximum, and never turns
 * it off.
 */
using UnityEngine;


public class SmokeIfDamaged : MonoBehaviour {

	public float trailInterval=0.1f;
	public BaseSoldier character;
	public GameObject dustSprite;
	
	float currTrailInterval;
	Vector3 p;
	
	
	void Start () {
		p=transform.position;
		p.y--;
	}

	bool activated;
	
	void Update () {		
		// Example: with maxEnergy 200, the smoke starts once currentEnergy is below 80.
		if(character.currentEnergy<character.maxEnergy*0.4f)
			if(activated==false)
			{
				dustSprite.SetActive(true);
				activated=true;
			}
	}
}
