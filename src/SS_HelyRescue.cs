/*
 * Runs a helicopter pickup: activate starts a run for a soldier, or queues it while one is flying.
 * The helicopter descends from the sky to hover over the soldier, removes the soldier from its
 * tilemap and destroys it, climbs back, then starts the next queued soldier.
 */
using UnityEngine;
using System.Collections.Generic;

public class SS_HelyRescue : StageScript
{
	public static SS_HelyRescue instance;

	public GameObject hely;
	public float hoverHeight = 3f;
	public float flyHeight = 30f;
	public float helySpeed = 1.5f;

	public AudioClip hely_in;
	public AudioClip hely_exit;

	Vector3 hoverPos;
	Vector3 skyPos;
	int state;
	bool flying;
	List<GameObject> waiting = new List<GameObject>();
	const int STATE_COMING = 0;
	const int STATE_LEAVING = 1;

	public override void Awake()
	{
		base.Awake();
		instance = this;
		if (hely != null)
		{
			hely.SetActive(false);
		}
	}

	//a rescued soldier that doesn't fit in the squad is picked up by the helicopter
	public static void activate(GameObject soldier)
	{
		if (instance == null)
		{
			Debug.Log("no helicopter on this stage to pick up " + soldier.name);
			return;
		}
		if (instance.flying)
		{
			instance.waiting.Add(soldier);
			return;
		}
		instance.init(soldier);
	}

	public override void init()
	{
		base.init();
		// Both points are set from the soldier at start; hoverPos is refreshed while coming but
		// skyPos stays, so the climb returns to the starting point.
		hoverPos = objRef.transform.position + Vector3.up * hoverHeight;
		skyPos = hoverPos + Vector3.up * flyHeight;
		hely.transform.position = skyPos;
		hely.SetActive(true);
		state = STATE_COMING;
		flying = true;
		playClip(hely_in);
	}

	public override void Update()
	{
		base.Update();
		if (isDone)
		{
			return;
		}

		if (state == STATE_COMING)
		{
			if (objRef != null)
			{
				hoverPos = objRef.transform.position + Vector3.up * hoverHeight;
			}
			// Lerp by deltaTime × helySpeed closes that fraction of the remaining gap each frame
			// (1.5 at 0.02 s is 3%), so it slows on approach and the 0.5 threshold is what ends
			// it.
			hely.transform.position = Vector3.Lerp(hely.transform.position, hoverPos, Mathf.Clamp01(Time.deltaTime * helySpeed));
			if (Vector3.Distance(hely.transform.position, hoverPos) < 0.5f)
			{
				takeSoldier();
				state = STATE_LEAVING;
				playClip(hely_exit);
			}
		}
		else if (state == STATE_LEAVING)
		{
			hely.transform.position = Vector3.Lerp(hely.transform.position, skyPos, Mathf.Clamp01(Time.deltaTime * helySpeed));
			// The easing never quite reaches skyPos, so arrival is declared within 3.5 units.
			if (Vector3.Distance(hely.transform.position, skyPos) < 3.5f)
			{
				hely.SetActive(false);
				flying = false;
				isDone = true;
				callNextInLine();
			}
		}
	}

	void takeSoldier()
	{
		if (objRef == null)
		{
			return;
		}
		BaseChar soldier = objRef.GetComponent<BaseChar>();
		if (soldier != null && soldier.tilemapData != null)
		{
			soldier.tilemapData.removeSoldier(soldier);
		}
		Destroy(objRef);
		objRef = null;
	}

	void callNextInLine()
	{
		// Skips queued soldiers destroyed meanwhile and starts the first one still present.
		while (waiting.Count > 0)
		{
			GameObject next = waiting[0];
			waiting.RemoveAt(0);
			if (next != null)
			{
				init(next);
				return;
			}
		}
	}

	void playClip(AudioClip clip)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null && clip != null)
		{
			source.clip = clip;
			source.Play();
		}
	}
}
