using UnityEngine;

/// <summary>
/// Places a weapon module either as a temporary addon on an existing turret or on a new tripod on a
/// free tile. Confirming writes the result into installedTurrets.
/// </summary>
public class TurretSetup : MonoBehaviour {

	private TilemapData tilemap;
	/// <summary>
	/// -1 is neither ON (0) nor PLACEMENT (1) until initWithTurret runs.
	/// </summary>
	int currentState = -1;
	private int STATE_ON;
	private int STATE_PLACEMENT = 1;

	public GameObject turretOnPlacement;
	private GameObject placedAddon;

	/// <summary>
	/// Holds a reference for last turret with an addon placed. Used to
	/// remove its temporary addon in case of placement change and for
	/// setting it as a real addon when current placement is confirmed.
	/// </summary>	
	private BaseTurret lastAddonTurret;

	/// <summary>
	/// Holds the gameObject of the turret attachment that is being installed.
	/// </summary>
	private GameObject turretToPlace;

	/// <summary>
	/// Used to store added turrets sockets.
	/// </summary>
	internal GameObject[] installedTurrets = new GameObject[16];

	/// <summary>
	/// Holds the current turret button index. 
	/// The turret index its used to: a) set the current turret to true when confirming;
	/// b) refresh this turret upon equipping.
	/// </summary>
	internal int currentTurretIndex = -1;

	/// <summary>
	/// A helper reference to this script.
	/// </summary>
	internal static TurretSetup instance;

	void Awake(){
		// A later Awake replaces the reference, so only the last TurretSetup is reachable.
		instance = this;
	}

	// Update is called once per frame
	void Update () {
		if(currentState == STATE_PLACEMENT){			
			bool overturret = false;
			
			// Placement only updates while the left button is held, so the preview follows a drag.
			if(Input.GetMouseButton(0)){
				RaycastHit hit;
				RaycastHit hitturr;
				Ray rayTurr = Camera.main.ScreenPointToRay (Input.mousePosition);
				if(Physics.Raycast(rayTurr,out hitturr,MainCon.minimunRaycastMouseShootDis,1<<LayerData.layerTurret)){				
					// Skips the tripod being placed so a module never attaches to its own preview.
					if(hitturr.collider.transform.gameObject != turretOnPlacement){
						//libera a turreta anterior
						if (lastAddonTurret != null) {
							lastAddonTurret.removeTempModule();
						}
						//atacha ao alvo					
						if(hitturr.collider.transform.gameObject.GetComponent<BaseTurret>().placeTempModule(turretToPlace)){
							//coloca a turreta atual de lado
							lastAddonTurret = hitturr.collider.transform.gameObject.GetComponent<BaseTurret>();
							// Once the addon is accepted, the loose tripod is destroyed and its
							// tile is released.
							if(turretOnPlacement!=null){
								turretOnPlacement.GetComponent<BaseTurret>().currentTile.installedTurret = null;
								Destroy(turretOnPlacement.gameObject);								
							}							
						}
						// Set even when placeTempModule refuses, so terrain placement is skipped
						// for this frame.
						overturret = true;
					}
				}
				rayTurr = Camera.main.ScreenPointToRay (Input.mousePosition);
				//nao pode ser else! se nao pode mudar de colocar a torreta ao lado de outra e pegar
				if(!overturret && Physics.Raycast(rayTurr,out hit,MainCon.minimunRaycastMouseShootDis,1<<LayerData.layerTerrain)){										
					// Takes the nearest free tile within 4 of the hit point.
					Tiledata tiledata = PlayerBase.getNearestFreeTile(hit.point, 4);
					if(tiledata!=null){
						bool ok = true;
						//garante que nao atacha em uma torreta atual
						if(tiledata.installedTurret == null){
							//libera a turreta anterior
							if (lastAddonTurret != null) {
								lastAddonTurret.removeTempModule();
								lastAddonTurret = null;
								ok = true;
							}
							Vector3 pos = tilemap.transform.TransformPoint(tiledata.vector3);
							
							if(ok){
								if(turretOnPlacement == null){
									// The tripod is created once per placement and reused. Moving
									// it releases the old tile before claiming the new one.
									turretOnPlacement = Instantiate(Resources.Load("GameData/turrets/weaponModules/Tripod Base")) as GameObject;
									turretOnPlacement.GetComponent<BaseTurret>().addWeaponModule(turretToPlace);
									turretOnPlacement.transform.rotation = tilemap.transform.rotation;
									turretOnPlacement.layer = LayerData.layerTurret;
								} else {
									turretOnPlacement.GetComponent<BaseTurret>().currentTile.installedTurret = null;//derruba o same
								}
								
							}
							turretOnPlacement.transform.position = pos;
							turretOnPlacement.transform.parent = tilemap.transform.parent;							
							turretOnPlacement.GetComponent<BaseTurret>().tilemapData = tilemap;						
							turretOnPlacement.GetComponent<BaseTurret>().currentTile = tiledata;
							tiledata.installedTurret = turretOnPlacement;
						}
					}				
				}
			}
			
			// The preview view is drawn every frame during placement, even with the button up.
			if(turretOnPlacement!=null){
				BaseTurret bt = turretOnPlacement.GetComponent<BaseTurret>();
				bt.drawView(true);
			}
		}	
	}
	internal Vector3 getTurretPos (int index){
		return installedTurrets [index].transform.localPosition;
	}

	internal void confirmExit(){
		if(currentState == STATE_PLACEMENT){
			applyTurret();			
		}
		currentState = STATE_ON;
	}

	/// <summary>
	/// Sets a temporary turret ("on placement" )as a definitive one. Check if
	/// there is a modification in an existent turret. Sets "installedTurrets[]"
	/// accordingly.
	/// </summary>
	private void applyTurret ()
	{
		// An addon takes precedence over the loose tripod. currentTurretIndex must be a valid slot
		// here, not -1.
		if (lastAddonTurret != null) {
			installedTurrets [currentTurretIndex] = lastAddonTurret.gameObject;
			lastAddonTurret.setTempAddonAsFixed ();
			lastAddonTurret = null;
		} else {
			installedTurrets [currentTurretIndex] = turretOnPlacement;
			turretOnPlacement = null;
		}

		// Reset so the next commit has to come through initWithTurret.
		currentTurretIndex = -1;
	}

	/// <summary>
	/// Verify if a turret is setup on the index.
	/// </summary>
	/// <returns>True if not null. False if null.</returns>
	/// <param name="i">turret index.</param>
	internal bool isPlaced (int i)

	{
		return installedTurrets [i] != null;
	}

    internal void initInstalledTurretsList()
    {
	}

	internal void init ()
	{
	}

	internal void initWithTurret (ItemSlot clickedSlot)
	{	
		//Check if the new turret changed is in fact a change (different) from last one.
		//Apply the last "on placement" turret if existent.
		if(currentState == STATE_PLACEMENT){
			applyTurret();
		}
		//Get the slot reference saving its flag as turret index.				
		currentTurretIndex = clickedSlot.flag;
		checkIfTurretIsPlaced(clickedSlot);

		gameObject.SetActive (true);
		tilemap = MapPlayerVehicle.currentVehicle.playerBase.getMainTilemap();
		turretToPlace = clickedSlot.objRef;
		currentState = STATE_PLACEMENT;
		PlayerBase.enableDrawOfFreeTiles(true);
	}

    /// <summary>
    /// A turret with several guns only loses this module. A single-gun turret is destroyed, its
    /// tile is freed and its slot is emptied.
    /// </summary>
    private void checkIfTurretIsPlaced(ItemSlot clickedSlot)
    {
        if (installedTurrets[clickedSlot.flag] != null) {			
			if (installedTurrets [clickedSlot.flag].GetComponent<BaseTurret> () == null) {
				Debug.Log ("PORRA!!!!! " + installedTurrets [clickedSlot.flag].name);
			}
			if (installedTurrets [clickedSlot.flag].GetComponent<BaseTurret> ().totalGuns > 1) {				
				installedTurrets[clickedSlot.flag].GetComponent<BaseTurret> ().removeModule (clickedSlot.objRef);
			} else {
				if (installedTurrets [clickedSlot.flag].GetComponent<BaseTurret> ().currentTile != null) {
					installedTurrets [clickedSlot.flag].GetComponent<BaseTurret> ().currentTile.installedTurret = null;//atualiza tilemap data
				}
				Debug.Log ("destroy: " + installedTurrets [clickedSlot.flag].GetComponent<BaseTurret> ().getModuleName (0));
				Destroy (installedTurrets[clickedSlot.flag].gameObject);//destroi a turreta
				installedTurrets [clickedSlot.flag] = null;
			}
		}
    }
}
