/*
 * Ties an enemy to the game's tallies: it registers with MainGame at Start, reports a kill to
 * BodyCounter the first time its BaseDuty stops being alive or a count is forced, and reports its
 * death to MainGame once.
 */
using UnityEngine;

public class KillRegister : MonoBehaviour {
	public string registerName="sua mãe";
	public Sprite icon;
	public float killValue;
	BaseDuty dude;
	bool bodyCounted;
	bool mgDeadCount;

	private void OnDestroy()
	{
		countMGDead();

	}

	/// <summary>
	/// The flag holds MainGame.enemyKilled to one call, since death, forced counting and
	/// destruction all lead here.
	/// </summary>
	void countMGDead()
	{
		if (!mgDeadCount)
		{
			MainGame.enemyKilled();
			mgDeadCount = true;
		}
	}

	// Use this for initialization
	void Start () {
		dude = GetComponent<BaseDuty>();
		MainGame.enemyAdded();
	}
	
	// Update is called once per frame
	void Update () {
		if (!bodyCounted)
		{
			if (dude == null) Debug.Log("name: " + gameObject.name);
			if (!dude.isAlive)
			{
				bodyCounted = true;
				BodyCounter.registerKill(registerName, icon, killValue);
				countMGDead();
			}
		}
	}

	public void forceBodyCount()
	{
		if (!bodyCounted)
		{
			bodyCounted = true;
			BodyCounter.registerKill(registerName, icon, killValue);
			countMGDead();
		}
	}
}
