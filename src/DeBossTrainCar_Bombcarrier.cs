using UnityEngine;

public class DeBossTrainCar_Bombcarrier : DeBossTrainCar
{
	public DeBossTrainCar_BombLock lockToDestroy;

	public bool lockWasDestroyed = false;
	// Use this for initialization
	void Start()
	{
	}

	public bool lockWasNotTargeted()
	{
		return !lockToDestroy.flaggedAsTarget;
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void enableLockForKilling()
	{
		lockToDestroy.enableToDestroy();
	}

	public bool isLockDestroyed()
	{
		// A destroyed Unity object compares equal to null, so this turns true once the lock is
		// destroyed.
		return lockToDestroy == null;
	}
}
