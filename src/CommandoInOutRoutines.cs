/*
 * Runs a per-frame state machine that puts four commandos out of the player vehicle, waits for
 * them to settle, and later takes them back in. initCommandosToCombat or
 * releaseCommandosForInspection start the intro state. Update then alternates between creating a
 * commando at the spawn point and sending it to its stay point, until all four are out. It waits
 * until every slot is idle or empty and then enables squad control. sendSoldiersToEnterVehicle
 * starts the closing state, and once all four slots read null the vehicle's combat mode is
 * disabled.
 */
using UnityEngine;

public class CommandoInOutRoutines : MonoBehaviour
{
	/// <summary>
	/// Zero matches none of the ST_ constants, so Update does nothing until one of the start
	/// methods runs.
	/// </summary>
	public int commRoutstate = 0;
	int ST_INTRO = 1;
	int ST_ON = 2;
	int ST_ON_SETUP = 3;
	int ST_CLOSING = 4;
	int ST_CLOSED = 5;
	private float commRoutinterval = 0f;
	/// <summary>
	/// False means the current soldier still has to be created; true means it exists and the next
	/// step sends it to its stay point.
	/// </summary>
	private bool sentToPos = false;
	private int currentSoldierToDrop = 0;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		updateCommandoRoutines();
	}

	void updateCommandoRoutines()
	{
		if (commRoutstate == ST_INTRO)
		{
			//gerando inspection squad desde o embarque ate o fim da inspecao
			commRoutinterval -= Time.deltaTime;
			// Each expiry performs one drop step. Starting from 0.5 s and then waiting 0.15 s per
			// step, the eight steps end after about 0.5 + 7 × 0.15 = 1.55 s.
			if (commRoutinterval < 0)
			{
				if (releaseAnotherSoldier())
				{
					commRoutstate = ST_ON;
				}
				else
				{
					commRoutinterval = 0.15f;
				}
			}
		}
		else if (commRoutstate == ST_ON)
		{
			int idleCount = 0;
			for (int i = 0; i < 4; i++)
			{
				// An empty slot counts as idle, so a missing commando does not block the
				// transition.
				if (CommandoControl.getComando(i) == null || CommandoControl.getComando(i).isIddle())
					idleCount++;
			}
			if (idleCount >= 4)
			{
				// Leaving ST_ON here means this check succeeds only once per routine.
				commandosAreReadySir();
			}
		}
		else if (commRoutstate == ST_CLOSING)
		{
			int goneCount = 0;
			for (int i = 0; i < 4; i++)
			{
				// Only null slots count as gone, so a commando destroyed in this pass is counted
				// on a later frame at the earliest.
				if (CommandoControl.getComando(i) == null)
				{
					goneCount++;
				}
				else if (CommandoControl.getComando(i).boid.reachedEndOfPath())
				{
					Destroy(CommandoControl.getComando(i).gameObject);
				}
			}
			if (goneCount >= 4)
			{
				commRoutstate = ST_CLOSED;
				MapPlayerVehicle.currentVehicle.disableCombatMode();
			}
		}
	}

	/// <summary>
	/// Needs two calls per soldier: create from player data, then send to its own stay point and
	/// advance. It returns true on the eighth call.
	/// </summary>
	bool releaseAnotherSoldier()
	{
		if (!sentToPos)
		{
			CommandoControl.instance.createCommandoFromPlayerDataToTilemap(currentSoldierToDrop, PlayerBase.getCommandoSpawnPoint(), PlayerBase.instance.getMainTilemap());
			sentToPos = true;
		}
		else
		{
			CommandoControl.instance.sendCommandoToPos(currentSoldierToDrop, PlayerBase.getCommandoStayPoint(currentSoldierToDrop));

			currentSoldierToDrop++;
			sentToPos = false;
		}
		return currentSoldierToDrop >= 4;
	}

	internal bool commandosAreIddleAndReady()
	{
		return commRoutstate == ST_ON_SETUP;
	}

	/// <summary>
	/// While dropping or boarding it reports false; in any other state it is true only when all
	/// four slots are null or not alive.
	/// </summary>
	internal bool commandosAreDown()
	{
		int downCount = 0;
		if (commRoutstate != ST_INTRO && commRoutstate != ST_CLOSING)
		{
			for (int i = 0; i < 4; i++)
			{
				if (CommandoControl.getComando(i) == null || !CommandoControl.getComando(i).isAlive)
					downCount++;
			}
			return downCount >= 4;
		}
		return false;
	}

	void commandosAreReadySir()
	{
		commRoutstate = ST_ON_SETUP;
		CommandoControl.enableControl(true);
	}

	public void releaseCommandosForInspection()
	{
		commRoutstate = ST_INTRO; //coloca a rotina como "gerando os soldados de inspecao"
		commRoutinterval = 0.5f;
		currentSoldierToDrop = 0;
		sentToPos = false;
	}

	/// <summary>
	/// Unlike releaseCommandosForInspection, it initializes squad control and takes the first step
	/// on the next frame instead of after 0.5 s.
	/// </summary>
	public void initCommandosToCombat()
	{
		CommandoControl.instance.initSquadControl();
		commRoutstate = ST_INTRO;
		commRoutinterval = 0f;
		currentSoldierToDrop = 0;
		sentToPos = false;
	}

	internal bool commandosAreInside()
	{
		return commRoutstate == ST_CLOSED;
	}

	/// <summary>
	/// The state is set first; Update then destroys each commando as it reaches the end of its
	/// path.
	/// </summary>
	internal void sendSoldiersToEnterVehicle()
	{
		commRoutstate = ST_CLOSING;
		for (int i = 0; i < 4; i++)
		{
			CommandoControl.instance.sendCommandoToPos(i, PlayerBase.instance.getMainTilemap().transform.TransformPoint(PlayerBase.getCommandoSpawnPoint()));
		}
	}
}
