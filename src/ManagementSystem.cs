/*
 * Runs the management screen: it settles on one GeneralHud, shows one window at a time, switches
 * between the map, squad and shop tabs, and puts a confirmation popup before loading a combat
 * stage. Windows are swapped through enableWindow, which deactivates the old window and hands this
 * system to the new one through showWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManagementSystem : MonoBehaviour 
{
	public GameObject[] windows;
	public bool activated=true;
	private GameObject current_Window;
    private GameObject windowMapSystem;
    private GameObject windowSquadManagement;
    private GameObject windowShop;
	
	public GameObject stageLoadPopup;
	private string savedSceneNameToLoad=string.Empty;
    public GameObject loadingButton;
	
	private GameData gameData;

	private string currentTabName = string.Empty;
	private GameObject generalHud;
	public Text moneyText;

	public void pressedGameoptions()
	{
		GeneralHud.showPauseScreen(true);
		current_Window.GetComponent<ManagementWindow>().activated=false;
	}
	public void returnFromOptions()
	{
		current_Window.GetComponent<ManagementWindow>().activated=true;
	}
	public void resumeGame()
	{
	}
	private void Awake()
	{
		// Time.timeScale persists across scene loads, so it is set back to 1 here.
		Time.timeScale=1;
		GameObject hudClone=GameObject.Find("GeneralHud(Clone)");
		GameObject hudInScene=GameObject.Find("GeneralHud");
		// When both HUD copies exist, the one whose veteran flag is set is kept and the other is
		// destroyed, with the clone checked first.
		if( hudClone!=null && hudInScene!=null){
			if(hudClone.GetComponent<GeneralHud>().veteran){
				generalHud=hudClone;
				Destroy(hudInScene.gameObject);
			}else if(hudInScene.GetComponent<GeneralHud>().veteran){    
				generalHud=hudInScene;
				Destroy(hudClone.gameObject);
			}
		}else if(hudClone!=null){
			generalHud=hudClone;
		}else if(hudInScene!=null){
			generalHud=hudInScene;
		}else{
			// With no HUD in the scene, a new one is loaded from Resources.
			generalHud=Instantiate(Resources.Load("HUD/GeneralHud")) as GameObject;
		}
		loadingButton.SetActive(false);
		int firstActive=-1;
		for(int i=0 ; i<windows.Length ; i++){
			// The first window found active stays on and every other window is switched off; the
			// map window is found by name, the squad and shop windows by component.
			if(firstActive<0 && windows[i].activeSelf){
				firstActive=i;
			}else{
				windows[i].SetActive(false);
			}

			if(windows[i].name=="Window Map Travel"){
			    windowMapSystem=windows[i];
            }
			if(windows[i].GetComponent<SquadManagementSystem>())windowSquadManagement=windows[i];
			if(windows[i].GetComponent<MainShopSystem>())windowShop=windows[i];
        }

		enableWindow(windows[firstActive]);
		stageLoadPopup.SetActive(false);
	}

	void Start()
	{
		GeneralHud.setupAsManagement(this);
	}
    public void openMap()
    {
        // The shop's tryToExit can refuse, and then the tab stays on the shop.
        if(currentTabName == "Shop" && !windowShop.GetComponent<MainShopSystem>().tryToExit())
        {
            return;
        }
        currentTabName = "Map";
		enableWindow(windowMapSystem);
    }
    public void openSquadManagement()
    {
        if(currentTabName == "Shop" && !windowShop.GetComponent<MainShopSystem>().tryToExit())
        {
           return;
        }
        currentTabName = "Squad";
		enableWindow(windowSquadManagement);
    }
    public void openShop()
    {
        // Reopening the shop is ignored, so its window is not shown again.
        if(currentTabName == "Shop")
        {
            return;
        }
        currentTabName = "Shop";
		enableWindow(windowShop);
        
    }

	
	public void askToLoadStage(string currentSceneName)
	{
		// The scene name is kept until loadCombatStage uses it; the current window and this system
		// stay inactive while the popup is up.
		savedSceneNameToLoad=currentSceneName;
		current_Window.GetComponent<ManagementWindow>().disableWindow();
		stageLoadPopup.SetActive(true);
		activated=false;
	}
	
	public void disableLoadStagePopup()
	{
		stageLoadPopup.SetActive(false);
		activated=true;
		current_Window.GetComponent<ManagementWindow>().enableWindow();
	}
	public void loadCombatStage()
	{
		stageLoadPopup.SetActive(false);
		activated=false;
		loadingButton.SetActive(true);
		
		GameData.LoadLevel(savedSceneNameToLoad);
	}
	
    private void enableWindow(GameObject newWindow){
		if(current_Window!=null){
			current_Window.SetActive(false);
			current_Window.GetComponent<ManagementWindow>().disableWindow();
		}
		current_Window=newWindow;
		newWindow.SetActive(true);
		newWindow.GetComponent<ManagementWindow>().showWindow(this);
	}
	
	void Update()
	{
		moneyText.text = "$ " + GameData.getPlayerMoney();
	}
}
