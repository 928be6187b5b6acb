/*
 * A soldier that stays hidden until its x position falls below a random threshold while it has a
 * target. It then fires the "setOut" trigger and becomes a firing unit. carState goes from enter
 * to out, then to drop, reached when the animation calls animationEnded or after a 1.5 s fallback
 * timer. Only in drop does it aim and fire through baseShooter. On death it detaches gunnerToFly
 * from its parent.
 */
using UnityEngine;

public class ShaftSoldier_Bazooka : BaseSoldier {

	Vector3 start;
	Vector3 end;
	Vector3 exit;

	float startTime;
	
	int carState;

	int STATE_ENTER = 0;
	int STATE_DROP =1;
	int STATE_OUT=2;
	float dropTime;

	float fireDelay = 15;
	float dropSoldierTime;
	int numSoldiers;
	float dsi;

	public Animator spriteAnimator;


	float turnRatio = 5;

	public GameObject shooterSprite;	
	public GameObject gunnerToFly;
	bool openManhole;
	
	float incrementPos;
	

	internal virtual void addToKillList(BaseSoldier baseSoldier){

	}

	public GameObject movableCar;
	public GameObject gunnerSitPoint;
	
	float currentTurnRatio;


	
	void initOpenManhole(){
		openManhole=true;
		carState = STATE_OUT;
		// Fallback: if animationEnded never arrives, Update calls theGunnerHasGottenOut once this
		// reaches zero.
		inter=1.5f;

		spriteAnimator.SetTrigger("setOut");
	}




	int StateMove =1;

	
	int moveState;
	int StateIddle;
	
	public override void Start ()
	{
		// Random x threshold between -2.5 and 3.1, so units open their manholes at different
		// positions.
		showTime = Random.Range(-2.5f,3.1f);
		
		// Kept out of priority targeting while hidden; theGunnerHasGottenOut turns it back on.
		isPriorityTarget=false;
		
		incrementPos=0;

		base.Start ();

		carState = STATE_ENTER;
	}

	float showTime;

	public GameObject DirtytoUnchildOnDestruction;
	public GameObject portinhola;

	public override void animationEnded ()
	{		
		theGunnerHasGottenOut();
	}
	
	public void theGunnerHasGottenOut(){
		baseShooter.equipWeaponByScript(baseShooter.currentWeapon);
		carState=STATE_DROP;
		
		isPriorityTarget=true;		
	}

	float inter;


	// Update is called once per frame
	public override void Update()
	{

		if(carState==STATE_OUT)
		{
			inter-=Time.deltaTime;
			if(inter<0)theGunnerHasGottenOut();
		}else if(carState==STATE_DROP)
		{		
			
			if(baseShooter!=null)
				if(baseShooter.checkCurrentTarget())
			{
				
				if(spriteType==SpriteType.UnitySprite || spriteType==SpriteType.HumanMesh){
					
					
					if(baseShooter.currentTarget!=null){

						// During an edcDischarge the sprite follows the weapon's forward
						// direction; otherwise it faces the target.
						if(baseShooter.edcDischarge==true)
							updateSpriteDirection(baseShooter.currentWeapon.transform.forward);					
						else{
							Vector3 dir=(baseShooter.currentTarget.transform.position-transform.position);
							updateSpriteDirection(dir.normalized);					
						}


					}else{
						updateSpriteDirection(baseShooter.currentWeapon.transform.forward);	
					}				
				}				



				// Both branches fire the same way, but only the non-discharge branch calls
				// getEdcBonus first; the last argument is true when the target is within 1.5
				// units.
				if(baseShooter.edcDischarge==false){					
					getEdcBonus();			
				if(baseShooter.currentWeapon.fireAt(baseShooter.currentTarget,baseShooter.lastConfirmedGO, baseShooter.targetDistance<=1.5f))
						{
							setShootAni();
						}	
				}else{
					if(baseShooter.currentWeapon.fireAt(baseShooter.currentTarget,baseShooter.lastConfirmedGO, baseShooter.targetDistance<=1.5f))
					{
						setShootAni();
					}					
				}

			}
			
		}	
		
		base.Update();


		// Checked every frame after base.Update until the opening starts; openManhole stops it
		// from starting again.
		if(openManhole==false)
		{
			if(transform.position.x<showTime)
			if(baseShooter.checkCurrentTarget())
			{
				initOpenManhole();
			}
		}
		

	}
	

	public override void gotKilled(){		
		base.gotKilled();

		if(gunnerToFly!=null)
		{
			gunnerToFly.SetActive(true);
			// Unparenting lets the gunner object remain in the scene independent of this unit's
			// transform.
			gunnerToFly.transform.parent=null;
		}
	}	

	public override void setShootAni()
	{
		updateAnimatorDirection(spriteAnimator,baseShooter.currentWeapon.transform.forward,shooterSprite);
		spriteAnimator.SetTrigger("setShoot");
	}


}
