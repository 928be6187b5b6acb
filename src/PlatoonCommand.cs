/*
 * Each unpaused frame, calls Update on every platoon directly, since PlatoonControl is not a
 * component. It destroys itself once no platoon is still releasing squads and no enemies are
 * alive.
 */
using UnityEngine;

public class PlatoonCommand : StageScript {

	public PlatoonControl[] platoons;
	public StageManag stageManagRef;
	public override void Start () {
		base.Start();	
	}
	private float interval;
	int currentSquad = 0;
	
	// Update is called once per frame
	void Update () {
		if (CommandoControl.gameIsPaused()) { return; }
		int ok = 0;
		for (int i = 0; i< platoons.Length; i++) 
		{
			if (platoons[i] != null){
			platoons[i].Update();
			if (platoons[i].onAction) {ok++; }
			}
		}
		if ((ok == 0) && (MainGame.getAliveEnemies() <=0)) {Destroy(gameObject);}
	}
}
