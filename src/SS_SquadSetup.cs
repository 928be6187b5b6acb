using UnityEngine;

public class SS_SquadSetup : StageScript
{
	public static SS_SquadSetup instance;

	public SquadSetupWindow squadSetupWindow;
	public bool usesTurret = true;

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	//the stage reaches the squad setup: the setup window opens
	public override void init()
	{
		base.init();
		instance = this;
		if (squadSetupWindow == null)
		{
			squadSetupWindow = SquadSetupWindow.instance;
		}
		squadSetupWindow.SSCall(this);
		squadSetupWindow.init(usesTurret);
	}

	//the player closed the setup window: the stage goes on
	public void endSetup()
	{
		isDone = true;
	}
}
