/*
 * Holds the player's squad of up to four soldiers in fixed slots and turns keyboard, gamepad and
 * mouse input into selection and orders: move, attack, rescue a downed mate, mount or repair a
 * turret, and start stage missions. It also runs the play-state machine for special attacks, the
 * reality-check slowdown, the stage-end slow motion, pause, management mode and queued cutscenes,
 * mostly by writing Time.timeScale. Update drives everything: it returns early while paused,
 * during a cutscene (after advancing the queue) or in management mode, then eases the time scale
 * back. When player control is on, it runs either the special-mode updates under onSpecialLock or
 * the selection and click handling. Mouse input is a small state machine in mouseState, and clicks
 * are resolved against the layers in clickPriorityList. The static instance, set in Awake, is what
 * every static helper works through.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Vectrosity;

public class CommandoControl : MonoBehaviour {

	/// <summary>
	/// Four slots indexed by squad position; a null entry is an empty slot and almost every loop
	/// here skips it. A slot's index matches the GameData roster, weapon and equipment index that
	/// the createCommando* methods read.
	/// </summary>
	public DutyCommando[] comandos = new DutyCommando[4];
	/// <summary>
	/// Gate for all in-game input in Update; written by both setPlayerControl overloads and cleared
	/// by disablePlayerControlWithCharHudOn.
	/// </summary>
	private bool playerControl;

	public bool loadCharsFromGamedata = true;

	/// <summary>
	/// Assigned in Awake; every static member dereferences it, so they can only be called after
	/// this component has woken.
	/// </summary>
	public static CommandoControl instance;
	
	/// <summary>
	/// Recounted every Update while player control is on, as the number of non-null slots
	/// regardless of whether the soldier is alive.
	/// </summary>
	int numCommandos;


	private bool usingMouseControls = true;


	private MouseCursorSprite mouseCursor;

	
	/// <summary>
	/// Set by initSquadControl to the player base's main tilemap, then overwritten by
	/// hitPointTerrainFix and mouseUpOnMultiSelection with the tilemap under the most recent
	/// terrain hit.
	/// </summary>
	private TilemapData tilemapData;



	/// <summary>
	/// The focused soldier; null means nothing is selected, and click handling then only allows
	/// picking a squad member. During a multiselection it is the first selected member, or after an
	/// order the member nearest the clicked target.
	/// </summary>
	GameObject currentSoldier;
	/// <summary>
	/// Collects the Z, L, Q and D presses read in Update; a Z press restarts it, so every sequence
	/// getKeyCode compares starts with z.
	/// </summary>
	string inputCode = "";

	/// <summary>
	/// Scratch path shared by hover, click and order helpers; a null result from
	/// TilemapUtilities.getPath is read everywhere as unreachable.
	/// </summary>
	List<Tiledata> tempPath;

	/// <summary>
	/// The item slot whose item was unleashed last; specialIsPlaced and lazyExitSpecialPlacement
	/// decrement it, so clickedOnItemButtom must have run first.
	/// </summary>
	HudItemSlot lastClickedButton;


	/// <summary>
	/// When set, disableCutsceneMode calls setPlayerControl(true), which selects every living
	/// soldier. enableCutsceneMode clears it when a cutscene starts, so only a request made while a
	/// cutscene is running takes effect.
	/// </summary>
	bool bselectEverybodyAfterCutscene;

	/// <summary>
	/// Holds the gamepad select-button timer of the button being tested, copied just before each
	/// pressedSelect check so selectedSoldierOnHud can compare it with doubleClickTime.
	/// </summary>
	float assDirtyLastTimeSelected;
	/// <summary>
	/// Seconds; a second click while lastClickTime is below this counts as a double click, which
	/// sends DoABarrelRoll to the ordered soldier.
	/// </summary>
	float doubleClickTime = 0.3f;

	BaseSoldier bsold;
	CommandoSoundBox soundBox;

	/// <summary>
	/// Rate at which updateTimeScaleOps raises the time scale per real second; from 0.4 back to 1
	/// takes 0.6 / 0.5 = 1.2 real seconds.
	/// </summary>
	float timeRecoverRatio = .5f;

	/// <summary>
	/// While true, Update runs only the special-mode updates and no selection or click input;
	/// PlayerInputConditions and commandosAreFree also report false.
	/// </summary>
	internal bool onSpecialLock;
	/// <summary>
	/// setOnSpecialMode sets it to 999999999, and exitSpecialMode sets it to 0.5. It counts down in
	/// scaled time, so the lock ends half a game second after exit, and special updates only run
	/// while it is above 1.
	/// </summary>
	float onSpecialLockTimer;

	/// <summary>
	/// Ray length used for hover, click and HUD raycasts.
	/// </summary>
	public static float mouseRaycastDistance = 600f;

	#region Mouse Control
	/// <summary>
	/// Current mouse phase; it starts at 0, which equals MOUSE_OFF because that field is never
	/// assigned.
	/// </summary>
	int mouseState;
	int MOUSE_OFF;
	int MOUSE_DOWN = 1;
	int MOUSE_SWIPE = 2;
	/// <summary>
	/// Values are arbitrary distinct codes; only equality against mouseState matters.
	/// </summary>
	int MOUSE_UP = 333;
	int MULTI_DOWN = 500;
	int MULTI_UP = 501;

	/// <summary>
	/// The object hit on the highest-priority layer when the button went down; null means the press
	/// hit none of those layers, so a drag can only become a box selection.
	/// </summary>
	GameObject selectedLast;
	public GameObject tileMarker;




	public Texture selectionTexture;
	private bool usingMouse = true;

	
	bool usingSwipeControl = false;

	
	/// <summary>
	/// When true, choosing a soldier with a keyboard shortcut also centres the camera on them.
	/// </summary>
	public bool focusOnShortcutSelectedSoldier = true;

	public bool focusOnSoldierWithDoubleClick;

	/// <summary>
	/// Toggled with P in Update; when true, destination previews snap to the nearest tile centre
	/// instead of the raw hit point.
	/// </summary>
	public bool fixedOnTileGridWalkPreview;

	/// <summary>
	/// Unscaled seconds since the last order or HUD selection; orders reset it to 0. Setting it to
	/// 1000 keeps the next click from counting as a double click.
	/// </summary>
	float lastClickTime;

	/// <summary>
	/// Layers tested in list order by hover and click handling, so the first layer that hits and
	/// handles the click wins; filled in Start.
	/// </summary>
	List<int> clickPriorityList = new List<int>();


	#endregion

	/// <summary>
	/// True when several soldiers are addressed as a group through selectedSoldiers. Orders then go
	/// to every selected member instead of only currentSoldier.
	/// </summary>
	internal bool onMultiSelection;
	/// <summary>
	/// Squad indexes whose screen points fell inside the selection box on release.
	/// </summary>
	List<int> selectionBuffer;

	/// <summary>
	/// Box in GUI coordinates (y grows downward) from the press point; width and height may be
	/// negative while dragging.
	/// </summary>
	Rect multiSelectionRect = new Rect(0,0,0,0);
	/// <summary>
	/// Screen position of the last press; box selection starts once the cursor moves far enough
	/// from it.
	/// </summary>
	Vector3 startClick = -Vector3.one;

	
	/// <summary>
	/// Group selection; box selection fills it from index 0 upward, while selectAll stores each
	/// soldier at their own squad index.
	/// </summary>
	internal DutyCommando[] selectedSoldiers = new DutyCommando[4];
	
	GameObject dragText;

	public bool dontCalculatePathToMouse = false;

	/// <summary>
	/// Reusable pool of preview positions for group moves, grown on demand by showWalkPreview.
	/// mouseUpOnMultiSelection reads its first entries as the destinations of the selected
	/// soldiers.
	/// </summary>
	List<BoidDPreview> previewBoids = new List<BoidDPreview>();

	DutyCommando tempSoldier;
	DutyCommando tempCommando;
	TilemapData tempTilemapdata;

	public LineRenderer blueLine;
	public LineRenderer redLine;
	public GameObject sightGameObject;


	#region GamePlay Organization
	int currentSelectedIndex = -1;


	Tiledata lastHoveredTiledata;

	/// <summary>
	/// Unscaled seconds the intro slowdown lasts before HeavyDischarge fires.
	/// </summary>
	float specialIntroDefaultTime = 1.0f;

	/// <summary>
	/// Unscaled seconds of slow motion in updateStageEnding before the time scale returns to 1.
	/// </summary>
	float slowEndStageTime = 4.0f;

	
	/// <summary>
	/// Values for gameState; changeGameState writes them.
	/// </summary>
	internal int STATE_WAVE_ON = 1;
	internal int STATE_SHOP = 2;
	internal int STATE_PLACE = 3;
	
	/// <summary>
	/// Values for playState; updateSpecialMode dispatches on them, and PLAYSTATE_ON is the only
	/// state in which vehicle slowdowns, time-scale recovery and entering reality check apply.
	/// </summary>
	internal int PLAYSTATE_ON = 0;   //game working
	
	internal int PLAYSTATE_SPECIAL_IN = 1; //slowdow in beginning
	
	internal int PLAYSTATE_SPECIAL_SELECT_AREA = 2; // after slowdown
	internal int PLAYSTATE_SPECIAL_HEALTHALL = 3;   //specialheath to an unique soldier
	internal int PLAYSTATE_SPECIAL_INSTALL = 99;

	
	internal int PLAYSTATE_STAGE_END = 4;   //slow motion for stage change time

	internal int PLAYSTATE_REALITY_CHECK = 5;

	
	/// <summary>
	/// initEDC and initExtraThrow set it to 1, and cancelSpecial then ignores one call. A discharge
	/// or cancel press seen on that first special update therefore does not end the special.
	/// </summary>
	int firstLock = 1;


	
	/// <summary>
	/// Pending cutscenes; element 0 is the one playing, and requestCutsceneMode appends to the end.
	/// </summary>
	List<StageScript> cutsceneQueue = new List<StageScript>();
	float camSizeBeforeCutscene = 14.0f;
	Quaternion camRotBeforeCutscene;
	Vector3 camPosBeforeCutscene;

	/// <summary>
	/// Negative while cutscenes are playing; set to 1 after the last one finishes, and counted down
	/// in scaled time before disableCutsceneMode.
	/// </summary>
	float cutsceneCamReturnTime = -1.0f;

	/// <summary>
	/// Marks that the camera has been captured and the cutscene set up, so updateCutsceneMode does
	/// that only on the first cutscene frame.
	/// </summary>
	bool wasOnCutscene;

	//ingame control
	private bool gamePaused;
	/// <summary>
	/// Time scale saved by pauseGame(true) and restored by pauseGame(false).
	/// </summary>
	private float oldTimeScale;
	public int gameState = 0;
	public int playState = 0;
	private bool cutsceneMode;
	
	
	private bool manageMode;
	
	

	#endregion


	
	#region in game static methods
	
	/// <summary>
	/// Aims a consumable at the terrain under the cursor. It shows a red circle of the given radius
	/// at the hit point and returns true only on the frame the click goes down, with hit holding
	/// the point. Hits tagged RoadTerrain return false and draw nothing.
	/// </summary>
	internal static bool getTerrainForConsumableApply(out RaycastHit hit,float radiusToDraw){ 
		Ray ray = ZLInput.getCameraRay(Camera.main);
		if (Physics.Raycast(ray, out hit, 400, 1<<LayerData.layerTerrain))
		{
			if( hit.transform.tag == "RoadTerrain"){
				return false;
			}
			DrawOps.drawCircle(hit.point,radiusToDraw, Color.red, 4.0f);
			
			if (ZLInput.clickDown())
			{
				return true;
			}
		}
		return false;
	}

 	/// <summary>
 	/// Picks the soldier a consumable should go to. It tries, in order, a click on a squad body in
 	/// the world, a click on a HUD portrait, then the select keys 1 to 4. A dead result is replaced
 	/// by null, so callers only ever get a living soldier or null. All soldiers are highlighted on
 	/// every call.
 	/// </summary>
 	internal static BaseDuty getCommandoForConsumableApply(){
 		BaseDuty tempDC = null;
 		instance.highLightCommandos();

		if (ZLInput.clickDown())
		{ 

			RaycastHit hit;
			Ray ray = ZLInput.getCameraRay(Camera.main);
			if (Physics.Raycast(ray, out hit, 800, 1<<LayerData.layerSquadPlayer))
			{
				tempDC = hit.transform.gameObject.GetComponent<BaseDuty>();
			}

			if( tempDC == null){
					BaseDuty soldierClicked = null;
					soldierClicked = instance.getSoldierClickedOnHud();
					if(soldierClicked != null){
						tempDC = soldierClicked;
					}
				}
		}

		if(tempDC == null){
			if(ZLInput.pressedSelect1()){
				if(instance.comandos[0] != null){
					tempDC = instance.comandos[0];
				}
			}else if(ZLInput.pressedSelect2()){
				if(instance.comandos[1] != null){
					tempDC = instance.comandos[1];
				}
			}else if(ZLInput.pressedSelect3()){
				if(instance.comandos[2] != null){
					tempDC = instance.comandos[2];
				}
			}else if(ZLInput.pressedSelect4()){
				if(instance.comandos[3] != null){
					tempDC = instance.comandos[3];
				}
			}


		}

		if(tempDC != null){
			if(!tempDC.isAlive){
				Debug.Log("bd is dead");
				tempDC = null;
			}
		}


		return tempDC;
 	}


	/// <summary>
	/// Shows or hides each listed soldier's health bar and sets whether it shows during a lock.
	/// </summary>
	internal void showCommandosHealth(bool show)
	{
 	 	for(int i = 0 ; i < comandos.Length; i++){
			if(comandos[i] != null){
				comandos[i].healthBar.gameObject.SetActive(show);
				comandos[i].healthBar.showOnLock = show;
 	 		}
 	 	}
 	}

 	/// <summary>
 	/// Goes through setPlayerControl(bool), so enabling control also selects every living soldier
 	/// and shows the character HUD.
 	/// </summary>
 	internal static void enableControl(bool enable)
 	{
 	 	setPlayerControl(enable);
 	}


	#endregion



	/// <summary>
	/// Registers the singleton before any Start runs; there must be an object named MouseCursor
	/// carrying a MouseCursorSprite, or this throws.
	/// </summary>
	void Awake(){
		instance = this;
       	mouseCursor = GameObject.Find("MouseCursor").GetComponent<MouseCursorSprite>();

	}
	
	
	/// <summary>
	/// Must run once the player base exists, because it reads the current vehicle's base tilemap.
	/// </summary>
	internal void initSquadControl(){
		tilemapData = MapPlayerVehicle.currentVehicle.playerBase.getMainTilemap();
	}


	internal static void selectEverybodyAfterCutscene()
	{
 	 	instance.bselectEverybodyAfterCutscene = true;
 	}

	/// <summary>
	/// Defers to PlayerBase when one exists. Otherwise it counts the four slots that are empty or
	/// hold a dead soldier and returns true only when all four count, so an all-empty squad also
	/// reads as down.
	/// </summary>
	internal static bool commandosAreDown(){
		if(PlayerBase.instance != null){
 	 		return PlayerBase.commandosAreDown();
 		}

 		//assuming a max of 4 commandos
 		int numD = 0;
 	 	for(int i = 0 ; i < 4 ; i++){
 	 		if(CommandoControl.getComando(i) == null || !CommandoControl.getComando(i).isAlive){
 	 		 	numD++;
 	 		}
 	 	}

 	 	return numD>=4;
 	}

	internal static bool onManageMode()
	{
 	 	return instance.manageMode;
 	}

	internal static void disablePlayerControlWithCharHudOn()
	{
		instance.disablePlayerControlWithCharHudOnInternal();
 	}


	/// <summary>
	/// Clears input control only; the HUD state is left as it is.
	/// </summary>
	void disablePlayerControlWithCharHudOnInternal(){
		
		playerControl = false;
	}

	// Use this for initialization
	void Start () {
		// Click priority: squad members first, then stage elements, turrets, neutrals, enemies and
		// finally terrain. A soldier standing over the ground is therefore picked before the
		// ground under them.
		clickPriorityList.Add(LayerData.layerSquadPlayer);
		clickPriorityList.Add(LayerData.layerStageElement);
		clickPriorityList.Add(LayerData.layerTurret);
		clickPriorityList.Add(LayerData.layerSquadNeutral);
		clickPriorityList.Add(LayerData.layerSquadEnemy);
		clickPriorityList.Add(LayerData.layerTerrain);
		
	}

	/// <summary>
	/// Appends one key to inputCode and checks it against two sequences. Typing Z, L, Q, D gives
	/// "zlqd" and sets every listed soldier's energy to 999999. Typing Z, L, Q, Q, D gives the
	/// second sequence, which restores living soldiers to maxEnergy and resurrects dead ones. There
	/// is no length limit, so any key other than Z just lengthens the string until the next Z.
	/// </summary>
	void getKeyCode(string key){
		if(key == "z"){
			inputCode = "z";
		}else{
			inputCode += key;
		}



		//easter eggs
		if(inputCode == "zlqd"){
			Debug.Log("Invencibility! (kinda)");
			for(int i = 0 ; i < comandos.Length ; i ++){
				if(comandos[i] != null){
					comandos[i].currentEnergy = 999999;
				}
			}
		}else if(inputCode == "zlqqd"){
			Debug.Log("Restore squad!");
			for(int i = 0 ; i < comandos.Length ; i ++){
				if(comandos[i] != null){
					if(comandos[i].isAlive){
						comandos[i].currentEnergy = comandos[i].maxEnergy;
					}else{
						comandos[i].getRessurrected();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Opens management mode with the inventory window on top.
	/// </summary>
	public void  initInventory(){
		initManagementMode();
		ManagementHud.instance.showInventory();
	}

	/// <summary>
	/// Freezes the game by setting the time scale to 0 and hides the cursor when a gamepad is in
	/// use.
	/// </summary>
	public void initManagementMode(){
		initJustManagementMode();
		if(ZLInput.isGamePad()){ mouseCursor.showMouseCursor( false ); }

 	 	if(MapPlayerVehicle.onWorldMode()){
		}
 	}

 	/// <summary>
 	/// Sets the flag that makes Update return before any gameplay input is read.
 	/// </summary>
 	public void initJustManagementMode(){
 		Time.timeScale = 0;
		manageMode = true;
 	}

 	/// <summary>
 	/// Always restores the time scale to 1, not to whatever it was before management mode.
 	/// </summary>
 	public void endJustManageMode(){
 		Time.timeScale = 1;
		manageMode = false;
 	}

	/// <summary>
	/// Restores the cursor, hides the management windows and resumes time; on the world map it also
	/// hides the character HUD.
	/// </summary>
	public void endManageMode(){
		if(MapPlayerVehicle.onWorldMode()){
			GameHud.showCharHudAtOnce(false);
		}
		mouseCursor.showMouseCursor( true );

		ManagementHud.instance.hideManagementWindows();
		endJustManageMode();
	}


	//Update is called once per frame
	void Update () {
 	 	// Nothing runs until the game data has finished loading.
 	 	if(!GameData.gameFullyLoaded){ return; }

		// Only one of Z, L, Q and D is read per frame because of the else-if chain, and the keys
		// are read even while paused.
		if (Input.GetKeyDown(KeyCode.Z))
		{	
			getKeyCode("z");
		}
		else if (Input.GetKeyDown(KeyCode.L))
		{	
			getKeyCode("l");
		}
		else if (Input.GetKeyDown(KeyCode.Q))
		{	
			getKeyCode("q");
		}
		else if (Input.GetKeyDown(KeyCode.D))
		{	
			getKeyCode("d");
		}


 	 	// Play time keeps counting while paused or in a cutscene, because this runs before those
 	 	// early returns.
 	 	GameData.addToPlayTime();

		// The pause toggle is read before the paused check so that the same key can also unpause.
		if(ZLInput.pressedPause()){
			instance.togglePauseMenu();
		}

		if(Input.GetKeyDown(KeyCode.P)){
			fixedOnTileGridWalkPreview = !fixedOnTileGridWalkPreview;
		}

		

 	 	
		// Early-return order: pause first, then the cutscene (which still advances its queue),
		// then management mode.
		if(gameIsPaused()){
			return;
		}
		
		if(cutsceneMode){
			updateCutsceneMode();
			
			return;
		}

		if(manageMode){
			return;
		}

 	 	// The inventory key opens management mode and ends the frame's handling.
 	 	if(ZLInput.pressedInventory() && ! manageMode ){ initInventory(); return; }

		updateTimeScaleOps();
		
		
		// Uses unscaled time so that double clicks still register during slow motion and specials.
		lastClickTime += Time.unscaledDeltaTime;


		updateLine();


		if(playerControl){
			// The lock timer uses scaled time, so it runs slower while a special slows the game
			// down.
			if(onSpecialLock){
				onSpecialLockTimer -= Time.deltaTime;
				if(onSpecialLockTimer < 0 ){ 
					
					
					onSpecialLock = false;
				}
			}
			int numV = 0;
			numCommandos = 0;
			for(int i = 0 ; i < comandos.Length ; i ++){
				if(comandos[i] != null){
					numCommandos++;
					if(comandos[i].isAlive){ 
						numV ++;
					}
				}
			}
			
			


			// While locked, only the special-mode updates run, and only while the timer is above
			// 1. That is the span between setOnSpecialMode and exitSpecialMode; the remaining 0.5
			// seconds after exit just block input.
			if(onSpecialLock){
				if(onSpecialLockTimer > 1.00f){
					updateSpecialMode();
				}
				return;
			}

			if(usingMouseControls){

				if(ZLInput.isGamePad()){
					//double taps
					assDirtyLastTimeSelected = ZLInput.instance.selectButtonTimer[0];
					if(ZLInput.pressedSelect1()){
						selectedSoldierOnHud(0);
          			}

          			assDirtyLastTimeSelected = ZLInput.instance.selectButtonTimer[1];
					if(ZLInput.pressedSelect2()){
						selectedSoldierOnHud(1);
          			}

          			assDirtyLastTimeSelected = ZLInput.instance.selectButtonTimer[2];
					if(ZLInput.pressedSelect3()){
						selectedSoldierOnHud(2);
          			}

          			assDirtyLastTimeSelected = ZLInput.instance.selectButtonTimer[3];
					if(ZLInput.pressedSelect4()){
						selectedSoldierOnHud(3);
          			}
				}
			
				// Keyboard shortcuts and the mouse/gamepad handlers run every frame; with mouse
				// controls off, only the keyboard path runs.
				updateKeyboardIngameControl();
				updateNewGameControl();
			}else{
				updateKeyboardIngameControl();
				
			}
		}
		
		
	}


	
	
	
	/// <summary>
	/// Eases a reduced time scale back to 1, but only in PLAYSTATE_ON. For example, starting from
	/// 0.4 at 60 frames per second it gains about 0.0083 per frame and reaches 1 after about 1.2
	/// real seconds.
	/// </summary>
	void updateTimeScaleOps(){
		if(playState != PLAYSTATE_ON){ return; }
		if(Time.timeScale < 1){
			float tss = Time.timeScale;
			tss += Time.unscaledDeltaTime * timeRecoverRatio;
			if(tss > 1.0f){ tss = 1.0f; }
			Time.timeScale = tss;
		}
	}
	
	
	/// <summary>
	/// Drops the time scale to 0.4 only during normal play; updateTimeScaleOps then brings it back.
	/// The argument does not affect the result.
	/// </summary>
	internal static void requestVehicleBlowSlowDown(int v)
	{
		if(instance.playState != instance.PLAYSTATE_ON){ return; }

		Time.timeScale = 0.4f;
 	}


	/// <summary>
	/// True only when the game is not paused, not in a cutscene, player control is on and no
	/// special lock is active; HUD selection and item buttons check it first.
	/// </summary>
	public bool PlayerInputConditions(){
		if(gameIsPaused()){ return false; }
		if(cutsceneMode){return false;}
		if(!playerControl){ return false;}
		if(onSpecialLock){ return false;}

 	 	return true;
 	}
	
	public static void refreshCommandosFromPlayerData()
	{
 	 	instance.createCommandosFromPlayerData();
 	}

	internal static void haltCommandos()
	{
 	 	instance.haltAllCommandos();
 	}

	/// <summary>
	/// Unlike PlayerInputConditions, this also rejects management mode but ignores the
	/// playerControl flag.
	/// </summary>
	internal bool commandosAreFree(){
		if(manageMode){return false;}
		if(gamePaused){return false;}
		if(onSpecialLock){return false;}
		if(cutsceneMode){return false;}
		return true;
	}


	/// <summary>
	/// Stops every listed soldier except those mounted on a turret.
	/// </summary>
	void haltAllCommandos()
	{
		for(int i = 0; i < comandos.Length ; i++){
 	 		if(comandos[i] != null && ! comandos[i].isOnTurret() ){
 	 			comandos[i].setSoldierToStop();
 	 		}
 	 	}
 	}


	/// <summary>
	/// Paths slot i to the destination; the path from getPath is passed to goToPath unchanged,
	/// including when it is null. An empty slot does nothing.
	/// </summary>
	internal void sendCommandoToPos(int i, Vector3 destiny){
 	 	if(comandos[i] != null){
 	 		
 	 		
 	 		List<Tiledata> path;
 	 		path = TilemapUtilities.getPath(comandos[i].gameObject,destiny);
 	 		
 	 		comandos[i].goToPath(path);
 	 		
 	 	}else{
 	 		
 	 	}
 	}

 	internal virtual void sendCommandoToPos(DutyCommando commando,Vector3 destiny){
 		List<Tiledata> path;
 	 	path = TilemapUtilities.getPath(commando.gameObject,destiny);
 	 	commando.goToPath(path);
 	}

	
	/// <summary>
	/// Spawns a new soldier and puts them in the first free squad slot. If there is none, their
	/// weapon goes to the tray and they are sent to the helicopter rescue. The returned object is
	/// the spawned soldier either way.
	/// </summary>
	internal GameObject addCommandoToGame(GameObject commando,GameObject weapon,Vector3 spawnPoint){

		GameObject gso = createCommando(commando,weapon,spawnPoint,Vector3.down);

		
		List<GameObject> curSquad = GameData.getCurrentSquad();

		// 666 marks that no slot was found.
		int index = 666;

		// A squad list shorter than four gives the next position at its end as a candidate.
		// Example: with a squad list of [A, null, C], the index starts at 3 and the loop lowers it
		// to the hole at 1.
		if( curSquad.Count < 4){
			index = curSquad.Count;
		}

		// Takes the lowest null entry, so a hole is filled before the list grows. With four or
		// more entries and no hole, the index stays 666.
		for(int i = 0 ; i < curSquad.Count ; i ++){
			if( curSquad[i] == null && i < index){ 
				index = i; 
			}
		}

		
		
		// Only slots 0 to 3 count as the squad; a hole found at index 4 or above still means the
		// soldier is not added.
		bool addedToSquad = index < 4;

		if(index == 666){ index = curSquad.Count;}


		if(addedToSquad){
			GameData.getCurrentWeaponList()[index] = weapon;
			
			comandos[index] = gso.GetComponent<DutyCommando>();

			// Reuses the hole when the index is inside the list, otherwise appends; in that case
			// the index equals Count, so the list order matches the slot index.
			if(index < curSquad.Count){ curSquad[index] = commando; }else{ GameData.getCurrentSquad().Add(commando); }
		
		 	CombatHud.instance.registerNewSoldier(index);
		}else{
			GameData.addToPlayerWeaponTray(weapon);
			SS_HelyRescue.activate(gso);
			GameData.getCharacterList().Add(commando);
		}

		
		
		return gso;
	}

	/// <summary>
	/// Instantiates a soldier and a weapon, gives the weapon to the soldier, then casts down from
	/// 10 units above the spawn point onto terrain. It snaps the soldier to the nearest free tile
	/// and registers them with that tilemap. If the ground has no TilemapdataPointer or there is no
	/// terrain within 80 units, the soldier stays unplaced at the spawn point.
	/// </summary>
	internal GameObject createCommando(GameObject commandoRef, GameObject weaponRef,Vector3 spawnPoint, Vector3 downDir ){
			GameObject newCommando = Instantiate(commandoRef, spawnPoint , Quaternion.identity );
			
			GameObject wpn = Instantiate(weaponRef);
			newCommando.GetComponent<DutyCommando>().baseShooter.getNewWeapon(wpn);

			Vector3 testPos = (newCommando.transform.position + Vector3.up * 10);
			RaycastHit hit;
			if (Physics.Raycast(testPos, downDir, out hit, 80, 1<<LayerData.layerTerrain))
			{	

	 	 		if(hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>() == null){ return newCommando; }
	 	 		TilemapData tilemap = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>().tilemapRef;
				// The tile's vector3 is in tilemap-local space (the ToTilemap variant converts it
				// with TransformPoint), and it is written to localPosition after
				// plantSoldierOnBoid.
				testPos = tilemap.getNearestAvailableTile(hit.point).vector3;

				tilemap.plantSoldierOnBoid( newCommando.GetComponent<DutyCommando>() );

				
				newCommando.transform.localPosition = testPos;
			}
			else
			{
			 	Debug.Log("CommandoControl tried to place Commando on a tilemap, but did not found any");
			}
			return newCommando;
	}

	internal void createCommandoFromPlayerData(int i , Vector3 spawnPoint){
 	 	createCommandoFromPlayerData(i,spawnPoint,Vector3.down);
	}
	/// <summary>
	/// Rebuilds slot i from the roster on a known tilemap; spawnPoint is taken as tilemap-local and
	/// snapped to the nearest free tile. Any existing soldier in the slot is destroyed first, even
	/// when the roster has nothing at i.
	/// </summary>
	internal void createCommandoFromPlayerDataToTilemap(int i , Vector3 spawnPoint, TilemapData tilemap){
 	 	if(comandos[i] != null){
 	 		Destroy(comandos[i].gameObject);
 	 	}

 	 	Tiledata tdt = tilemap.getNearestAvailableTileFromLocalPos(spawnPoint);

 	 	if(GameData.instance.getCurrentRooster(i) != null){
	 	 	GameObject gso = Instantiate( GameData.instance.getCurrentRooster(i), tilemap.transform.TransformPoint(tdt.vector3 ) , Quaternion.identity );
	 	 	
	 	 	comandos[i] = gso.GetComponent<DutyCommando>();
	 	 		
	 	 	GameObject wpn = Instantiate(GameData.getCurrentWeapon(i));
			comandos[i].baseShooter.getNewWeapon(wpn);


			// Optional equipment is parented to the soldier without keeping world position and
			// activated for them.
			if(GameData.getCurrentEquipment(i) != null){
				GameObject gs = Instantiate(GameData.getCurrentEquipment(i) );
				gs.transform.SetParent(gso.transform,false);
				gs.GetComponent<ItemBase>().activateItem(comandos[i]);
			}


	 	 	tilemap.plantSoldierOnBoid( comandos[i]);
	 	 		
	 	 	Debug.Log("sem uso?");
	 	 	
	 	 	CombatHud.instance.updateCharAt(i);
 	 	}
	}
 	
 	/// <summary>
 	/// Static entry point that builds slot index from player data, casting straight down to place
 	/// them.
 	/// </summary>
 	public static void createCommando(int index , Vector3 spawnPoint){
		instance.createCommandoFromPlayerData( index, spawnPoint,Vector3.down);
	}
	
	/// <summary>
	/// Same as the tilemap variant, except that the tilemap is found by casting along downDir from
	/// 10 units above the spawn point. If the hit ground has no tilemap pointer, it returns before
	/// updating the HUD slot.
	/// </summary>
	internal void createCommandoFromPlayerData(int i , Vector3 spawnPoint, Vector3 downDir){
 	 	if(comandos[i] != null){
 	 		Destroy(comandos[i].gameObject);
 	 	}

 	 	if(GameData.instance.getCurrentRooster(i) != null){
	 	 	GameObject gso = Instantiate( GameData.instance.getCurrentRooster(i), spawnPoint , Quaternion.identity );
	 	 	
	 	 	comandos[i] = gso.GetComponent<DutyCommando>();
	 	 		
	 	 	GameObject wpn = Instantiate(GameData.getCurrentWeapon(i));
			comandos[i].baseShooter.getNewWeapon(wpn);


			if(GameData.getCurrentEquipment(i) != null){
				GameObject gs = Instantiate(GameData.getCurrentEquipment(i) );
				gs.transform.SetParent(gso.transform,false);
				gs.GetComponent<ItemBase>().activateItem(comandos[i]);
			}
	 	 	
	 	 	Vector3 testPos = (comandos[i].transform.position + Vector3.up * 10);
	 	 	RaycastHit hit;
	 	 	if (Physics.Raycast(testPos, downDir, out hit, 80, 1<<LayerData.layerTerrain))
			{	
	 	 		if(hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>() == null){ return; }
	 	 		TilemapData tilemap = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>().tilemapRef;
					testPos = tilemap.getNearestAvailableTile(hit.point).vector3;
			 		
			 		tilemap.plantSoldierOnBoid( comandos[i]);
			 		
			 		comandos[i].transform.localPosition = testPos;
	 	 	}
			else
			{
			 	Debug.Log("CommandoControl tried to place Commando on a tilemap, but did not found any");
			}
			
			CombatHud.instance.updateCharAt(i);
 	 	}
	}

	
	/// <summary>
	/// Rebuilds every occupied slot from the current roster, weapon and equipment at the soldier's
	/// current spot, then re-plants all of them on tiles and refreshes the whole HUD. Empty slots
	/// stay empty.
	/// </summary>
	internal void createCommandosFromPlayerData(){
 	 	for(int i = 0 ; i < comandos.Length; i ++){
 	 		if(comandos[i] != null){
 	 		 	Vector3 currentPosition = comandos[i].transform.position;
 	 		 	Destroy(comandos[i].gameObject);
 	 		 	GameObject gso = Instantiate( GameData.instance.getCurrentRooster(i) , currentPosition , Quaternion.identity );
 	 		 	
 	 		 	comandos[i] = gso.GetComponent<DutyCommando>();
 	 		 		
 	 		 	GameObject wpn = Instantiate(GameData.getCurrentWeapon(i));
				comandos[i].baseShooter.getNewWeapon(wpn);
												
				if(GameData.getCurrentEquipment(i) != null){
					GameObject gs = Instantiate(GameData.getCurrentEquipment(i) );
					gs.transform.SetParent(gso.transform,false);
					gs.GetComponent<ItemBase>().activateItem(comandos[i]);
				}
 	 		}
 	 	}
 	 	plantSoldiers();
 	 	
 	 	CombatHud.instance.updateChars();
 	 	
 	}
 	
 	
 	public static void plantSoldiersOnPlayerBase(){ instance.plantSoldiers(); }
 	
 	/// <summary>
 	/// Snaps each listed soldier to the nearest free tile under them, casting from 5 units above.
 	/// When a save was loaded, the saved position of the same slot overrides the tile position.
 	/// </summary>
 	internal void plantSoldiers(){
		for(int i = 0 ; i < comandos.Length; i ++){
			if(comandos[i] == null){ continue;}
 	 		Vector3 testPos = (comandos[i].transform.position + Vector3.up*5);
 	 		RaycastHit hit;
 	 		if (Physics.Raycast(testPos, Vector3.down, out hit, 80, 1<<LayerData.layerTerrain))
			{	
				
	 	 		if(hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>() == null){ return; }
	 	 		TilemapData tilemap = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>().tilemapRef;
	 	 		
	 	 		
	 	 		testPos = tilemap.getNearestAvailableTile(hit.point).vector3;
		 		
		 		tilemap.plantSoldierOnBoid( comandos[i] );
		 		
		 		comandos[i].transform.localPosition = testPos;
		 		
		 		if(GameData.usingLoadedData){
		 			comandos[i].transform.localPosition = GameData.savedSoldierPos[i] ;
		 		}
		 		
 	 		}
			else
			{
			 	Debug.Log("Maingame tried to place Commando on a tilemap, but did not found any");
			}
		}
	}

 	/// <summary>
 	/// Answers from the combat HUD's count, not from the comandos array.
 	/// </summary>
 	public static int getNumActiveCommandos(){return CombatHud.getNumActiveCommandos();}
 	
 	/// <summary>
 	/// No bounds check; i must be 0 to 3.
 	/// </summary>
 	public static DutyCommando getComando(int i){
 	 	return instance.comandos[i];
 	}

 	public static void sendSquadToGOPositions(List<GameObject> points){
 	 	
 	 	sendSquadToGOPositions(points,MapPlayerVehicle.currentVehicle.playerBase.getMainTilemap() );
 	 	
 	}

 	internal void plantOnBase(DutyCommando dutyCommando){ plantOnBase(dutyCommando,true); }
 	/// <summary>
 	/// Registers the soldier on the base tilemap. With addToList, it also puts them in the first
 	/// empty slot. With all four slots full, the soldier is planted but not listed and the HUD is
 	/// not refreshed.
 	/// </summary>
 	internal void plantOnBase(DutyCommando dutyCommando,bool addToList){
 	 	MapPlayerVehicle.currentVehicle.playerBase.getMainTilemap().plantSoldierOnBoid(dutyCommando);
 	 	if(!addToList){ return;}
 	 	for( int i = 0 ; i < comandos.Length ; i ++){
 	 		if(comandos[i] == null){
 	 			comandos[i] = dutyCommando;
 	 			
 	 			CombatHud.instance.updateChars();
 	 			return;
 	 		}
 	 	}
 	 	
 	}
 	
 	/// <summary>
 	/// Pooled health ratio over listed soldiers: total current energy divided by total max energy.
 	/// For example, 10/20 and 100/100 give 110/120, about 0.917, not the 0.75 average of the two
 	/// ratios.
 	/// </summary>
 	internal static float getSquadScore(){
 		float ratio = 0;
 	 	float divisor = 0;
 	 	for(int i = 0 ; i < instance.comandos.Length ; i++){
 	 		if(instance.comandos[i] != null){
 	 		 	ratio += instance.comandos[i].currentEnergy;
 	 		 	divisor += instance.comandos[i].maxEnergy;
 	 		}
 	 	}
 	 	
 	 	return (ratio/divisor);
 	}
 	 	
 	/// <summary>
 	/// Positions are local to each soldier's parent, in slot order with empty slots left out.
 	/// </summary>
 	internal static List<Vector3> getComandoPositionsList(){
 	 	List<Vector3> lv3 = new List<Vector3>();
 	 	for( int i = 0 ; i < instance.comandos.Length ; i ++){
 	 		if(instance.comandos[i] != null){
				lv3.Add(instance.comandos[i].transform.localPosition);
 	 		}
 	 	}
 	 	
 	 	return lv3;
 	}
 	
 	
 	/// <summary>
 	/// Replaces a placeholder object with a new soldier at the same world position and lists them
 	/// in the first free slot. The placeholder is deactivated first so it is hidden right away,
 	/// since Destroy only takes effect at the end of the frame.
 	/// </summary>
 	public static void addNewCommando(GameObject originalPos, GameObject newComandoPrefab){
 	 	Vector3 currentPosition = originalPos.transform.position;
 	 	originalPos.SetActive(false);
 	 	Destroy(originalPos);
 	 	GameObject gso = Instantiate( newComandoPrefab , currentPosition , Quaternion.identity );
 	 	instance.plantOnBase(gso.GetComponent<DutyCommando>());

 	}

	/// <summary>
	/// During a heal special, a click on a HUD portrait (the object named "Bg" with a SoldierRef)
	/// sends the healer to that soldier and ends the special; it returns false when nothing was
	/// hit.
	/// </summary>
	internal bool clickedOnSoldierToRescue(DutyCommando soldierToDischarge){
		Ray ray = ZLInput.getCameraRay(GeneralHud.getHudCamera());
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerHud))
		{
 	 		if(hit.transform.name == "Bg"){
 	 			soldierToDischarge.goToSkillFieldDoctor(hit.transform.gameObject.GetComponent<SoldierRef>().soldier);
 	 			instance.disableSpecialPreMode();
 	 			return true;
 	 		}
 	 	}

		return false;
 	}

	/// <summary>
	/// Locks input for the special; the huge timer keeps the lock until exitSpecialMode shortens
	/// it.
	/// </summary>
	internal static void setOnSpecialMode(){
		instance.onSpecialLock = true;
 	 	instance.onSpecialLockTimer = 999999999;
 	}

	/// <summary>
	/// Cycles with the next and previous keys. The direct keyboard shortcuts for slots 0 to 3 apply
	/// only without a gamepad, because gamepad selection is handled in Update through
	/// selectedSoldierOnHud.
	/// </summary>
	void updateKeyboardIngameControl(){
		
		if (ZLInput.pressedNextChar()){
 	 		selectNextChar( true );
 	 	}else if(ZLInput.pressedPrevChar()){
 	 		selectNextChar( false );
 	 	}
		
		if(!ZLInput.isGamePad()){
			if (ZLInput.pressedSelectChar(0))
			{
				if(comandos[0] != null){
					
					if( focusOnShortcutSelectedSoldier ){
						GameCamera.focusOn( comandos[0].gameObject.transform.position );
					}
					selectANewSoldier( comandos[0].gameObject );
				}
			}
			else if (ZLInput.pressedSelectChar(1))
			{
				
				if(comandos[1] != null){
					if( focusOnShortcutSelectedSoldier ){
						GameCamera.focusOn( comandos[1].gameObject.transform.position );
					}
					selectANewSoldier( comandos[1].gameObject );
				}
			}
			else if (ZLInput.pressedSelectChar(2))
			{
				if(comandos[2] != null){
					if( focusOnShortcutSelectedSoldier ){
						GameCamera.focusOn( comandos[2].gameObject.transform.position );
					}
					selectANewSoldier( comandos[2].gameObject );
				}
			}
			else if (ZLInput.pressedSelectChar(3))
			{
				if(comandos[3] != null){
					if( focusOnShortcutSelectedSoldier ){
						GameCamera.focusOn( comandos[3].gameObject.transform.position );
					}
					selectANewSoldier( comandos[3].gameObject );
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Last slot chosen by cycling or by selectANewSoldier(DutyCommando); selectNextChar starts
	/// stepping from here.
	/// </summary>
	int lastSelectedSoldierIndex = 0;
	/// <summary>
	/// Steps through slots 0 to 3 with wrap-around and selects the first living soldier. Five
	/// attempts cover every slot, including the start. Example: from slot 3 going forward with slot
	/// 0 empty and slot 1 alive, it tries 0, then 1, and selects 1. If nobody is alive, the index
	/// just moves five steps.
	/// </summary>
	void selectNextChar(bool forward){
 	 	int att = 5;
 	 	while(att > 0){
 	 		if(forward){
 	 			lastSelectedSoldierIndex++;
 	 		}else{
 	 			lastSelectedSoldierIndex--;
 	 		}
 	 
 	 		if(lastSelectedSoldierIndex < 0 ){ lastSelectedSoldierIndex = 3; }
			else if(lastSelectedSoldierIndex > 3){ lastSelectedSoldierIndex = 0; }
			
			att--;
 	 
 	 		if(comandos[lastSelectedSoldierIndex] != null){
 	 			if( comandos[lastSelectedSoldierIndex].isAlive ){
 	 				selectANewSoldier( comandos[lastSelectedSoldierIndex] );
 	 				return;
 	 			}
 	 		}
 	 	}
 	}
 	
	/// <summary>
	/// Shows the cursor with the given arrow at pos and outlines the nearest free tile. It casts 30
	/// units down from 15 units above pos to find the tilemap.
	/// </summary>
	void showSelectedInfo(Vector3 pos, string text){
		
		mouseCursor.gameObject.SetActive(true);
		
		mouseCursor.changeArrow(text);
		mouseCursor.hoverOn(pos);
		
		pos += Vector3.up*15;
		RaycastHit hit;
		if (Physics.Raycast(pos, Vector3.down, out hit, 30, 1<<LayerData.layerTerrain))
		{
 	 		TilemapdataPointer ttdP = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>();
 	 		if(ttdP != null && ttdP.tilemapRef != null){
				Tiledata tdt = ttdP.tilemapRef.getNearestAvailableTile(pos);
				if(tdt != null){
					ttdP.tilemapRef.drawTile(tdt);
				}
			}
		}
	}

	/// <summary>
	/// Per-frame selection upkeep followed by the mouse state machine. While the pointer is over a
	/// UI element, nothing else here runs that frame.
	/// </summary>
	void updateNewGameControl(){
		if(clickedOnHud()){ turnOffSwipeLine(); resetMouseState(); return; }

		if (EventSystem.current.IsPointerOverGameObject()){ mouseCursor.isOverHudArea(); return; }
		
		if(currentSoldier != null){
 	 		DutyCommando d = currentSoldier.GetComponent<DutyCommando>();
 	 		if(!onMultiSelection){
 	 			
 	 			
 	 			// A selected soldier who has died is unselected on the HUD. A press that started
 	 			// on that soldier is dropped so it cannot turn into an order.
 	 			if(!d.isAlive){
					Debug.Log("Soldier was attempted to be unselected by being killed");
					for(int i = 0 ; i < comandos.Length  ; i ++){
						if(comandos[i] == d){
							if(comandos[i].isSelected){
								comandos[i].setUnselected();
							}
 	 						CombatHud.instance.selectAt( comandos[i].soldierIndex, false);
 	 					}
 	 				}
 	 				
 	 				if(selectedLast == currentSoldier){
						turnOffSwipeLine();
						resetMouseState();
					}
 	 			}
				
				if(ZLInput.pressedDischarge( )){
					Debug.Log("pressed special");
					if(currentSoldier != null){
						d.askToDischarge();
					}
				}
			}else{
				// In a group, dead members are removed from selectedSoldiers. When none are left,
				// the whole selection is cleared.
				int count = 0;
 	 			for( int i = 0 ; i < selectedSoldiers.Length ; i ++){
 	 				if(selectedSoldiers[i] != null && ! selectedSoldiers[i].isAlive){
 	 				 	selectedSoldiers[i].setUnselected();
 	 						CombatHud.instance.selectAt( selectedSoldiers[i].soldierIndex, false);
 	 						
 	 					selectedSoldiers[i] = null;
 	 				}else if(selectedSoldiers[i] != null){ count++;}
 	 			}
 	 			
 	 			if(count <= 0){
					resetSelection();
				}
			}
			
			// Cancel stops every living, controllable member of the group, or else just the
			// focused soldier.
			if(ZLInput.pressedCancel()){
				
				if(onMultiSelection){
					for(int i = 0 ; i < selectedSoldiers.Length  ; i ++){
						if(selectedSoldiers[i] != null && selectedSoldiers[i].isAlive && selectedSoldiers[i].underControl){
							selectedSoldiers[i].setSoldierToStop();
						}
 	 				}
				}else{
 	 				if(currentSoldier != null){ d.setSoldierToStop(); }
 	 			}
			}
		}
		
		updateGamePadCommandos();
		
		// The states are checked one after another in the same frame, so a press seen by
		// updateMouseOff moves to MOUSE_DOWN and updateMouseDown also runs in that frame.
		if(mouseState == MOUSE_OFF){
 	 		updateMouseOff();
 	 		if(usingMouse){
				updateMouseOver();
			}
		}
		
		if(mouseState == MOUSE_DOWN){
			updateMouseDown();
		}
		
		if(mouseState == MOUSE_SWIPE){
			updateMouseSwipe();
		}

		if(mouseState == MULTI_DOWN){
 	 		updateMultiSelection();
 	 	}

 	 	if(mouseState == MULTI_UP){
 	 	}
	}

	/// <summary>
	/// Gamepad shortcuts for the two item slots, reality check, select-all and vehicle deploy;
	/// these also run with a mouse, since they only read the input bindings.
	/// </summary>
	void updateGamePadCommandos(){

		if(ZLInput.pressedUseItem1()){ clickedOnItemButtom(GameHud.getSpecialItemSlot(0));}
		if(ZLInput.pressedUseItem2()){ clickedOnItemButtom(GameHud.getSpecialItemSlot(1));}

 	 	if(ZLInput.pressedRealityCheckButtom()){ changeRealityCheckMode(); }
		if(ZLInput.pressedSelectAll()){ selectAll();}
 	 	
 	 	if(ZLInput.pressedEnterExitVehicle()){
 	 	 	Hud_WorldTravel.instance.askToDeploy();
 	 	}
	}

	/// <summary>
	/// Draws the selection box at 25% opacity while the box drag is active.
	/// </summary>
	void OnGUI(){
		if(mouseState == MULTI_DOWN){
			GUI.color = new Color(1,1,1,.25f); 
			GUI.DrawTexture(multiSelectionRect,selectionTexture);
		}
	}

	/// <summary>
	/// The box starts with zero size at the press point; the y value is flipped because GUI
	/// rectangles measure y from the top of the screen.
	/// </summary>
	void initMultiSelectionProcedures(){
		mouseState = MULTI_DOWN;
		
		multiSelectionRect = new Rect(startClick.x, invMouseY(startClick.y),0, 0);
	}

	
	/// <summary>
	/// Average position of the selected soldiers. With one or none selected, it returns the focused
	/// soldier's position, or the player base's position when nobody is focused.
	/// </summary>
	public static Vector3 getMidSelectedPoint(){
		int divs = 0;
		
		Vector3 mid = new Vector3();
		for(int i = 0 ; i < instance.comandos.Length  ; i ++){
			if(instance.comandos[i] != null && instance.comandos[i].isSelected){
				divs++;
				mid += instance.comandos[i].transform.position;
			}
		}

		if(divs <= 1){
			if(instance.currentSoldier != null){
 	 		 	return instance.currentSoldier.transform.position;
 	 		 }else{
 	 		 	return PlayerBase.instance.transform.position;
 	 		 }
		}

		return mid / divs;
	}

 	internal static void exitSpecialMode(){
 		instance.onSpecialLockTimer = .5f;
		instance.playState = instance.PLAYSTATE_ON;
 	}

	/// <summary>
	/// Average position of all listed soldiers, dead ones included; with one or none listed, it
	/// falls back to the focused soldier, then slot 0.
	/// </summary>
	public static Vector3 getMidSquadPoint(){
		int divs = 0;
		
		Vector3 mid = new Vector3();
		for(int i = 0 ; i < instance.comandos.Length  ; i ++){
			if(instance.comandos[i] != null){
				divs++;
				mid += instance.comandos[i].transform.position;
			}
		}
		
		if(divs <= 1){
			if(instance.currentSoldier != null){
 	 		 	return instance.currentSoldier.transform.position;
 	 		 }else{
 	 		 	return instance.comandos[0].transform.position;
 	 		 }
		}

		return mid / divs;
	}

	
	/// <summary>
	/// Sends rollOver to each living, controllable soldier whose feet, mid-body (1.25 up) or head
	/// (2.5 up) screen point lies in the box. A copy of the rectangle is made non-negative first,
	/// because Rect.Contains needs a positive width and height.
	/// </summary>
	void highlightOverSoldiers(){
		
		Rect translatedRect = multiSelectionRect;
		if (translatedRect.width < 0){
			translatedRect.x += translatedRect.width;
			translatedRect.width *= -1;
		}
		if (translatedRect.height < 0){
			translatedRect.y += translatedRect.height;
			translatedRect.height *= -1;
		}
		
		for(int i = 0 ; i < instance.comandos.Length  ; i ++){
			if(instance.comandos[i] != null){
				if(!instance.comandos[i].underControl){continue;}
				if(!instance.comandos[i].isAlive){continue;}
				Vector3 spos = Camera.main.WorldToScreenPoint(comandos[i].gameObject.transform.position );
				spos.y = invMouseY(spos.y);
				
				Vector3 spos2 = Camera.main.WorldToScreenPoint(comandos[i].gameObject.transform.position + Vector3.up*2.5f );
				spos2.y = invMouseY(spos2.y);
				
				
				Vector3 spos3 = Camera.main.WorldToScreenPoint(comandos[i].gameObject.transform.position + Vector3.up*1.25f );
				spos3.y = invMouseY(spos3.y);
				
				if(translatedRect.Contains(spos) || translatedRect.Contains(spos2) || translatedRect.Contains(spos3)){
					comandos[i].gameObject.SendMessage("rollOver");
				}
			}
		}
	}

	/// <summary>
	/// Grows the box with the cursor each frame. Width is mouse x minus start x; height is start y
	/// minus mouse y because GUI y is inverted. Example on a 1080-pixel screen: pressing at (100,
	/// 500) and moving to (300, 400) gives a box at GUI y 580 with height 100, covering screen y
	/// 400 to 500.
	/// </summary>
	void updateMultiSelection(){
		multiSelectionRect.width = Input.mousePosition.x - startClick.x;
		multiSelectionRect.height = startClick.y - Input.mousePosition.y;
		
		highlightOverSoldiers();
		
		if(ZLInput.clickRelease()){
			
			//rewrite the translated rect:	
			if (multiSelectionRect.width < 0){
				multiSelectionRect.x += multiSelectionRect.width;
				multiSelectionRect.width *= -1;
			}
			if (multiSelectionRect.height < 0){
				multiSelectionRect.y += multiSelectionRect.height;
				multiSelectionRect.height *= -1;
			}
			
			int countTransferAttempts = 0;
			selectionBuffer = new List<int>();
			for(int i = 0 ; i < instance.comandos.Length  ; i ++){
				if(instance.comandos[i] != null){
					if(!instance.comandos[i].underControl){continue;}
					if(!instance.comandos[i].isAlive){continue;}
					Vector3 spos = Camera.main.WorldToScreenPoint(comandos[i].gameObject.transform.position );
					spos.y = invMouseY(spos.y);
					
					Vector3 spos2 = Camera.main.WorldToScreenPoint(comandos[i].gameObject.transform.position + Vector3.up*2.5f );
					spos2.y = invMouseY(spos2.y);
					
					
					Vector3 spos3 = Camera.main.WorldToScreenPoint(comandos[i].gameObject.transform.position + Vector3.up*1.25f );
					spos3.y = invMouseY(spos3.y);
					
					if(multiSelectionRect.Contains(spos) || multiSelectionRect.Contains(spos2) || multiSelectionRect.Contains(spos3)){
						selectionBuffer.Add(i);
					}
				}
			}
			
			// The selection is only replaced when the box caught someone, so an empty box keeps
			// the previous selection.
			if(selectionBuffer.Count > 0){
				resetSelection();
				for(int i = 0 ; i < selectedSoldiers.Length ; i ++){ selectedSoldiers[i] = null; }
				for(int i = 0 ; i < selectionBuffer.Count ; i++){
					// Members are stored from index 0 upward, and the first one caught becomes
					// currentSoldier.
					selectedSoldiers[countTransferAttempts] = comandos[selectionBuffer[i]];
					if(countTransferAttempts == 0 ){ currentSoldier = comandos[selectionBuffer[i]].gameObject; }
					countTransferAttempts++;
					onMultiSelection = true;
					addToMultiSelection( comandos[ selectionBuffer[i] ] );
				}
			}
			
			mouseState = MOUSE_OFF;
		}
	}
	
	/// <summary>
	/// Builds a group selection from squad indexes, without clearing the previous selection's HUD
	/// highlights first.
	/// </summary>
	public void selectMultiSoldiersByIndex(List<int> selectionBuffer){
		int countTransferAttempts = 0;
		for(int i = 0 ; i < selectedSoldiers.Length ; i ++){ selectedSoldiers[i] = null; }
		for(int i = 0 ; i < selectionBuffer.Count ; i++){
			selectedSoldiers[countTransferAttempts] = comandos[selectionBuffer[i]];
			if(countTransferAttempts == 0 ){ currentSoldier = comandos[selectionBuffer[i]].gameObject; }
			countTransferAttempts++;
			onMultiSelection = true;
			addToMultiSelection( comandos[ selectionBuffer[i] ] );
		}
	}
	
	/// <summary>
	/// Sets control without touching the HUD; with forceSelectAll, it also selects every living
	/// soldier.
	/// </summary>
	internal static void setPlayerControl(bool control , bool forceSelectAll) {
		instance.playerControl = control;
		if(forceSelectAll){
			instance.selectAll();
		}
	}

 	/// <summary>
 	/// Enabling control always selects every living soldier, and the character HUD's visibility
 	/// follows the flag.
 	/// </summary>
 	internal static void setPlayerControl(bool control){
 		instance.playerControl = control;
		if(control){
			instance.selectAll();
		}
		
		GameHud.showCharHud(control);
 	}
 	
 	/// <summary>
 	/// Selects every living soldier, each stored at their own squad index. Because resetSelection
 	/// cleared currentSoldier, the focus goes to the lowest living slot. onMultiSelection is set
 	/// even when only one or no soldier is alive.
 	/// </summary>
 	void selectAll(){
 	 	resetSelection();
  		for(int i = 0 ; i < selectedSoldiers.Length ; i ++){ selectedSoldiers[i] = null; }
 	 	int countTransferAttempts = 0;
		for(int i = 0 ; i < comandos.Length ; i ++){
 	 		if(comandos[i] != null && comandos[i].isAlive){
 	 			countTransferAttempts++;
 	 			selectedSoldiers[i] = comandos[i];
 	 			addToMultiSelection(comandos[i]);
 	 			if(currentSoldier == null ){
 	 				currentSoldier = comandos[i].gameObject;
 	 			}
 	 		}
 	 	}
 	 	onMultiSelection = true;
 	}

	
	/// <summary>
	/// Unselects every listed soldier, clears their HUD highlights and drops both the focus and
	/// group mode; selectedSoldiers itself is left as it is.
	/// </summary>
	internal void resetSelection(){
		for(int i = 0 ; i < comandos.Length ; i ++){
			if(comandos[i] != null){
				if(comandos[i].isSelected){
					comandos[i].setUnselected();
				}
 	 			CombatHud.instance.selectAt( comandos[i].soldierIndex, false);
			}
		}
		onMultiSelection = false;
		currentSoldier = null;
	}

	void addToMultiSelection(DutyCommando commando){
 		playSoundYes(commando.gameObject);
 	 	commando.setSelected();
 	 	CombatHud.instance.selectAt( commando.soldierIndex, true);
 	}
 	
	/// <summary>
	/// Converts between screen y (from the bottom) and GUI y (from the top).
	/// </summary>
	float invMouseY(float oldY){
		return Screen.height - oldY;
	}



	/// <summary>
	/// Returns the soldier behind the HUD portrait under the cursor, or null. Portraits are
	/// recognised by the name "Bg" and must carry a SoldierRef.
	/// </summary>
	internal DutyCommando getSoldierClickedOnHud(){
		Ray ray = ZLInput.getCameraRay(GeneralHud.getHudCamera());
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerHud))
		{
 	 		if(hit.transform.name == "Bg"){
 	 			return hit.transform.gameObject.GetComponent<SoldierRef>().soldier;
 	 		}
 	 	}

		return null;
 	}



	/// <summary>
	/// Every living soldier within 8 units of a collected health pickup gets 40% of their health.
	/// </summary>
	internal void healthWasCollectedOn(Vector3 position){
		for(int i =0 ; i < comandos.Length ; i ++){
 	 		if(comandos[i] != null && comandos[i].isAlive && RU.Dis( comandos[i].transform.position , position ) < 8 ){
 	 			comandos[i].receiveHealthPercentage(.4f);
 	 		}
 	 	}
 	}

 	/// <summary>
 	/// HUD or gamepad selection of slot index. If that soldier is down, a living focused soldier is
 	/// sent to help them instead. On a gamepad, a second tap within doubleClickTime (and longer
 	/// than a frame) also centres the camera. With a mouse, selectSoldierByHud centres the camera
 	/// and selects.
 	/// </summary>
 	public void selectedSoldierOnHud(int index){
 	 	if(!PlayerInputConditions()) { return; }
 	 	
 	 	DutyCommando dc = comandos[index];
 	 	
 	 	if(dc != null && !dc.isAlive){
			
 	 		if(currentSoldier != null && currentSoldier.GetComponent<DutyCommando>().isAlive ){
				clickingOnSquadMate(currentSoldier , dc.gameObject );
			}
			return;
 	 		 }else if(dc != null){
 	 			if(ZLInput.isGamePad()){
 	 				    if(assDirtyLastTimeSelected < doubleClickTime && assDirtyLastTimeSelected > Time.deltaTime){ 
 	 						GameCamera.focusOn(dc.transform.position);
 	 					}
 	 					
 	 					selectANewSoldier( dc);
						lastClickTime = 0.00f;
 	 			}else{
 	 				if(selectSoldierByHud( dc ) ){ return; }
 	 			}
 	 		}
 	}


 	/// <summary>
 	/// Remembers the slot so that specialIsPlaced can decrement it later, then asks the slot to use
 	/// its item.
 	/// </summary>
 	public void clickedOnItemButtom(HudItemSlot lastClickedButton){
 	 	if(!PlayerInputConditions()) { return; }
 	 	this.lastClickedButton = lastClickedButton;
 	 	
 	 	lastClickedButton.askToUnleash();
 	 	
 	}

 	private bool clickedOnHud(){
 	 	return false;
 	}
 	
 	/// <summary>
 	/// Decrements the item count of the last slot used.
 	/// </summary>
 	internal static void specialIsPlaced(){
 	 	instance.lastClickedButton.decrease();
 	}

 	#region Mouse Update in Mouse ControlMode
 	
 	

	/// <summary>
	/// Marks both ends of the swipe with blue draw points.
	/// </summary>
	void setLine(Vector3 start, Vector3 end) {
		GLCamera.addWorldDrawPoint(start,Color.blue);
		GLCamera.addWorldDrawPoint(end,Color.blue);
	}
	
	void resetRollOver(){
		for(int i = 0 ; i < comandos.Length ; i++){
 	 		if(comandos[i] != null){
 	 		}
 	 	}
 	}
	
	/// <summary>
	/// Sets the cursor for whatever is under the mouse by raycasting each priority layer in order.
	/// Once a layer has set a cursor name, the later layers are skipped. A layer that sets no name
	/// (for example a dead ally with nothing selected) lets lower layers be tried. Hovered objects
	/// get a rollOver message, and over terrain the cursor shows whether the focused soldier can
	/// walk there.
	/// </summary>
	void updateMouseOver(){
		
		string cursorTempItem = "";
		
		for(int i = 0 ; i < clickPriorityList.Count ; i++){
			RaycastHit hit;
			Ray ray = ZLInput.getCameraRay(Camera.main);
			
			if(cursorTempItem != ""){continue;} //already has priority
			
 	 		bool cond = currentSoldier != null;

			if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<clickPriorityList[i]))
			{ 
				if(clickPriorityList[i] == LayerData.layerSquadPlayer){
					DutyCommando temp = hit.transform.gameObject.GetComponent<DutyCommando>();
					if(temp == null){ continue; }
					if(temp.isAlive){
						cursorTempItem = "ally";
						
						hit.collider.transform.gameObject.SendMessage("rollOver");
						
					}else{
						if(cond){
							cursorTempItem = "help";
							
 	 		 			}
						
						hit.collider.transform.gameObject.SendMessage("rollOver");
					}
						
				}else if(clickPriorityList[i] == LayerData.layerSquadEnemy || clickPriorityList[i] == LayerData.layerSquadNeutral ){
					
					if(cond){
						cursorTempItem = checkEnemyTarget(hit.transform.gameObject , currentSoldier);
					}
					
					hit.collider.transform.gameObject.SendMessage("rollOver");
						
				}else if(clickPriorityList[i] == LayerData.layerTurret){
					BaseTurret turret = hit.collider.transform.gameObject.GetComponent<BaseTurret>();
					
 	 		 		if(!turret.notForPlayerSquad){
						if(turret.mountedSoldier != null && turret.mountedSoldier.isEnemy){
							if(cond){
								cursorTempItem = checkEnemyTarget(turret.mountedSoldier.transform.gameObject , currentSoldier);
							}
							turret.mountedSoldier.gameObject.SendMessage("rollOver");
						}else{ //turret can be investigated
							hit.collider.transform.gameObject.SendMessage("rollOver");
							cursorTempItem = "turret";
						}
					}
					
				}else if(clickPriorityList[i] == LayerData.layerTerrain){
 	 		 		if(currentSoldier != null ){
 	 					showSelectedInfo(hit.point , "");
 	 	 		 	
 	 	 		 		// With path calculation off, the walk cursor is shown without checking
 	 	 		 		// reachability.
 	 	 		 		if(dontCalculatePathToMouse){
							cursorTempItem = "walk";
 	 	 		 		}else{
							
							Vector3 fixedTerrainPointToHit = hitPointTerrainFix(hit);
							Debug.DrawLine(currentSoldier.transform.position, currentSoldier.transform.position + Vector3.up*12, Color.green);
							
							// A null path means the tile cannot be reached, shown as the nowalk
							// cursor and a black cross.
							tempPath = TilemapUtilities.getPath(currentSoldier,fixedTerrainPointToHit);
							if( tempPath != null ){ //check if can reach
 	 			 				cursorTempItem = "walk";
								showWalkPreview(hit,tempPath);
							 	RU.drawCross(fixedTerrainPointToHit,Color.white);
 	 			 			}else{
								cursorTempItem = "nowalk";
								RU.drawCross(fixedTerrainPointToHit,Color.black);
 	 			 			}
 	 	 		 		}
 	 		 		}else{
 	 		 			// Terrain with nobody selected shows the idle cursor.
 	 		 			cursorTempItem = "iddle";
 	 		 		}
				}else if(clickPriorityList[i] == LayerData.layerStageElement){
					
					hit.collider.transform.gameObject.SendMessage("rollOver");
 	 		 		if(currentSoldier != null ){
 	 		 			cursorTempItem = "timed bomb";
 	 		 		}
				}
			}
		}
		
		if(cursorTempItem != ""){
 	 		mouseCursor.changeArrow(cursorTempItem);
 	 	}
	}
	
	/// <summary>
	/// Snaps a terrain hit to its tile position, or returns the raw point when there is no tilemap.
	/// </summary>
	private Vector3 hitPointTerrainFix(RaycastHit hit , TilemapData tilemap){
			
			if(tilemap == null){ return hit.point; }
			
			return tilemap.getTilePosFromHit(hit);
	}
	
		
	/// <summary>
	/// Also stores the hit's tilemap in the shared tilemapData field.
	/// </summary>
	private Vector3 hitPointTerrainFix(RaycastHit hit){
		tilemapData = getTilemapdata(hit);
		return hitPointTerrainFix(hit,tilemapData);
	}


	private void showTacticalGLTerrain(Vector3 v,TilemapData tilemap){
		tilemapData.showGLTileOn(v);
	}

	private void showTileGLTerrain(Vector3 v,TilemapData tilemap){
		tilemapData.showGLTileOn(v);
	}

	
	/// <summary>
	/// Draws where the move would end. A single soldier gets one tile marker at the hover point. A
	/// group gets one spread-out spot per selected member, computed with a small separation pass on
	/// previewBoids, and mouseUpOnMultiSelection later sends the members to those same spots.
	/// </summary>
	private void showWalkPreview(RaycastHit hit , List<Tiledata> path){
		if( path == null){ return;}
		
		float minimunDistance = 1.75f;
		
		TilemapData td = getTilemapdata(hit);
		
		if(td == null){ return;}
		
		Vector3 fixedGotoPoint = hitPointTerrainFix(hit,td);
		tempPath = TilemapUtilities.getPath(currentSoldier,fixedGotoPoint);
	
		
		if(!onMultiSelection){
			
			showTileOnHover(hit);
			
			
		}else{
			
			Tiledata tdt = getTileOver(hit);

			if(tdt == null){ return;  }
			
			Vector3 mid = new Vector3();
			int divs = 0;
			// Group centre of the selected soldiers.
			for(int i = 0 ; i < selectedSoldiers.Length  ; i ++){
				if(selectedSoldiers[i] != null){
 	 				mid += selectedSoldiers[i].transform.position ;
 	 				divs++;
 	 			}
			}
			
			
			lastHoveredTiledata = tdt;
			
			mid = mid / divs;
			
			
			
			Vector3 tempPos = hit.point;
			
			Vector3[] centers = new Vector3[divs];
			
			int countB = 0;
			// Every preview spot starts at the cursor hit point, and its first push points away
			// from the group centre, scaled to 0.1. For example, soldiers at x 0 and x 2 have
			// their centre at x 1, so their spots start 0.1 left and 0.1 right of the hit.
			for(int i = 0 ; i < selectedSoldiers.Length  ; i ++){
				if(selectedSoldiers[i] != null){
					Vector3 buff = selectedSoldiers[i].transform.position - mid;
					buff.Normalize();
					buff*= 0.1f;
					
	
					if(previewBoids.Count <= countB){
						previewBoids.Add(new BoidDPreview());
					}
					
					centers[countB] = buff;
					
					previewBoids[countB].position = tempPos;
					previewBoids[countB].lastPosition = tempPos;
					countB++;
				}
			}
			
			// Twelve passes: the first applies the small outward push, and each of the remaining
			// eleven moves every spot 0.45 units away from the average of the spots closer than
			// 1.75. separatePositionFromTilemap keeps each move within walkable tiles, using the
			// previous position as the starting point.
			int passesLeft = 12;
			while(passesLeft > 0){
				if(passesLeft == 12){
					for(int i = 0 ; i < divs ; i++ ){
						
						Vector3 tlast = previewBoids[i].position;
						
						previewBoids[i].position += centers[i];
						previewBoids[i].position = td.separatePositionFromTilemap(previewBoids[i].lastPosition ,previewBoids[i].position , 1.0f);
						
						previewBoids[i].lastPosition = tlast;
					}passesLeft--;
					
				}else{
					// Spots 0.2 apart, as in the example above, move apart by about 0.45 each per
					// pass until they are 1.75 or more apart; then they stop moving.
					passesLeft --;
					for(int j = 0 ; j < divs ; j++){
						
						Vector3 separation = new Vector3();
						
						int closeCount = 0;
						for(int i = 0 ; i < divs ; i++){
							if(previewBoids[i] == previewBoids[j]){ continue;}
							float dis = (previewBoids[i].position - previewBoids[j].position).magnitude;
 	 						if(dis < minimunDistance ){
								separation.x += previewBoids[i].position.x - previewBoids[j].position.x;
								separation.z += previewBoids[i].position.z - previewBoids[j].position.z;
								closeCount++;
							}
						}
						separation.x /= closeCount;
						separation.z/= closeCount;
						
						separation.x *= -1;
						separation.z*= -1;
						separation.Normalize();
						
						Vector3 tcurront = previewBoids[j].position;
						
						previewBoids[j].position += separation * .45f ;
						previewBoids[j].position = td.separatePositionFromTilemap(previewBoids[j].lastPosition,previewBoids[j].position , 1.5f);
						
						previewBoids[j].lastPosition = tcurront;
					}
				}
				
			}
			
			
			// Spots are drawn in the same order as the non-null entries of selectedSoldiers, which
			// is also the order in which orders are given.
			drawMultiPos(divs,td);
		}
	}
	
	private void drawMultiPos(int numSelected , TilemapData tilemap){
			for(int i = 0 ; i < numSelected  ; i ++){
				showTileOnHover( tilemap, previewBoids[i].position);
			}
	}
	
	/// <summary>
	/// Draws the destination marker for a single soldier at the hover point; it returns null when
	/// the hit ground has no tilemap.
	/// </summary>
	private TilemapData showTileOnHover(RaycastHit hit){
		TilemapdataPointer ttdP = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>();
 	 	if(ttdP == null){return null;}
		TilemapData td = ttdP.tilemapRef;
		if(td == null){ return null; }
		Vector3 fixedpoint = hitPointTerrainFix(hit , td);
		
		
		showTileOnHover(td,hit.point);
		
		return ttdP.tilemapRef;
	}

	/// <summary>
	/// Nearest free tile to the snapped hit point, or null when there is no tilemap.
	/// </summary>
	private Tiledata getTileOver(RaycastHit hit){
		TilemapdataPointer ttdP = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>();
 	 	if(ttdP == null){return null;}
		TilemapData tilemap = ttdP.tilemapRef;
		if(tilemap == null){ return null; }	
		

		return tilemap.getNearestAvailableTile(hitPointTerrainFix(hit,tilemap));


	}

	/// <summary>
	/// The marker goes at the raw position, or at the tile centre when grid snapping is on; nothing
	/// is drawn when there is no free tile nearby.
	/// </summary>
	private void showTileOnHover(TilemapData tilemap, Vector3 pos){
		
			Tiledata tdt = tilemap.getNearestAvailableTile(pos);
			if(tdt != null){
				if(fixedOnTileGridWalkPreview){
					pos = tilemap.transform.TransformPoint(tdt.vector3);
				}
				PathDisplaySystem.addDestinyDraw(pos);
			}
	}
	
	/// <summary>
	/// Returns the cursor name for aiming the attacker at the target and colours the cursor text. A
	/// target that can be engaged gives "enemy" in green, a blocked line of sight gives
	/// "enemyOutOfSight" in magenta, and anything else gives "enemyOutOfRange" in red. If either
	/// object is missing or lacks the needed component, the result is plain "enemy".
	/// </summary>
	internal string checkEnemyTarget(GameObject target , GameObject attacker){
 	 	if(attacker == null || target == null){return "enemy";}
 	 	BaseChar bt = target.GetComponent<BaseChar>();
 	 	
 	 	DutyCommando bd = attacker.GetComponent<DutyCommando>();
 	 	
 	 	if(bt == null || bd == null){ return "enemy"; }
 	 	TargetReport bdr = bd.getAttackOrder( bt , false);
 	 	if( bdr.targetAquired ){
 	 	 	mouseCursor.changeText("");
 	 	 	mouseCursor.changeTextColor(Color.green);
 	 	 	return "enemy";
 	 	}else if(bdr.outOfSight){
 	 		mouseCursor.changeTextColor(Color.magenta);
 	 	 	mouseCursor.changeText("");
 	 	 	return "enemyOutOfSight";
 	 	}else{
 	 		mouseCursor.changeTextColor(Color.red);
 	 	 	mouseCursor.changeText("");
 	 	 	return "enemyOutOfRange";
 	 	}
 	 	
	}
		
 	/// <summary>
 	/// While dragging from a soldier, this draws the swipe line and picks a cursor name. A dead
 	/// ally gives "help", but a stage element replaces it because its check ignores the test flag.
 	/// Turret, enemy, neutral and terrain checks only run while nothing has claimed the cursor yet.
 	/// Releasing the button finishes through onMouseUp.
 	/// </summary>
 	void updateMouseSwipe(){ 	
 	 	if(selectedLast == null){
 	 		resetMouseState();
 	 		return;
 	 	}
 	 	
 	 	RaycastHit hit;
		Ray ray = ZLInput.getCameraRay(Camera.main);
		
		
		
		if (Physics.Raycast(ray, out hit, mouseRaycastDistance)){
			
		
			setLine(selectedLast.transform.position , Camera.main.ScreenToWorldPoint(ZLInput.getMousePosition()) );

			bool test = true;
			string curPval = "";
			if (Physics.Raycast(ray, out hit, mouseRaycastDistance , 1<<LayerData.layerSquadPlayer))
			{
				DutyCommando temp = hit.transform.gameObject.GetComponent<DutyCommando>();
 	 		 	if(!temp.isAlive){
 	 		 	 	curPval = "help";
 	 		 		test = false;
 	 		 	}
			}
			
			
			if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerStageElement))
			{
				curPval = "timed bomb";
				test = false;
 	 		}
			
			if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerTurret) && test)
			{
				BaseTurret turret = hit.collider.transform.gameObject.GetComponent<BaseTurret>();
				
				if(!turret.notForPlayerSquad){
					if(turret.mountedSoldier != null && turret.mountedSoldier.isEnemy){
								curPval = checkEnemyTarget(turret.mountedSoldier.transform.gameObject , selectedLast);
						test = false;
					}else{ //turret can be investigated
								curPval = "turret";
						test = false;
					}
				}
			}
			
			if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerSquadEnemy) && test)
			{
				curPval = checkEnemyTarget(hit.transform.gameObject , selectedLast);	
				test = false;	
			}
			if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerSquadNeutral) && test)
			{
				curPval = checkEnemyTarget(hit.transform.gameObject , selectedLast);	
				test = false;	
			}
			
			if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerTerrain) && test)
			{
				tempPath = TilemapUtilities.getPath(selectedLast,hit.point);
				if( tempPath != null ){ //check if can reach
 	 			 		curPval = "walk";
						
 	 					test = false;
 	 			}else{
 	 			 		curPval = "nowalk";
 	 					test = false;
 	 			}
			}
			
			if(curPval != ""){
		 		mouseCursor.changeArrow(curPval);
			}
 	 	}
 	 	
 	 	if(ZLInput.clickRelease()){
			onMouseUp();
		}
		
	}



	/// <summary>
	/// Nearest living, controllable member of the group to targetPos, or null when there is none.
	/// </summary>
	GameObject getNearestSelectedSoldier(Vector3 targetPos){

		float currentDistance = 9999999;
		int index = -1;
		for(int i = 0 ; i < selectedSoldiers.Length ; i++){
			if(selectedSoldiers[i] == null){ continue; }
 	 		if(!selectedSoldiers[i].isAlive || !selectedSoldiers[i].underControl){ continue; }
 	 		
 	 		float curDis = Vector3.Distance(targetPos , selectedSoldiers[i].transform.position);
 	 		if(curDis < currentDistance ){
 	 		 	index = i;
 	 		 	currentDistance = curDis;
 	 		}
		}
		
		if(index >= 0){
			return selectedSoldiers[index].gameObject;
		}
		return null;
		
		
	}
 	
 	/// <summary>
 	/// Finds the tilemap under a world point by casting 30 units down from 5 units above it; null
 	/// when there is no terrain there.
 	/// </summary>
 	internal TilemapData getTilemapdata(Vector3 p){
 	
 	 	p += Vector3.up*5;
 	 	RaycastHit hit;
 	 	if(Physics.Raycast(p,Vector3.down, out hit ,30,1<<LayerData.layerTerrain)){
 	 		return getTilemapdata(hit);
 	 	}else{
 	 		return null;
 	 	}
 	}

 	internal TilemapdataPointer getTilemapFromHit( RaycastHit hit ){
 	 	
 	 	temptdp = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>();
 	 	return temptdp;
 	
 	}


 	internal TilemapData getTilemapdata( RaycastHit hit ){
 	 	
 	 	temptdp = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>();
 	 	
 	 	if(temptdp == null){ return null; }
 	 	return temptdp.tilemapRef;
 	}
 	
 	TilemapdataPointer temptdp;
 	
 	/// <summary>
 	/// Resolves a release during group selection, trying the priority layers in order until one
 	/// issues an order. A click on a downed ally sends the nearest selected member to help. Terrain
 	/// moves the whole group to the preview spots. Enemies and neutrals, and enemy-manned turrets,
 	/// are attacked by every able member. Empty turrets and stage elements go to the member nearest
 	/// them. Each order resets lastClickTime.
 	/// </summary>
 	void mouseUpOnMultiSelection(){
 	 	if(currentSoldier != null){	
 	 	
			RaycastHit hit;
			for(int i = 0 ; i < clickPriorityList.Count ; i++){
				
				Ray ray = ZLInput.getCameraRay(Camera.main);
				
				
				if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<clickPriorityList[i]))
				{	
					
 	 	 			if(clickPriorityList[i] == LayerData.layerSquadPlayer){
 	 	 				
 	 					DutyCommando d = hit.transform.gameObject.GetComponent<DutyCommando>();
 	 					if(!d.isAlive){
 	 					 	
 	 					 	// The group member nearest the downed ally becomes the focus and is
 	 					 	// the one sent to help.
 	 					 	currentSoldier = getNearestSelectedSoldier(hit.transform.gameObject.transform.position);
 	 					 	if(currentSoldier == null){ continue; }

 	 					 	if(clickingOnSquadMate(currentSoldier,hit.transform.gameObject )){ 
 	 					 	 	lastClickTime = 0;
 	 					 	 	return; 
 	 					 	 }
 	 					 	if( selectANewSoldier(hit.transform.gameObject) ){ 
 	 					 	 	lastClickTime = 1000;
 	 					 	 	return;
 	 					 	}
 	 					 	
 	 					}else{
 	 					 	if( selectANewSoldier(hit.transform.gameObject) ){ return; }
 	 					}
 	 					
 	 				}else if(clickPriorityList[i] == LayerData.layerTerrain){ //walk sel
 	 					
 	 					
 	 					// Offsets from the group centre with a 1.25 radius, followed by a fixed
 	 					// grid of offsets; only the first entry is used below, as the target
 	 					// offset of a double-click roll.
 	 					Vector3 mid = new Vector3();
						int divs = 0;
						for(int j = 0 ; j < selectedSoldiers.Length  ; j ++){
							if(selectedSoldiers[j] != null){
 	 		 					mid += selectedSoldiers[j].transform.position ;
 	 		 					divs++;
 	 		 				}
						}
						
						
						mid /= divs;
 	 	 				List<Vector3> middist = new List<Vector3>();
 	 	 				for( int j = 0 ; j < selectedSoldiers.Length ; j ++){
 	 	 					
 	 	 					if(selectedSoldiers[j] != null ){
 	 	 					
 	 	 						Vector3 diff = selectedSoldiers[j].transform.position - mid;
 	 	 						middist.Add(diff.normalized *1.25f);
 	 	 					}
 	 	 				}
 	 	 				bool done = false;
 	 	 				
 	 	 				int dii = 0;
 	 	 				
						
 	 	 				float minimunDistance = 1.5f;
 	 	 				
 	 	 				Vector3[] proximity = {
 	 	 					Vector3.zero,
 	 	 					new Vector3(minimunDistance,0,0),new Vector3(0,0,minimunDistance),new Vector3(-minimunDistance,0,0),new Vector3(0,0,-minimunDistance),
 	 	 					Vector3.zero,
 	 	 					new Vector3(minimunDistance,0,minimunDistance),new Vector3(-minimunDistance,0,-minimunDistance),new Vector3(-minimunDistance,0,minimunDistance),new Vector3(minimunDistance,0,-minimunDistance)};
 	 	 				for( int j = 0 ; j < proximity.Length ; j ++){
 	 	 					middist.Add(proximity[j]);
 	 	 				}
 	 	 				
 	 	 				// The member nearest the clicked spot checks reachability; if they cannot
 	 	 				// reach the tile, the next priority layer is tried.
 	 	 				currentSoldier = getNearestSelectedSoldier(hit.point);
 	 					 	if(currentSoldier == null){ continue; }
 	 	 				
 	 	 					
 	 	 					
 	 	 					tilemapData = getTilemapdata(hit);
							Vector3 fixedHitPoint = hitPointTerrainFix(hit,tilemapData);
							
 	 	 					tempPath = TilemapUtilities.getPath( currentSoldier ,fixedHitPoint);
 	 	 				
 	 						if(tempPath != null ){ //check if can reach
 	 							// Refreshes previewBoids for this exact hit, so the spots used
 	 							// below match this click.
 	 							showWalkPreview(hit,tempPath);
 	 							Vector3 gotoPos = tempPath[0].tilemapRef.transform.TransformPoint( tempPath[0].vector3 );
 	 							
 	 							
 	 	 						for( int j = 0 ; j < selectedSoldiers.Length ; j ++){
 	 	 							if(selectedSoldiers[j] == null){ continue; }
 	 	 						
 	 	 							playSoundGo(selectedSoldiers[j].gameObject);
 	 	 							if(lastClickTime < doubleClickTime ){
 	 	 								selectedSoldiers[j].DoABarrelRoll(fixedHitPoint + middist[0] );
 	 	 							}
 	 					 			
 	 					 			// Each member takes the next preview spot in selectedSoldiers
 	 					 			// order, so the k-th non-null member goes to spot k.
 	 					 			tempPath = TilemapUtilities.getPath( selectedSoldiers[j].gameObject , previewBoids[dii].position  );
 	 					 			
 	 					 				
 	 					 			showWalkArrowAt( previewBoids[dii].position);
 	 					 			selectedSoldiers[j].goToPath( tempPath );
 	 					 			
 	 					 			dii++;
 	 					 			
 	 					 			done = true;
 	 	 						}
 	 					 		
 	 					 	}
 	 					 	
 	 					 	if(done){
								lastClickTime = 0;
 	 					 		return;
 	 					 	}
 	 					 
 	 				}else if(clickPriorityList[i] == LayerData.layerTurret){


 	 				 	BaseTurret turret = hit.collider.transform.gameObject.GetComponent<BaseTurret>();
 	 				 	if(!turret.notForPlayerSquad){
						if(turret.mountedSoldier != null && turret.mountedSoldier.isEnemy){
							bool done = false;

							for( int j = 0 ; j < selectedSoldiers.Length ; j ++){
 	 	 						if(selectedSoldiers[j] == null || !selectedSoldiers[j].isAlive || !selectedSoldiers[j].underControl ){ continue; }
 	 							
						
 	 	 						done = true; 
 	 	 						sendOrderToAttack( turret.mountedSoldier.gameObject , selectedSoldiers[j].gameObject);
						
						
 	 	 					}
							
							if(done){
								lastClickTime = 0;
 	 					 		return;
 	 					 	}
							
						}else{
 	 				 		currentSoldier = getNearestSelectedSoldier(hit.transform.gameObject.transform.position);
 	 					 	if(currentSoldier == null){ continue; }
 	 					 	
							if(clickedOnTurret(currentSoldier ,hit) ){
								lastClickTime = 0;
 	 					 		return;
 	 					 	}
							
						}
 	 				 	
 	 				 }
 	 				 
 	 				 }else if(clickPriorityList[i] == LayerData.layerSquadEnemy){
 	 					bool done = false;

						for( int j = 0 ; j < selectedSoldiers.Length ; j ++){
 	 	 				 	if(selectedSoldiers[j] == null || !selectedSoldiers[j].isAlive || !selectedSoldiers[j].underControl ){ continue; }
 	 						
						
 	 	 				 	done = true; 
 	 	 				 	sendOrderToAttack( hit.transform.gameObject , selectedSoldiers[j].gameObject);
 	 	 				 	
 	 	 				 }
						
						if(done){
								lastClickTime = 0;
 	 					 		return;
 	 					 	}
 	 				 	
 	 				 }else if(clickPriorityList[i] == LayerData.layerSquadNeutral ){
 	 				 
 	 				 	bool done = false;
						 
 	 				 	
						for( int j = 0 ; j < selectedSoldiers.Length ; j ++){
 	 	 				 	if(selectedSoldiers[j] == null || !selectedSoldiers[j].isAlive || !selectedSoldiers[j].underControl ){ continue; }
 	 						
						
 	 	 				 	done = true; 
 	 	 				 	sendOrderToAttack( hit.transform.gameObject , selectedSoldiers[j].gameObject);
 	 	 				 	
 	 	 				 }
						
						if(done){
								lastClickTime = 0;
 	 					 		return;
 	 					 	}
 	 				 	
 	 				 }else if(clickPriorityList[i] == LayerData.layerStageElement){
				 		currentSoldier = getNearestSelectedSoldier(hit.transform.gameObject.transform.position);
						if(currentSoldier == null){ continue; }
						
						
 	 				 	if(sendToStageMission(currentSoldier,hit, hit.collider.transform.gameObject )){ 
							lastClickTime = 0;
 	 					 	return;
 	 					}
 	 				 	
					}
					
				}
			}
		}
 	}
 	
 	
 	/// <summary>
 	/// Handles a plain click release for a single soldier. When no group is selected and the drag
 	/// did not become a swipe or box, the priority layers are tried against the focused soldier.
 	/// With nothing focused, only clicking a squad member does anything (it selects them). If
 	/// nothing took the click, the swipe hook runs and the line is hidden. The press state is
 	/// always cleared on the way out.
 	/// </summary>
 	void onRedAlertMouseUp(){
 	 
		RaycastHit hit;
		Ray ray = ZLInput.getCameraRay(Camera.main);
		bool test = true;
		
		if(onMultiSelection){
			mouseUpOnMultiSelection();
			return;
		}else{
			if(mouseState != MOUSE_SWIPE && mouseState != MULTI_DOWN){
				if(currentSoldier != null){
					for(int i = 0 ; i < clickPriorityList.Count ; i++){
				
						ray = ZLInput.getCameraRay(Camera.main);
				
						if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<clickPriorityList[i]))
						{	
							if(clickPriorityList[i] == LayerData.layerSquadPlayer){
								if(clickingOnSquadMate(currentSoldier , hit.transform.gameObject )){ 
									lastClickTime = 0;
 	 					 		 	test = false;
									 return; 
								}
								if( selectANewSoldier(hit.transform.gameObject) ){ test = false; return; }
							}else if(clickPriorityList[i] == LayerData.layerTerrain){ //walk sel
								if(clickingOnTerrain(currentSoldier,hit) ){ 
									lastClickTime = 0;
 	 					 		 	test = false;
 	 					 		 	return;
 	 					 		 }
 	 					 	}else if(clickPriorityList[i] == LayerData.layerTurret){
 	 				 			BaseTurret turret = hit.collider.transform.gameObject.GetComponent<BaseTurret>();
 	 				 			if(!turret.notForPlayerSquad){
									if(turret.mountedSoldier != null && turret.mountedSoldier.isEnemy){
										sendOrderToAttack( turret.mountedSoldier.transform.gameObject , currentSoldier);
										
										lastClickTime = 0;
										test = false; return;
									}else{ //turret can be investigated
										if(clickedOnTurret(currentSoldier ,hit) ){
											lastClickTime = 0;
 	 					 		 			test = false; 
 	 					 		 			return;
 	 					 		 		}
									}
 	 				 			}
 	 				 
 	 				 		}else if(clickPriorityList[i] == LayerData.layerSquadEnemy){
								sendOrderToAttack( hit.transform.gameObject , currentSoldier);
								lastClickTime = 0;
								test = false; return;
 	 				 		}else if(clickPriorityList[i] == LayerData.layerSquadNeutral ){
								sendOrderToAttack( hit.transform.gameObject , currentSoldier);
								lastClickTime = 0;
								test = false; 
								return;
 	 				 		}else if(clickPriorityList[i] == LayerData.layerStageElement){

 	 				 			if(sendToStageMission(currentSoldier,hit, hit.collider.transform.gameObject )){ 
									lastClickTime = 0;
 	 					 			test = false; return; }
 	 				 		}
 	 				 	}
					
					}
				}else{
					if(Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerSquadPlayer)){
						selectANewSoldier(hit.transform.gameObject);
						test = false;
						
					}
				}
			}
		}
	 		if(test){
	 	 		swipeMadeOn();
				turnOffSwipeLine();
			}
 	 	mouseState = MOUSE_OFF;
 	 	selectedLast = null;
 	 }
 	 
 	/// <summary>
 	/// Completes a swipe release. The click only counts when the release ray, limited to the
 	/// pressed object's layer, hits that same object, or lands on terrain when the press was on
 	/// terrain. The press state is always cleared.
 	/// </summary>
 	void onMouseUp(){
		RaycastHit hit;
		Ray ray = ZLInput.getCameraRay(Camera.main);
		bool test = true;
		if(mouseState != MOUSE_SWIPE && mouseState != MULTI_DOWN){
			
			
			if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<selectedLast.layer))
			{
				
				
 	 		 	if(hit.transform.gameObject == selectedLast ){ 
 	 		 		clickMadeOn( hit.transform.gameObject );
 	 		 		test = false; 
 	 		 	}else if(hit.transform.gameObject.layer == LayerData.layerTerrain && selectedLast.layer == LayerData.layerTerrain){ //walk sel
 	 		 		clickMadeOn( hit.transform.gameObject );
 	 		 		test = false;
 	 		 	}
			}
		}
		mouseState = MOUSE_OFF;
		selectedLast = null;
	}
	
	/// <summary>
	/// A negative interval means updateLine has nothing to count down.
	/// </summary>
	void turnOffSwipeLine(){
 	 	showLineInterval = -1;
 	}
 	
 	void swipeMadeOn(){
		
	}
	
	/// <summary>
	/// Paths the soldier to the mission object and starts the mission when it can be reached; an
	/// unreachable target returns false. A double click sends the roll first in either case.
	/// </summary>
	bool sendToStageMission(GameObject selectedSoldier, RaycastHit hit ,GameObject targetMission ){
 	 	
 	 	
 	 	tempPath = TilemapUtilities.getPath( selectedSoldier , targetMission.transform.position );
		
 	 					
	 	if(lastClickTime < doubleClickTime ){
	 		selectedSoldier.SendMessage("DoABarrelRoll", targetMission.transform.position);
	 	}
			 	if(tempPath != null ){	
					
					selectedSoldier.GetComponent<DutyCommando>().initStageMission(targetMission, tempPath);
					return true;
				}			
			return false;
 	}
 	
 	/// <summary>
 	/// Sends the soldier to help a downed squad mate with a heal arrow; returns false without doing
 	/// anything when the target is alive.
 	/// </summary>
 	bool clickingOnSquadMate(GameObject selectedSoldier,GameObject targetSoldier){
 	 	if(!targetSoldier.GetComponent<DutyCommando>().isAlive){
					
					if(lastClickTime < doubleClickTime ){
                        selectedSoldier.SendMessage("DoABarrelRoll", targetSoldier.transform.position);
                    }
					selectedSoldier.SendMessage( "goToHelp" , targetSoldier.GetComponent<BaseSoldier>() );

						playSoundGo(selectedSoldier);
						showArrowAt(targetSoldier.transform.position,"healArrow",targetSoldier.transform.gameObject.transform);
					return true;
						
 	 	}
 	 	return false;
 	}
 	
 	/// <summary>
 	/// Single-soldier move to the raw hit point (not snapped to the tile). Returns false when there
 	/// is no path. The double-click roll is sent before the reachability check.
 	/// </summary>
 	bool clickingOnTerrain(GameObject selectedSoldier , RaycastHit hit){
 	 	
 	 				tempSoldier = selectedSoldier.GetComponent<DutyCommando>();
 	 				tempPath = TilemapUtilities.getPath( selectedSoldier ,hit.point);
 	 				
 	 				if(lastClickTime < doubleClickTime ){
                        selectedSoldier.SendMessage("DoABarrelRoll", hit.point);
                    }
			 		
				 	if(tempPath != null ){ //check if can reach
 	 			 		
 	 						playSoundGo(selectedSoldier);
						
						tempSoldier.goToPath(tempPath);
						
						showWalkArrowAt(hit.point,hit.collider.transform.gameObject.transform);
							
 	 			 		return true;
 	 			}
 	 			return false;
 	}
 	
 	/// <summary>
 	/// Sends the soldier to an empty turret. A working turret gets a path that can cross from the
 	/// soldier's tilemap to the turret's, and a mount order. A destroyed turret gets a repair
 	/// order, unless it is one that heats by use. Turrets reserved from the squad or not on a
 	/// tilemap return false.
 	/// </summary>
 	bool clickedOnTurret(GameObject selectedSoldier , RaycastHit hit){
			
			if(lastClickTime < doubleClickTime ){
                selectedSoldier.SendMessage("DoABarrelRoll", hit.point);
            }
                        
 	 		if(hit.collider.transform.gameObject.GetComponent<BaseTurret>().notForPlayerSquad){ return false; }
 	 		
 	 		if(hit.collider.transform.gameObject.GetComponent<BaseTurret>().tilemapData == null){ return false;}
 	 		
 	 		if(hit.collider.transform.gameObject.GetComponent<BaseTurret>().isAlive){
 	 		 	
 	 		 	
 	 		 	tempCommando = selectedSoldier.GetComponent<DutyCommando>();

				tempCommando.goToMount(
 	 		 		
					TilemapUtilities.getPath(tempCommando.getInitPos(), hit.collider.transform.gameObject.transform.position
						,tempCommando.tilemapData ,hit.collider.transform.gameObject.GetComponent<BaseTurret>().tilemapData) ,
 	 		 					hit.collider.transform.gameObject.GetComponent<BaseTurret>() );
							
						playSoundGo(tempCommando.gameObject);
						showArrowAt(hit.point,"mountArrow",hit.collider.transform);
 	 	
 	 		 }else{
 	 		 	 if(hit.collider.transform.gameObject.GetComponent<BaseTurret>().heatsByUse ){ return false; }
 	 		 	 
 	 		 	 Debug.Log("goToFix!");
				 currentSoldier.SendMessage("goToFixTurret", hit.collider.transform.gameObject.GetComponent<BaseTurret>() );
				 
				 showArrowAt(hit.point,"fixArrow",hit.collider.transform.gameObject.transform);
 	 		 }
 	 		 return true;
 	}
 	
 	
 	/// <summary>
 	/// Carries out a confirmed swipe release against the focused soldier, trying the priority
 	/// layers in order; the first handler that accepts ends the search. With nothing focused, it
 	/// only selects the clicked squad member.
 	/// </summary>
 	void clickMadeOn(GameObject clicked){
		
		RaycastHit hit;
		Ray ray = ZLInput.getCameraRay(Camera.main);
		
		if(currentSoldier != null){
			for(int i = 0 ; i < clickPriorityList.Count ; i++){
			
 	 	
				if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<clickPriorityList[i]))
				{
					
 	 	 			if(clickPriorityList[i] == LayerData.layerSquadPlayer){
 	 	 				
 	 					
 	 					if(clickingOnSquadMate(currentSoldier , hit.transform.gameObject )){ return; }
 	 					
 	 					if( selectANewSoldier(hit.transform.gameObject) ){ return; }
 	 					
 	 				}else if(clickPriorityList[i] == LayerData.layerTerrain){ //walk sel
 	 					
 	 					if(clickingOnTerrain(currentSoldier,hit) ){ return; }
 	 					
 	 		 		}else if(clickPriorityList[i] == LayerData.layerTurret){
 	 				 	BaseTurret turret = hit.collider.transform.gameObject.GetComponent<BaseTurret>();
 	 				 	if(!turret.notForPlayerSquad){
							if(turret.mountedSoldier != null && turret.mountedSoldier.isEnemy){
								sendOrderToAttack( turret.mountedSoldier.transform.gameObject , currentSoldier);
								return;
							}else{ //turret can be investigated
								if(clickedOnTurret(currentSoldier ,hit) ){ return; }
							}
						}
 	 				 
 	 				 }else if(clickPriorityList[i] == LayerData.layerSquadEnemy){
 	 				 	
							sendOrderToAttack( hit.transform.gameObject , currentSoldier);
							return;
 	 				 }else if(clickPriorityList[i] == LayerData.layerNeutralCover){
 	 				 
							sendOrderToAttack( hit.transform.gameObject , currentSoldier);
							return;
 	 				 }else if(clickPriorityList[i] == LayerData.layerStageElement){

 	 				 	if(sendToStageMission(currentSoldier,hit, hit.collider.transform.gameObject) ){ return; }
 	 				 	
					}

 	 				 
				}
			}
		}else{
 	 	 	if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerSquadPlayer))
			{
				Debug.Log("clicked: " + clicked);
				Debug.Log("clicked name: " + clicked.name);
 	 			if( selectANewSoldier ( clicked ) ){ return; }
 	 		}
 	 	
 	 	}
 	 }
 	 
 	/// <summary>
 	/// Back to idle, with no pressed object.
 	/// </summary>
 	void resetMouseState(){
 	 	mouseState = MOUSE_OFF;
		selectedLast = null;
 	}
	
	/// <summary>
	/// While held: a release resolves the click through onRedAlertMouseUp. Holding on a soldier
	/// becomes a swipe only when swipe control is on and the cursor has left that soldier; every
	/// other case checks whether the drag is far enough to start a selection box.
	/// </summary>
	void updateMouseDown(){
		
		if(ZLInput.clickRelease()){
			onRedAlertMouseUp();
			mouseState = MOUSE_OFF;
		}else{
			if(selectedLast == null){ 
				checkForMultiSelectorCondition();
 	 			return; 
 	 		}
 	 		
 	 		if(selectedLast.layer == LayerData.layerSquadPlayer ){
 	 			RaycastHit hit;
				Ray ray = ZLInput.getCameraRay(Camera.main);
 	 			
 	 			bool attemptSwipe = usingSwipeControl;
 	 			if( Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<LayerData.layerSquadPlayer) ){
 	 			 	if(selectedLast == hit.transform.gameObject){ attemptSwipe = false; }
 	 			 }
				
 	 			if(attemptSwipe){
 	 			 	
 	 			 	mouseState = MOUSE_SWIPE;
 	 			 	
 	 			}else{
 	 				checkForMultiSelectorCondition();
 	 			}
 	 		}else{
 	 			checkForMultiSelectorCondition();
 	 		}
 	 		
		}
	}

	/// <summary>
	/// The distance is in screen pixels from where the button went down; beyond MainCon's
	/// threshold, box selection starts.
	/// </summary>
	void checkForMultiSelectorCondition(){
 	 	float dis = Mathf.Abs(Vector3.Distance(ZLInput.getMousePosition(), startClick));
		if(dis > MainCon.DistanceToStartMultiSelectionBox ){
			initMultiSelectionProcedures();
		}
 	}
	
	/// <summary>
	/// On press, records the start point and takes the first priority layer that the ray hits as
	/// the pressed object. Squad members not under player control are passed over, so the layer
	/// behind them (for example the terrain) gets the press. A press on nothing still enters
	/// MOUSE_DOWN with no object.
	/// </summary>
	void updateMouseOff(){
	 	if(ZLInput.clickDown()){
			
			RaycastHit hit;
			Ray ray = ZLInput.getCameraRay(Camera.main);
			startClick = ZLInput.getMousePosition();
 	 			for(int i = 0 ; i < clickPriorityList.Count ; i++){
					if (Physics.Raycast(ray, out hit, mouseRaycastDistance, 1<<clickPriorityList[i]))
					{
						if(clickPriorityList[i] == LayerData.layerSquadPlayer){
 	 						if( !hit.transform.gameObject.GetComponent<DutyCommando>().underControl ){ continue; }
 	 						
 	 					}
 	 					
 	 					selectedLast = hit.transform.gameObject;
						mouseState = MOUSE_DOWN;
						return;
					}
 	 			}
 	 		
 	 			selectedLast = null;
 	 			mouseState = MOUSE_DOWN;
 	 		
		}
 	}
	
	/// <summary>
	/// Loads the arrow prefab from Resources on each call, sets its kind, parents it keeping its
	/// world position, then moves it to the given point.
	/// </summary>
	void showArrowAt(Vector3 position,string kind , Transform transformParent){
 	 	
 	 	GameObject arrow = (GameObject)Instantiate(
				Resources.Load("commandArrow"));
				
				CommandArrow itemScript = arrow.GetComponent<CommandArrow>();
 	 			itemScript.setAs(kind);

				 arrow.transform.SetParent(transformParent, true);

				 arrow.transform.position = position;
	}
	
 	void showArrowAt(Vector3 position,string kind ){
 	 	showArrowAt(position, kind, this.transform);
 	}

 	/// <summary>
 	/// Spawns the circular tile effect under the given parent.
 	/// </summary>
 	void showCircularWalkArrowAt(Vector3 position, Transform transformParent){
 	 		GameObject circleEffect = (GameObject)Instantiate(
				Resources.Load("_effects/tilemap/TileCircularEffect"));


				 circleEffect.transform.SetParent(transformParent, true);

				 Debug.Log("temp sold show arrowwww");
 	 }
 	void showWalkArrowAt(Vector3 position, Transform transformParent){
		showArrowAt(position , "walkArrow" , transformParent);
	}
	void showWalkArrowAt(Vector3 position){
		showArrowAt(position , "walkArrow" );
	}
	
	
	//turn off the sight object after arg time
	float showLineInterval = -1;
	
	/// <summary>
	/// Counted down by updateLine together with showLineInterval.
	/// </summary>
	float lineFlipTime = -1;
	bool flippin = false;
	
	/// <summary>
	/// While the interval is positive, it counts down in scaled time and hides the sight object
	/// once it runs out.
	/// </summary>
	void updateLine(){
 	 	
		if(showLineInterval > 0){
			showLineInterval -= Time.deltaTime;
			lineFlipTime -= Time.deltaTime;
			
			if(showLineInterval <= 0){
				sightGameObject.SetActive(false);
 	 		}
		}
	}
	
	bool sendOrderToAttack(GameObject go){
		return sendOrderToAttack(go , null);
	}
	 
	/// <summary>
	/// Orders the attacker, or the focused soldier when attacker is null, to attack go. If the
	/// target can be engaged, it is flagged, the attack sound plays, an arrow is attached and the
	/// result is true. Otherwise debug points are drawn, a sight or reach sound plays, and the
	/// result is false.
	/// </summary>
	bool sendOrderToAttack(GameObject go,GameObject attacker){
 	 	
 	 	BaseChar targetChar = go.GetComponent<BaseChar>();
		
		BaseSoldier attackerSoldier;
		
		if(attacker == null){
			attackerSoldier = currentSoldier.GetComponent<BaseSoldier>();
		}else{
			attackerSoldier = attacker.GetComponent<BaseSoldier>();
		}
		
		if(lastClickTime < doubleClickTime ){
			attackerSoldier.SendMessage("DoABarrelRoll", targetChar.transform.position);
		}
		
	
		if(attackerSoldier != null){
			TargetReport tr = attackerSoldier.getAttackOrder(targetChar);
			if(tr.targetAquired ){
					targetChar.flagAsTarget();
						playSoundAttack(attackerSoldier.gameObject);
						showArrowAt(go.transform.position,"targetArrow",go.transform);
						return true;
			}else if(tr.outOfSight){
					GLCamera.addWorldDrawPoint(tr.green0,Color.green);
					GLCamera.addWorldDrawPoint(tr.green1,Color.green);
					playSoundVisib(attackerSoldier.gameObject);
			}else{
					GLCamera.addWorldDrawPoint(tr.green0,Color.green);
					GLCamera.addWorldDrawPoint(tr.green1,Color.green);
					playSoundReach(attackerSoldier.gameObject);
			}
		}
		return false;
 	}

 	/// <summary>
 	/// Both branches focus the camera, so a HUD pick always centres on the soldier; the click time
 	/// is reset before selecting.
 	/// </summary>
 	bool selectSoldierByHud(DutyCommando dc){
 	 	if(focusOnSoldierWithDoubleClick && lastClickTime < doubleClickTime){
 	 		GameCamera.focusOn(dc.transform.position);
 	 	}else{
 	 		GameCamera.focusOn(dc.transform.position);
 	 	}
 	 	
 	 	
 	 	lastClickTime = 0;
		
		return selectANewSoldier( dc);
	}
	/// <summary>
	/// Clears the whole selection, then sends setUnselected to the previously focused soldier as
	/// well.
	/// </summary>
	void unselectSoldier(){
		resetSelection();
		if(currentSoldier != null){
 		 	currentSoldier.SendMessage("setUnselected");
 		 		CombatHud.instance.selectAt( currentSoldier.GetComponent<DutyCommando>().soldierIndex, false);
 		 }
		
	}
	
	/// <summary>
	/// Makes this soldier the only focus when alive and controllable; returns false otherwise and
	/// leaves the selection unchanged.
	/// </summary>
	bool selectANewSoldier(DutyCommando soldier){
 	 	if(!soldier.isAlive){ return false; }
 	 	if(!soldier.underControl){ return false; }
 	 	
 	 	if(currentSoldier != null){
			unselectSoldier();
		}
		
		currentSoldier = soldier.gameObject;
 	 	soldier.setSelected();
 	 	CombatHud.instance.selectAt( soldier.soldierIndex, true);
		
		playSoundYes(currentSoldier);
		
		lastSelectedSoldierIndex = soldier.soldierIndex;

		
		return true;
 	}
 	
 	/// <summary>
 	/// Selects by object. It returns false for a dead or uncontrolled soldier, and also for the
 	/// soldier already focused while no group is active, which lets click handlers try other
 	/// layers. While a group is active, clicking a member narrows the selection to that member.
 	/// </summary>
 	bool selectANewSoldier(GameObject soldierObject){
 	 	
		if(!soldierObject.GetComponent<DutyCommando>().underControl){ return false; }
 	 	if(!soldierObject.GetComponent<DutyCommando>().isAlive){ return false; }
		
		if(currentSoldier != null && currentSoldier != soldierObject){
 	 		currentSoldier.SendMessage("setUnselected");
 	 		CombatHud.instance.selectAt( currentSoldier.GetComponent<DutyCommando>().soldierIndex , false);
		}
		

 	 	
 	 	if(currentSoldier != soldierObject || onMultiSelection){ 
 	 		resetSelection();
			currentSoldier = soldierObject;
 	 		
 	 		playSoundYes(currentSoldier);
 	 		currentSoldier.SendMessage("setSelected");
 	 			CombatHud.instance.selectAt( currentSoldier.GetComponent<DutyCommando>().soldierIndex, true);
 	 	
 	 		currentSelectedIndex =  currentSoldier.GetComponent<DutyCommando>().soldierIndex;
 	 	
 	 		onMultiSelection = false;
 	 	
 	 		return true;
 	 	}else{
 	 		return false;
 	 	}
	}

	/// <summary>
	/// Every sound helper needs a CommandoSoundBox on the object.
	/// </summary>
	void playSoundYes(GameObject sod){
 	 	sod.GetComponent<CommandoSoundBox>().playSoundYes();
 	}
 	void playSoundGo(GameObject sod){
 	 	sod.GetComponent<CommandoSoundBox>().playSoundGo();
 	}
 	void playSoundAttack(GameObject sod){
 	 	sod.GetComponent<CommandoSoundBox>().playSoundAttack();
 	}
 	
 	void playSoundVisib(GameObject sod){
 	 	sod.GetComponent<CommandoSoundBox>().playSoundVisib();
 	}
 	
 	void playSoundReach(GameObject sod){
 	 	sod.GetComponent<CommandoSoundBox>().playSoundReach();
 	}
 	
 	void playSoundCharge(GameObject sod){
 	 	sod.GetComponent<CommandoSoundBox>().playSoundCharge();
 	}
 	
	#endregion

	/// <summary>
	/// Sends each listed soldier to the point with the same index, staying on their own tilemap;
	/// points needs an entry for every occupied slot index.
	/// </summary>
	public static void sendSquadToGOPositions(List<GameObject> points, TilemapData tilemapData){
		for(int i = 0 ; i < instance.comandos.Length ; i++){
			if(instance.comandos[i] != null){
				instance.comandos[i].GetComponent<DutyCommando>().goToPath(
					TilemapUtilities.getPath(instance.comandos[i].gameObject.transform.position, points[i].transform.position,
						instance.comandos[i].tilemapData, instance.comandos[i].tilemapData) );
			}
		}
	}

	/// <summary>
	/// Nearest living soldier to position; anyone 10000 or more units away is ignored, so the
	/// result can be null.
	/// </summary>
	public static DutyCommando getNearestComando(Vector3 position){
		float nearestDistance = 10000;
		DutyCommando nearest = null;
		for(int i = 0 ; i < instance.comandos.Length ; i++){
			if(instance.comandos[i] != null && instance.comandos[i].isAlive){
				Vector3 diff = instance.comandos[i].transform.position - position;
				float dis = diff.magnitude;
				if(dis < nearestDistance){
					nearestDistance = dis;
					nearest = instance.comandos[i];
				}
			}
		}
		return nearest;
	}

	/// <summary>
	/// With parentToBase, the soldier is also registered on the base tilemap. Otherwise they take
	/// the first empty slot and are marked as under player control, and nothing happens when all
	/// four slots are taken.
	/// </summary>
	public static void addCommando(DutyCommando commando, bool parentToBase){
		if(parentToBase){
			instance.plantOnBase(commando);
		}else{
			for(int i = 0 ; i < instance.comandos.Length ; i++){
				if(instance.comandos[i] == null){
					instance.comandos[i] = commando;
					commando.underControl = true;
					CombatHud.instance.updateChars();
					Debug.Log("Romeo aqui, filho da puta " + commando);
					return;
				}
			}
		}
	}

	internal void disableHeroColliders(){
		disableHeroColliders(false);
	}

	internal void enableHeroColliders(){
		for(int i = 0 ; i < instance.comandos.Length ; i++){
			if(instance.comandos[i] != null){
				comandos[i].setInvencible(false);
			}
		}
	}

	/// <summary>
	/// Makes every listed soldier invincible, first healing them fully when fullHealth is true;
	/// enableHeroColliders turns invincibility back off.
	/// </summary>
	internal void disableHeroColliders(bool fullHealth){
		for(int i = 0 ; i < comandos.Length ; i++){
			if(comandos[i] != null){
				if(fullHealth){
					comandos[i].receiveFullHealth();
				}
				comandos[i].setInvencible(true);
			}
		}
	}

	/// <summary>
	/// The soldier whose special is in progress; while it is set, initEDC and initExtraThrow refuse
	/// to start another. Cleared when the special fires or is cancelled.
	/// </summary>
	static DutyCommando soldierToDischarge;

	/// <summary>
	/// Starts a soldier's special by type. Grenade throws and proximity bombs go to area selection,
	/// device installs go to the install state, and healAll or anything else uses the timed intro
	/// that ends in HeavyDischarge. It then plays the charge sound, puts the ability effect 2 units
	/// above the soldier and locks input. It returns false, without doing any of this, while
	/// another special is running.
	/// </summary>
	public static bool initEDC(DutyCommando dutyCommando, DutyCommando.SpecialAttack specialAttack){
		Debug.Log("Commando control edc!" + dutyCommando);
		instance.firstLock = 1;
		//deploy special weapon routines
		if(soldierToDischarge == null){
 	 	 	if(specialAttack == DutyCommando.SpecialAttack.grenadeThrow){
 	 	 		instance.initTacticalSpecial(DutyCommando.SpecialAttack.grenadeThrow , dutyCommando.specialItem.GetComponent<SpecialWeapon>());
 	 	 	}else if(specialAttack == DutyCommando.SpecialAttack.healAll ){
 	 	 		instance.initSpecial();
 	 	 	}else if(specialAttack == DutyCommando.SpecialAttack.proximityBomb ){
 	 	 		instance.initTacticalSpecial(DutyCommando.SpecialAttack.proximityBomb , dutyCommando.specialItem.GetComponent<SpecialWeapon>());
 	 	 	}else if(specialAttack == DutyCommando.SpecialAttack.installDevice ){
 	 	 		instance.initInstallDeviceSpecial(dutyCommando,dutyCommando.specialItem); 
 	 	 	}else{
 	 	 		instance.initSpecial();
 	 	 	}
 	
 	 		instance.specialIsExtra = false;
 	 		soldierToDischarge = dutyCommando;
			dutyCommando.gameObject.GetComponent<CommandoSoundBox>().playSoundCharge();
			
 	 		GameObject go = (GameObject)Instantiate(Resources.Load("_effects/Effect_UseHability"));	
 	 		go.transform.SetParent( dutyCommando.transform );
 	 		Vector3 gopos = dutyCommando.transform.position;
 	 		gopos.y += 2;
 	 		go.transform.position = gopos;
 	 		instance.specialEffect = go.GetComponent<ZLSprite43>();
 	 	 	
			setOnSpecialMode();
			return true;
 	 	}
 	 	return false;
	}

	/// <summary>
	/// The ability effect spawned over the discharging soldier.
	/// </summary>
	internal ZLSprite43 specialEffect;

	/// <summary>
	/// True when the throw uses an extra item instead of the soldier's own special; set by
	/// initExtraThrow and cleared by initEDC.
	/// </summary>
	internal bool specialIsExtra = false;

	/// <summary>
	/// Unscaled seconds during which area-selection clicks are ignored, 0.6 after a special starts.
	/// </summary>
	float timeToFier = 0.00f;
	/// <summary>
	/// Grows each slowdown frame and is subtracted from tef, so the slowdown speeds up over time.
	/// </summary>
	float specialBuffer;
	DutyCommando.SpecialAttack currentSpecialAttack;
	SpecialWeapon currentSpecialWeapon;
 	float interval;
	float tef;
 	
 	DutyCommando soldierToInstall;
 	SpecialWeapon specialToInstall;
 	
 	
	public void initTacticalSpecial(DutyCommando.SpecialAttack specialAttack){ initTacticalSpecial(specialAttack,null);}
	
	/// <summary>
	/// Timed intro: one unscaled second of slowdown, then updateSpecialIntro fires HeavyDischarge.
	/// </summary>
	public void initSpecial() {
		interval = specialIntroDefaultTime;
 	 	playState = PLAYSTATE_SPECIAL_IN;
 	 	tef = 1.0f;
 	}
 	
 	internal void initSpecialRoutines(){
		setOnSpecialMode();
 	}
 	
 	/// <summary>
 	/// Runs the update for the current special state; normal play and reality check have nothing to
 	/// do here.
 	/// </summary>
 	void updateSpecialMode(){
 	 	if(playState == PLAYSTATE_ON || playState == PLAYSTATE_REALITY_CHECK ){ return; }
 	 	if(playState == PLAYSTATE_SPECIAL_IN){
 	 		updateSpecialIntro();
 	 	}else if(playState == PLAYSTATE_SPECIAL_SELECT_AREA){
 	 		updateSpecialSelectArea();
 	 	}else if(playState == PLAYSTATE_SPECIAL_HEALTHALL){
 	 		updateSpecialHealth();
 	 	}else if(playState == PLAYSTATE_STAGE_END){
 	 		updateStageEnding();
 	 	}else if(playState == PLAYSTATE_SPECIAL_INSTALL){
 	 		updateSpecialInstall();
 	 	}
 	}
 	
 	
 	/// <summary>
 	/// After the intro interval runs out, it restores normal time, fires the stored soldier's heavy
 	/// discharge and gives control back.
 	/// </summary>
 	void updateSpecialIntro() {
		
		updateSpecialIntroSlowdown();
		
		if (interval <= 0) {
			Time.timeScale = 1;
			
			soldierToDischarge.HeavyDischarge();
			cleanSpecialIntroEffects();
			
			soldierToDischarge = null;
			
			return;
			
		}
	}
	
	/// <summary>
	/// Slows the game in steps that get bigger each frame. specialBuffer grows by 0.09 times the
	/// unscaled delta, and tef drops by the whole buffer, with a floor of 0.02. At 60 frames per
	/// second with the buffer starting at 0, it grows 0.0015 per frame, so tef reaches 0.02 after
	/// about 36 frames, roughly 0.6 seconds.
	/// </summary>
	void updateSpecialIntroSlowdown(){
			specialBuffer += Time.unscaledDeltaTime * .09f;
			tef  -= specialBuffer;
			if(tef < .02f ){
				tef = .02f;
			}
			Time.timeScale = tef;
			
			interval -= Time.unscaledDeltaTime;
			timeToFier -= Time.unscaledDeltaTime;
	}
	
	
	/// <summary>
	/// Waits for a release on terrain once the 0.6-second guard is over. The throw goes through the
	/// extra item when specialIsExtra is set (using one of the extras), otherwise through the
	/// soldier's discharge, and then the special ends. Road terrain is refused for weapons limited
	/// to game terrain. Any frame that has not fired checks for cancellation.
	/// </summary>
	void updateSpecialSelectArea() {
		
		updateSpecialIntroSlowdown();
		
		if ( ZLInput.clickRelease() )
		{
			
			if(timeToFier > 0){return;}
			
			Camera cam = Camera.main;
			
			RaycastHit hit;
			Ray ray = ZLInput.getCameraRay(cam);
			if (Physics.Raycast(ray, out hit, MainCon.minimunRaycastMouseShootDis,1<<LayerData.layerTerrain))
			{	
			 	
 	 	 	 	if(currentSpecialWeapon.gameTerrainOnly){
 	 	 	 		if(hit.transform.tag == "RoadTerrain"){
 	 	 	 			return;
 	 	 	 		}
 	 	 	 	}
			 	
			 	if( specialIsExtra){
			 		soldierToDischarge.throwAt(hit.point, hit.transform.gameObject , soldierToDischarge.extraItemID.gameObject );
			 		soldierToDischarge.numSpecialExtras--;
			 		
			 	}else{
			 		soldierToDischarge.dischargeAt(hit.point, hit.transform.gameObject);
			 	}
			 	
 	 			disableSpecialPreMode();
 	 			return;
 	 		}
		}
		instance.cancelSpecial();
	}
	
	
	/// <summary>
	/// Heal-target selection: a click on a HUD portrait or on a squad body sends the healer as a
	/// field doctor and ends the special. If the healer dies, the special ends at once.
	/// </summary>
	void updateSpecialHealth(){
 	 	
 	 	if(!soldierToDischarge.isAlive){
 	 		disableSpecialPreMode();
 	 		return;
 	 	} 
 	 	
		updateSpecialIntroSlowdown();
		


		highLightCommandos();

			
		 if(ZLInput.clickDown()){
 	 	 	
 	 	 	if(instance.clickedOnSoldierToRescue(soldierToDischarge)){return;}

			
			Camera cam = Camera.main;
			
			RaycastHit hit;
			Ray ray = ZLInput.getCameraRay(cam);
			if (Physics.Raycast(ray, out hit, MainCon.minimunRaycastMouseShootDis,1<<LayerData.layerSquadPlayer))
			{	
			 	soldierToDischarge.goToSkillFieldDoctor(hit.transform.gameObject.GetComponent<DutyCommando>());
 	 			disableSpecialPreMode();
			}
		}
		
		instance.cancelSpecial();
	}
	
	/// <summary>
	/// Sends the extra highlight to every listed soldier except the given one; the overload below
	/// highlights all of them.
	/// </summary>
	internal void highLightCommandos(DutyCommando except)
	{
 	 	for(int i = 0 ; i < comandos.Length ; i ++){
			if(comandos[i] != null && comandos[i] != except){
 	 		comandos[i].SendMessage("rollOverExtra");
 	 		}
 	 	}
 	}

 	internal void highLightCommandos()
	{
 	 	for(int i = 0 ; i < comandos.Length ; i ++){
			if(comandos[i] != null){
 	 		comandos[i].SendMessage("rollOverExtra");
 	 		}
 	 	}
 	}

 	/// <summary>
 	/// The installed device drives its own procedure each frame while the slowdown runs;
 	/// cancellation is checked first.
 	/// </summary>
 	void updateSpecialInstall(){
 	 	updateSpecialIntroSlowdown();
 	 	
 	 	instance.cancelSpecial();
 	 	if(specialToInstall != null){
 	 	 	specialToInstall.updateProcedures();
 	 	}
 	 	
 	}
 	
 	/// <summary>
 	/// Slow motion for the stage change, down to a floor of 0.15, until the end-stage time runs
 	/// out; after that it holds the time scale at 1.
 	/// </summary>
 	void updateStageEnding() {
		slowEndStageTime -= Time.unscaledDeltaTime;
		if(slowEndStageTime > 0){
			specialBuffer += Time.unscaledDeltaTime * .09f;
			tef  -= specialBuffer;
			if(tef < .15f ){
				tef = .15f;
			}
			Time.timeScale = tef;
		}else{
			Time.timeScale = 1;
		}
		
	}
 	
 	/// <summary>
 	/// Enters the install state with the input lock on. With a soldier, the device prefab is
 	/// instantiated under them and starts its install procedure. With no soldier, as from
 	/// unleashDeviceInstall, the given object's own SpecialWeapon is used directly.
 	/// </summary>
 	internal void initInstallDeviceSpecial(DutyCommando dutyCommando , GameObject deviceToInstall ){
		initSpecialRoutines();
		
		
		timeToFier = .60f;
		interval = 1f;
		playState = PLAYSTATE_SPECIAL_INSTALL;
 	 	
 	 	soldierToInstall = dutyCommando;
 	 	
 	 	if(dutyCommando != null){
 	 		GameObject go = Instantiate(deviceToInstall);
 	 		specialToInstall = go.GetComponent<SpecialWeapon>();
 	 		go.transform.SetParent( dutyCommando.transform );
 	 		
 	 		
 	 		specialToInstall.initDeviceInstallProcedure(soldierToInstall);
 	 		
 	 	}else{
 	 		specialToInstall = deviceToInstall.GetComponent<SpecialWeapon>();
 	 	}
 	 	
 	 	
 	 	tef = 1;
 	 	
	}
 	
 	/// <summary>
 	/// Enters area selection for a thrown or placed weapon, with a 0.6-second click guard; the
 	/// instruction text is shown only when a weapon is given.
 	/// </summary>
 	public void initTacticalSpecial(DutyCommando.SpecialAttack specialAttack, SpecialWeapon sw){
 	 	
 	 	currentSpecialWeapon = sw;
		currentSpecialAttack = specialAttack;


 	 	timeToFier = .60f;
		interval = 15f;
		playState = PLAYSTATE_SPECIAL_SELECT_AREA;
		tef = 1;
		if(sw != null){
			GameHud.instance.showGrenadeInstructions(true, sw.instructionText);
		}
 	}


	/// <summary>
	/// Reality check is a separate play state that runs the game at one tenth speed with icons
	/// shown.
	/// </summary>
	public bool onRealityCheck()
	{
 	 	return playState == PLAYSTATE_REALITY_CHECK;
 	}

 	/// <summary>
 	/// Only entered from normal play.
 	/// </summary>
 	private void initRealityCheckMode(){
 	 	if(playState != PLAYSTATE_ON ){return;}
 	 	Debug.Log("entered rc mode");
 	 	playState = PLAYSTATE_REALITY_CHECK;
 	 	Time.timeScale = 0.1f;
 	 	
 	 	ScreenOp.showIcons(true);

 	 	GameHud.instance.showRealityCheck(true);
 	}

 	/// <summary>
 	/// Always resets the time scale to 1 and hides the icons, even when reality check was not
 	/// active.
 	/// </summary>
 	private void disableRealityCheckMode(){
 	 	if(playState == PLAYSTATE_REALITY_CHECK ){
 	 		playState = PLAYSTATE_ON;
 	 	}
 	 		Debug.Log("exited rc mode");
 	 	Time.timeScale = 1f;
 	 	ScreenOp.showIcons(false);
 	 	GameHud.instance.showRealityCheck(false);
 	}

 	/// <summary>
 	/// Toggles between normal play and reality check; it does nothing during specials or stage end.
 	/// </summary>
 	private void changeRealityCheckMode()
	{
 	 	if(playState == PLAYSTATE_ON ){
 	 		initRealityCheckMode();
 	 	}else if(playState == PLAYSTATE_REALITY_CHECK ){
 	 		disableRealityCheckMode();
 	 	}
 	}

 	internal static void pressedRealityCheckButton()
	{
 	 	instance.changeRealityCheckMode();
 	}

 	public static void switchRealityCheckMode()
	{
 	 	if(instance != null){
 	 		instance.changeRealityCheckMode();
 	 	}
 	}

 	/// <summary>
 	/// Ends a placement special from outside: it decrements the last used item slot, releases the
 	/// lock, clears the discharging soldier, restores time and hides the instructions.
 	/// </summary>
 	public static void lazyExitSpecialPlacement()
	{
 	 	specialIsPlaced();
		exitSpecialMode();
 	 	soldierToDischarge = null;
 	 	Time.timeScale = 1;
 	 	instance.cleanSpecialIntroEffects();

		GameHud.instance.showGrenadeInstructions(false, string.Empty);
 	}


 	public static bool onCutsceneMode()
	{
 	 	return instance.cutsceneMode;
 	}

 	/// <summary>
 	/// Queues the script and turns cutscene mode on; the next Update captures the camera and starts
 	/// the first queued script.
 	/// </summary>
 	public static void requestCutsceneMode(StageScript stageScript)
 	{
 	 	instance.cutsceneQueue.Add(stageScript);
 	 	instance.cutsceneMode = true;
 	}
 	
 	/// <summary>
 	/// Overrides the stored pre-cutscene camera size with the game's default and the position with
 	/// the given camera's.
 	/// </summary>
 	public static void setCameraPosAfterCutscene(Camera cam){
 	 	instance.camSizeBeforeCutscene = GeneralValues.instance.ingameCameraSize;
 	 	instance.camPosBeforeCutscene = cam.transform.position;
 	}

 	/// <summary>
 	/// Sets the HUD up for a cutscene, resets the camera return timer and cancels any pending
 	/// select-all from an earlier request.
 	/// </summary>
 	private void enableCutsceneMode(){
		instance.cutsceneMode = true;
		GeneralHud.instance.initCutsceneMode();
 	 	
 	 	cutsceneCamReturnTime = -1;
		GameHud.showObjetivesTab(false);
 	 	
 	 	instance.bselectEverybodyAfterCutscene = false;
 	}
 	
	/// <summary>
	/// On the first cutscene frame it saves the camera and starts the first script. Each finished
	/// or destroyed script is removed, and the next one is started. After the last one, it waits
	/// one second of scaled time and then leaves cutscene mode.
	/// </summary>
	public void updateCutsceneMode(){
		
 	 	if(cutsceneMode){
 	 	 	if(!wasOnCutscene){
 	 	 	
 	 	 		instance.camSizeBeforeCutscene = GameCamera.instance.cam.orthographicSize;
 	 	 		instance.camRotBeforeCutscene = GameCamera.instance.transform.rotation;
 	 	 		instance.camPosBeforeCutscene = GameCamera.instance.GetTargetPosition();
 	 	 		
 	 	 		instance.enableCutsceneMode();
 	 	 		cutsceneQueue[0].init();
 	 	 		
 	 	 		wasOnCutscene = true;
			}
			
			if(cutsceneCamReturnTime < 0){
 	 	 		if(cutsceneQueue[0] == null || cutsceneQueue[0].isDone){
 	 	 		 	if(cutsceneQueue[0] != null){
							cutsceneQueue[0].disable();
						}
 	 	 		 	cutsceneQueue.RemoveAt(0);
 	 	 		 	if(cutsceneQueue.Count <= 0){
			
				 	 	cutsceneCamReturnTime = 1;
				 	 	
				 	 }else{
				 	 	cutsceneQueue[0].init();
				 	 	
				 	 }
 	 	 		}
 	 		}else{
				cutsceneCamReturnTime -= Time.deltaTime;
				if(cutsceneCamReturnTime < 0 )
				{
 	 		 		disableCutsceneMode();
				}
			}
		}
	}

	/// <summary>
	/// Leaves cutscene mode and restores the HUD, either by selecting everybody through
	/// setPlayerControl(true) when that was requested, or by just showing the game HUD.
	/// </summary>
	private void disableCutsceneMode() {

		if(!instance.cutsceneMode ){return;}

		GameHud.showObjetivesTab(true);

 	 	wasOnCutscene = false;
		instance.cutsceneMode = false;
 	 	GeneralHud.instance.disableCutsceneMode();
 	 	if(bselectEverybodyAfterCutscene){
 	 		setPlayerControl(true);
 	 	}else{
 	 		GameHud.show();
 	 	}
	}

	


	//State Management
 	private void changeGameState(int newState)
 	{
 	 	// Any special or reality check in progress is ended and normal play restored before the
 	 	// state changes; a running cutscene is also ended.
 	 	if(playState == PLAYSTATE_SPECIAL_IN || playState == PLAYSTATE_SPECIAL_SELECT_AREA || playState == PLAYSTATE_REALITY_CHECK
 	 	|| playState == PLAYSTATE_SPECIAL_INSTALL || playState == PLAYSTATE_SPECIAL_HEALTHALL){
 	 		
 	 		if(playState == PLAYSTATE_REALITY_CHECK){
 	 			disableRealityCheckMode();
 	 		}
 	 		
 	 		disableSpecialPreMode();
 	 		playState = PLAYSTATE_ON;
 	 		
			Time.timeScale = 1;
			setPlayerControl(true,false);
 	 	}
 	
		disableCutsceneMode();
		gameState = newState;
		
	}

 	public static void unpauseGame()
	{
 	 	instance.pauseGame(false);
 	}

 	/// <summary>
 	/// Toggles pause and shows or hides the pause screen to match.
 	/// </summary>
 	public void togglePauseMenu()
	{
		pauseGame(!gamePaused);
		GeneralHud.showPauseScreen(gamePaused);
 	}
 	
	public static bool gameIsPaused(){
 	 	return instance.gamePaused;
 	}
	
	/// <summary>
	/// Pause and unpause calls must alternate. Pausing saves the current time scale and unpausing
	/// restores it, so a second pause would save 0 and unpausing would then leave the game frozen.
	/// </summary>
	public void pauseGame(bool toPause){
		
		if(toPause){
			oldTimeScale = Time.timeScale;
			Time.timeScale = 0;
			gamePaused = true;
		}else{
			Time.timeScale = oldTimeScale;
			gamePaused = false;
		}
	}
	
	public void returnToGameState(){
		changeGameState(STATE_WAVE_ON);
	}
	
	
	/// <summary>
	/// Starts an extra grenade throw through area selection, marking it as extra so the throw uses
	/// the extra item; it returns false while another special is running.
	/// </summary>
	public static bool initExtraThrow(DutyCommando dutyCommando, SpecialWeapon specialWeapon ){
		
 	 		if(soldierToDischarge == null){
 	 	 		
 	 	 		instance.initTacticalSpecial(DutyCommando.SpecialAttack.grenadeThrow, specialWeapon);
 	 		
 	 			soldierToDischarge = dutyCommando;
				dutyCommando.gameObject.GetComponent<CommandoSoundBox>().playSoundCharge();
			
				GameObject go = (GameObject)Instantiate(Resources.Load("_effects/Effect_UseHability"));	
 	 			go.transform.parent = dutyCommando.transform;
 	 			Vector3 gopos = dutyCommando.transform.position;
 	 			gopos.y += 2;
 	 			go.transform.position = gopos;
 	 			instance.specialEffect = go.GetComponent<ZLSprite43>();
 	 		
 	 			instance.specialIsExtra = true;
				instance.firstLock = 1;
				setOnSpecialMode();
			
				return true;
 	 		}
 	 	
 	 	return false;
	}

	#region end state and redalert shit
	
	public void cancelSpecialAtOnce(){
		disableSpecialPreMode();
	}
	
	/// <summary>
	/// Called every special frame. It skips the first call after a special starts, ends an install
	/// whose soldier has died, and ends the special when discharge or cancel is pressed.
	/// </summary>
	public void cancelSpecial(){
		if(firstLock > 0 ){
			firstLock--;
			return;
			
		}
		if(soldierToInstall != null && !soldierToInstall.isAlive){
				disableSpecialPreMode();
			}
					
		if(ZLInput.pressedDischarge() || ZLInput.pressedCancel() ){
 	 	 	disableSpecialPreMode();
 	 	 }
	}

	public void removeSpecialToInstall(){
		if(specialToInstall != null){
				specialToInstall = null;
		}
	}
	public void removeSoldierToInstallRegister(){
		soldierToInstall = null;
	}
	/// <summary>
	/// Ends whatever special is running. An install also removes its device and cancels the
	/// soldier's install. Then it clears the discharging soldier, restores time and normal play,
	/// releases the lock, hides the instructions and gives control back without reselecting.
	/// </summary>
	public void disableSpecialPreMode(){
						if(playState == PLAYSTATE_SPECIAL_INSTALL ){
							if(specialToInstall != null){
								specialToInstall.remove();
							}
							if(soldierToInstall != null){
								soldierToInstall.cancelInstall();
							}
						}
						
						soldierToDischarge = null;
						Time.timeScale = 1;
						playState = PLAYSTATE_ON;
 	 					cleanSpecialIntroEffects();
 	 					
 	 			
 	 					exitSpecialMode();
						GameHud.instance.showGrenadeInstructions(false, string.Empty);
						setPlayerControl( true, false );
	}
	
	/// <summary>
	/// Heal-target state with a 0.6-second click guard and its instruction text.
	/// </summary>
	public void initHealthSpecial() {
		timeToFier = .60f;
		interval = 1f;
		playState = PLAYSTATE_SPECIAL_HEALTHALL;
		
		GameHud.instance.showGrenadeInstructions(true, "Choose healing target");
		
		tef = 1.0f;
 	}
	
	/// <summary>
	/// Gives control back without selecting everybody and starts the half-second lock release.
	/// </summary>
	void cleanSpecialIntroEffects(){
		setPlayerControl(true,false);
		exitSpecialMode();
	}

	public static void lazyCancelSpecial(){
		instance.disableSpecialPreMode();
	}

 	#endregion
 	

 	/// <summary>
 	/// True in every state other than normal play, including reality check and stage end.
 	/// </summary>
 	public static bool isOnSpecial(){
 	 	return !(instance.playState == instance.PLAYSTATE_ON);
 	}

 	/// <summary>
 	/// Starts a device install with no soldier, using the given weapon's object as the device.
 	/// </summary>
 	public static void unleashDeviceInstall(SpecialWeapon sp){
 	 	instance.initInstallDeviceSpecial(null,sp.gameObject);
 	}

}
