/*
 * Soldier that starts hidden and nearly unkillable. Start saves maxEnergy, sets 9999 and hides its
 * collider and bar. enableToDestroy restores them.
 */
using UnityEngine;

public class DeBossTrainCar_BombLock : BaseSoldier
{
	float energy;
	// Use this for initialization
	public override void Start()
	{
		energy = this.maxEnergy;
		this.currentEnergy = maxEnergy = 9999;
		isPriorityTarget = false;
		GetComponent<BoxCollider>().enabled = false;
		healthBar.gameObject.SetActive(false);
		base.Start();
	}

	public void enableToDestroy()
	{
		GetComponent<Animator>().SetTrigger("fadingWhite");
		this.currentEnergy = maxEnergy = energy;
		GetComponent<BoxCollider>().enabled = true;
		healthBar.gameObject.SetActive(true);
	}




}
