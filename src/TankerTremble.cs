/*
 * Shakes an object up and down in bursts. It rests for timer seconds, then for a random 0.25 to
 * 1.5 seconds it steps by tremble every 0.05 seconds, alternating direction. It then rests one or
 * two whole seconds, since Random.Range on ints excludes 3.
 */
using UnityEngine;

public class TankerTremble : MonoBehaviour {
	public Transform transform;
	private float time;
	private float timer = 2f;
	private float timer2 = 1f;
	public float tremble = 0.11f;
	private float gtime = .05f;
	private bool onUp;
	void Awake () {
		time = gtime;
		if(transform == null){
			transform = GetComponent<Transform>();
		}
	}
	void Update () {
		if(timer > 0){
			timer -= Time.deltaTime;
			if(timer <= 0){
				timer2 = Random.Range(.25f, 1.5f);
			}
		} else {
			timer2 -= Time.deltaTime;
			time -= Time.deltaTime;
		if(time < 0){
			if(onUp){
				transform.Translate(0, tremble, 0);
			} else {
				transform.Translate(0, -tremble, 0);
				}
				onUp = !onUp;
				time = gtime;;
			}
			if(timer2 <= 0){
				timer = Random.Range(1, 3);;
			}
		}
	}
}
