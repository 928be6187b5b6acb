/*
 * Runs a dropped pickup through numbered states: 0 falls under gravity and bounces, 5 descends on
 * a parachute, 9 rests on the ground, and 2 rises and blinks after collection. Start decides
 * whether the pickup lands where it is or parachutes to a random player position, and picks health
 * or money. An uncollected pickup blinks during the last four seconds of its 15-second lifetime
 * and is then destroyed.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {

	public GameObject spriteGo;
	
	public bool isCollectable;
	public PickupType pickupType; public enum PickupType{health,special,money}
	private float fY;
	private int state;
	
	public Sprite[] sprites;
	public SpriteRenderer parachuteSpriteRenderer;
	private SpriteRenderer spriterend;
	
	/// <summary>
	/// Starting at 32, the bouncing state first throws the pickup upward.
	/// </summary>
	private float vY=32;
	
	private float startPosY= -9999999;
	public SpriteRenderer extraIcon;
	
	// Use this for initialization
	void Awake () {
	}
	void Start () {
		parachuteSpriteRenderer.enabled = false;
		Vector3 v3Down = Vector3.down;
		RaycastHit hit = new RaycastHit();
		int layer =1 << LayerData.layerTerrain;
		startPosY = transform.position.y;
		
		bool parach = false;
		// Casting 25 units down from 2 above the spawn point finds the terrain below. Road or car
		// terrain, or no terrain at all, sends the pickup to a parachute instead.
		if(Physics.Raycast(transform.position + Vector3.up*2,v3Down,out hit, 25,layer))
 		{
			fY = hit.point.y;
			if ((hit.transform.gameObject.tag == "RoadTerrain" )|| (hit.transform.gameObject.tag == "CarTerrain"))
			{
				parach = true;
				
			} else 
			if (!parentedAlready){
			// Parenting to the hit terrain makes the pickup move with that object.
			transform.parent = hit.transform.gameObject.transform; parentedAlready = true;}
		} else {
			parach = true;
		}
		if (parach) 
		{
				initParachuteDeploy();
		}
		isCollectable = true;
		int r = RU.Range(0,100);
		sprMoney.SetActive(false);
		sprHealth.SetActive(false);
		// r below 50 picks health, otherwise money; the extra icon is hidden either way.
		if (r<50)
		{
			sprHealth.SetActive(true);
			pickupType = PickupType.health;
			extraIcon.gameObject.SetActive(false);
			spriterend = sprHealth.GetComponent<SpriteRenderer>();
		} else 
		{
			sprMoney.SetActive(true);
			pickupType = PickupType.money;
			
			extraIcon.gameObject.SetActive(false);
			spriterend = sprMoney.GetComponent<SpriteRenderer>();
		}
	}
	private int hits = 3;
	
	public void initParachute()
	{
		initParachuteDeploy();
	}
	
	public GameObject sprMoney,sprHealth;
	private bool parentedAlready = false;
	
	private void initParachuteDeploy ()
	{
		state = 5;
		parachuteSpriteRenderer.enabled = true;
		transform.parent = PlayerBase.getPlayerBase().transform;
		parentedAlready = true;
		// fY records the ground height at the new spot before the pickup is lifted 22 units to
		// float down.
		transform.position = PlayerBase.getRandomAvailablePlayerPos();
		fY = transform.position.y;
		transform.Translate(0,22,0);
	}
	
	public void gotCollected(){
		// Disabling the collider stops further collection; the pickup lifts 3 units and is
		// destroyed after one second.
		isCollectable = false;
		GetComponent<Collider>().enabled = false;
		state = 2;
		transform.Translate(0,3,0);
		Destroy(gameObject,1);
	}
	private float pisca;
	private float exitSpeed = 0;
	internal int extraIconCode = 0;
	private float lifeTime = 15f;
	// Update is called once per frame
	void Update () {
        if(state == 0){ 
			countDisapear();
		// simula gravidade
			vY-= Time.deltaTime*42;
		
		// Gravity of 42 units per second squared is applied to vY before the pickup moves.
		transform.Translate(0,
					(vY*Time.deltaTime),0);
				
				
		if (transform.position.y < fY){
			// Each ground contact reverses and damps the speed, e.g. hitting at -20 bounces up at
			// 12.
			vY*= -0.6f;
		transform.position = new Vector3(transform.position.x,fY, transform.position.z);
			
			hits--;
			// After three contacts, a raycast from 5 units above snaps the pickup onto the terrain
			// and switches it to resting. If the ray misses, it keeps bouncing and retries on the
			// next contact.
			if (hits <=0)
			{
				Vector3 v3oc = Vector3.down;
				RaycastHit hit; 
				int layerloc =1 << LayerData.layerTerrain;
				Vector3 origin = transform.position; origin.y+= 5;
		
				if(Physics.Raycast(origin,v3oc,out hit, 12.0f,layerloc))
        		{
				transform.position = hit.point;
				state = 9;}
			}
		
		}else
		if (fY <=startPosY-90)
		{	Destroy(gameObject);
		}
		}
		else if (state == 2)
		{
			exitSpeed+=Time.deltaTime *0.2f;
			transform.Translate(0,exitSpeed,0);
			blinkToDisappearSprite();
		}else
		if (state == 5)
		{
			transform.Translate(0,-Time.deltaTime*2,0);
			// The parachute drops 2 units per second and releases within 4 units of the ground,
			// handing over to the bouncing state at zero speed.
			if (transform.position.y - fY< 4)
			{
				parachuteSpriteRenderer.enabled = false;
				state = 0;
				vY=0;
			}
			
		} else if (state == 9)
		{
			countDisapear();
		}
	}
	
	private void blinkToDisappearSprite()
	{
		pisca-= Time.deltaTime;
			if (pisca < 0)
			{
				spriterend.enabled = !spriterend.enabled;
				// Toggling every 0.12 seconds gives the blinking effect.
				pisca =0.12f;
			}
	}
	
	private void countDisapear()
	{
		lifeTime-= Time.deltaTime;
			if (lifeTime < 4)
			{
				pisca-= Time.deltaTime;
			if (pisca < 0)
			{
				spriterend.enabled = !spriterend.enabled;
				pisca =0.12f;
			}
			if (lifeTime < 0)
			{
				Destroy(gameObject);
			}	
			}
	}
}
