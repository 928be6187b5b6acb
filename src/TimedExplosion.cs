/*
 * Counts down a random delay between timeLeftToExplosionVar.x and .y, then explodes once. It
 * spawns optional petal objects, shakes the camera, optionally destroys itself, and spawns the
 * explosion prefab, whose Damageable is set up for the enemy or player bullet layer.
 */
using UnityEngine;

public class TimedExplosion : MonoBehaviour {
	private float timeLeftToExplosion = 4;
	public Vector2 timeLeftToExplosionVar;	
	public GameObject explosion;
	public float shakeScreenIntensity = 0.35f;
	public float shakeScreenTime = 0.75f;
	public int numParticles = 8;
	
	private bool already;
	private bool useParticles;
	public GameObject petal;
	public LayerData.Layer layerKind;
	public bool destroyObject = true;
	
	// Use this for initialization
	void Start () {
		timeLeftToExplosion = Random.Range( timeLeftToExplosionVar.x, timeLeftToExplosionVar.y);
		if(petal!=null) {
			useParticles = true;
		}
		already = false;
	}

	/// <summary>
	/// The already flag makes repeat calls do nothing. Unity defers Destroy until the end of the
	/// frame, so the blast below still spawns at this position.
	/// </summary>
	public void destroyAtOnce() {
		if(already) return;
		if(useParticles) {
			for(int i=0; i<numParticles; i++) {
				GameObject go = Instantiate(petal, transform.position, Quaternion.identity );
			}
		}
		already = true;
		GameCamera.shakeScreen( shakeScreenIntensity, shakeScreenTime );
		if(destroyObject) Destroy (gameObject);
		GameObject blast = Instantiate(explosion, transform.position, Quaternion.identity );
		Damageable damageable = blast.GetComponent<Damageable>();
		if(layerKind==LayerData.Layer.EnemyBullet) {
			damageable.initBullet( LayerData.layerBulletsEnemy );
		} else if(layerKind==LayerData.Layer.PlayerBullet) {
			damageable.initBullet( LayerData.layerBulletsPlayer );
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		timeLeftToExplosion -= Time.deltaTime;
		if(timeLeftToExplosion<0) {
			destroyAtOnce();
		}
	}
}
