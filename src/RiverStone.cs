/*
 * A stone obstacle built on BaseSoldier whose death is reported to MainGame and which checks each
 * frame whether it is on screen.
 */
using UnityEngine;

public class RiverStone : BaseSoldier
{
	float		energy;
	public override					void		Awake						( )						{
		base.Awake					();
	}

	// Use this for initialization
    public override void Start                          ()                              {
        // Saves the configured maxEnergy before it becomes 9999; enableToDestroy then restores
        // current and max energy from this value.
        energy			                = maxEnergy;
		currentEnergy		            = maxEnergy = 9999;
		isPriorityTarget = false;
		GetComponent<BoxCollider>().enabled = false;
		healthBar.gameObject.SetActive( false);
		base.Start();
		enableToDestroy();
		offscreenTarget = true;
    }

	public void enableToDestroy ()	{
		currentEnergy = maxEnergy = energy;
		GetComponent<BoxCollider>().enabled = true;
		healthBar.gameObject.SetActive( true);
	}

	public override void gotKilled () { base.gotKilled(); MainGame.registerEnemyDeath(this); }
	public override	void	Update								() 			{
		base.Update();
		checkIfOnScreen();
	}
}
