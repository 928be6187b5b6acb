/*
 * A turret that shows its force field only while a soldier is mounted. When the field's energy
 * reaches zero the soldier is unmounted, and while the turret is unmanned the field recharges each
 * frame.
 */
using UnityEngine;

public class TurretForcefield : BaseTurret {

	public GameObject forceFieldObject;
	ForceField forceField;


	void Start () 
	{
		forceFieldObject.SetActive(false);
		forceField=forceFieldObject.GetComponent<ForceField>();
		base.Start ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		base.Update();
		if(mountedSoldier!=null)
		{
			if(forceField.currentEnergy<=0)
			{
				mountedSoldier.unmountTurretByOcupation();
				initUnmount();
			}
		}else{
			forceField.rechargeOnNoUse();
		}
	}


	public override void initMount(DutyCommando soldier)
	{
		base.initMount(soldier);
		forceFieldObject.SetActive(true);
	}
	public override void initUnmount()
	{
		forceFieldObject.SetActive(false);
		base.initUnmount();
	}
}
