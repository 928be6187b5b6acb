using UnityEngine;

public class SS_WorldMode : StageScript
{
	public static SS_WorldMode instance;

	public SS_RoadCombat roadCombat;

	bool onRoadCombat;

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	//the player drives the world map
	public override void init()
	{
		base.init();
		instance = this;
		onRoadCombat = false;
		MapPlayerVehicle.worldMode = true;
	}

	//a patrol caught the player's vehicle: the world map gives way to road combat
	public static void enterRoadCombat()
	{
		if (instance == null || instance.onRoadCombat || instance.roadCombat == null || MapPlayerVehicle.currentVehicle == null)
		{
			return;
		}
		instance.onRoadCombat = true;
		MapPlayerVehicle.currentVehicle.enableCombatMode();
		instance.roadCombat.init();
	}

	public override void Update()
	{
		base.Update();
		if (onRoadCombat && roadCombat.isDone)
		{
			onRoadCombat = false;
			roadCombat.disable();
			MapPlayerVehicle.worldMode = true;
		}
	}
}
