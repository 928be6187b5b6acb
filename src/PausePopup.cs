/*
 * Drives the pause menu and its confirmation dialogs. setAsIngame or setAsManagement decides where
 * closing the menu returns to. setPause shows or hides the menu and hides every confirmation. The
 * confirm and commit methods swap dialogs and then leave the stage, go to the main menu or quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePopup : MonoBehaviour {
	public GameObject pausePopup, menuPopup,sureToMap,sureToQuit,sureToExit;
	internal int state;
	private int STATE_INGAME = 1,STATE_MANAGEMENT=2;
	private ManagementSystem ms;

	public Selectable firstToSelect, selectOnConfirmToQuit, selectOnConfirmToExit;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void setAsIngame()
	{
		state = STATE_INGAME;
	}
	public void setAsManagement(ManagementSystem ms)
	{
		state = STATE_MANAGEMENT;
		this.ms = ms;
	}

	public void setPause(bool isPausing) {
		menuPopup.SetActive(isPausing);
		// Selecting a control gives keyboard and gamepad navigation a starting point.
		if (isPausing) { firstToSelect.Select(); }
		// Any state other than management, including an unset 0, unpauses the game.
		if (!isPausing) { if (state == STATE_MANAGEMENT) { ms.returnFromOptions(); } else { CommandoControl.unpauseGame(); } }
		sureToMap.SetActive(false);
		sureToQuit.SetActive(false);
		sureToExit.SetActive(false);
	}
	
	public void confirmMap()
	{
		pausePopup.SetActive(false);
		sureToMap.SetActive(true);
	}
	
	public void confirmQuit()
	{
		selectOnConfirmToQuit.Select();
		menuPopup.SetActive(false);
		pausePopup.SetActive(false);
		sureToQuit.SetActive(true);
	}

	internal void setZero()
	{
		sureToMap.SetActive(false);
		sureToQuit.SetActive(false);
		sureToExit.SetActive(false);
		menuPopup.SetActive(false);
	}

	public void commitMap()
	{
		sureToMap.SetActive(false);
		// Time scale is restored before leaving the stage so play resumes at normal speed.
		Time.timeScale =1;
		MainManager.exitStage();
		
	}
	
	public void commitQuit()
	{
		sureToQuit.SetActive(false);
		GeneralValues.returnToMainMenu();
		
	}
	
	public void confirmExitApp()
	{
		selectOnConfirmToExit.Select();
		menuPopup.SetActive(false);
		sureToExit.SetActive(true);
		GeneralValues.exitApp();
	}
	
	public void commitExitApp()
	{
		Application.Quit();
		
	}
}
