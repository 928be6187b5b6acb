using UnityEngine;

// the world travel hud's deploy order: the squad leaves the vehicle, or, once out and idle, boards it again
public class Hud_WorldTravel : MonoBehaviour {
	public static Hud_WorldTravel instance;

	internal bool deployed;

	void Awake()
	{
		if (instance == null) {
			instance = this;
		}
	}

	public void askToDeploy()
	{
		if (PlayerBase.instance == null) {
			return;
		}
		if (!deployed) {
			PlayerBase.setCommandosOut();
			deployed = true;
		} else if (PlayerBase.commandosAreIddleAndReady()) {
			PlayerBase.sendSoldiersToEnterVehicle();
			deployed = false;
		}
	}
}
