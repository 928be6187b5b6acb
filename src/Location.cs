/*
 * Manages one map location: its road nodes, parking rectangles, imported and exported production,
 * attached enemy soldiers and completion state. Awake wires up the child stage script, tilemap and
 * electric grid, and the static currentLocation is set on entering. For distribution, resetImports
 * runs first, then addImports or addImport, then closeProductionExportProcess, which turns the
 * received items into power, reinforcement, electric status and enemy equipment. Completing a
 * location takes it offline, gives exported upgrade packs to the player, and can defer
 * redistribution to exitLocation. Parking areas are local-space rectangles centred on parkPos that
 * the code tests, searches and draws as a procedural mesh.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))] 
public class Location : MonoBehaviour
{
	public enum StageType
	{
		groud,
		road,
		level,
		boss,
		shop
	}

	public enum AreaType
	{
		desert,
		water,
		swamp,
		special
	}

	SS_LocationBase stageScript;
	
	/// <summary>
	/// Set by enterThisLocation to the location being entered.
	/// </summary>
	public static Location currentLocation;
	
	public GameObject boundingBox;
	
	[HideInInspector]
	public ReinforcementSystem reinforcementSystem;
	
	public StageType stageType = StageType.groud;
	
	public AreaType areaType = AreaType.desert;

	public Texture lineTexture;
	
	/// <summary>
	/// Local offset from the transform position, used as the world spawn point in
	/// initWithGameLaunch and the gizmo crosses.
	/// </summary>
	public Vector3 spawnPos = Vector3.zero;
	
	/// <summary>
	/// Becomes GameData.difficultyLevel on entry; resetImports sets it to startPower and each
	/// received Energy element adds twice startPower.
	/// </summary>
	internal float currentPower = 0;
	
	internal float currentReinforcementPower = 0;
	
	private bool lastNode = false;

	internal Location parentNode = null;
	
	float advDr = 0;
	
	[HideInInspector]
	public List<ProductionElement> receivingProduction = new List<ProductionElement>();
	
	public bool onLine = true;

	/// <summary>
	/// Base for currentPower, restored by resetImports.
	/// </summary>
	public float startPower = 1;
	
	/// <summary>
	/// Base that currentReinforcementPower returns to in resetImports and
	/// closeProductionExportProcess.
	/// </summary>
	public float startReinforcementPower = 0.25f;

	[SerializeField]
	[HideInInspector]
	public List<RoadNode> roadNodes = new List<RoadNode>();

	/// <summary>
	/// Names that setRoadNodes resolves against the supplied node list to fill roadNodes.
	/// </summary>
	[SerializeField]
	public List<string> roadNodesNames = new List<string>();

	internal string levelName = "Desert Stage";
	
	internal List<RoadNode> getRoadNodes()
	{
		return roadNodes; 
	}
	
	internal RoadNode getRoadNode()
	{
		int index = RU.Range(0, roadNodes.Count);
		if (roadNodes == null || roadNodes.Count <= 0)
		{
			Debug.Log("esta location não tem road nodes para providenciar");
			return null;
		}
		return roadNodes[index]; 
	}
	
	internal PlayerParkingData getNearestParkingFrom(Vector3 position)
	{
		// Start at -1 and a large distance so that an empty parkingAreas array returns null and
		// the first area within 99999 units always wins.
		int index = -1;
		float dist = 99999;
		for(int i = 0; i< parkingAreas.Length;i++)
		{
			// parkPos is local to this location, so it is moved into world space before it is
			// compared with the world position passed in.
			Vector3 pp = transform.TransformPoint(parkingAreas[i].parkPos);
			float d = RU.Dis(position, pp);
			if (d<dist)
			{
				index = i;
				dist = d;
			}
		}
		
		return index < 0 ? null : parkingAreas[index];
	}

	internal void getReinforcementSystem(ReinforcementSystem reinforcementSystem)
	{
		this.reinforcementSystem = reinforcementSystem;
	}

	public ProductionElement[] exportingProduction = new ProductionElement[0];
	
	public PlayerParkingData[] parkingAreas;

	TilemapData tilemap;

	LocationEletricGrid locationEletricGrid;

	internal bool receivedRoads = false;
	
	VectorLine parkingLines;
	
	
	private List<VectorLine> childLines = new List<VectorLine>();
	bool wasDrawind  = false;
	int drawCount = 0;

	private Mesh mesh;
	private Vector3[] vertices;
	private MeshFilter mfilter;
	private MeshRenderer mrenderer;
	
	private int[] triangles;

	bool recalculateDistributionSystemOnExit;

	public StageScript locationFlagOps;

	bool hasEletricEnergy = false;

	FontStyle fontStyle;
	
	void Awake()
	{
		// Enemy hardware must exist before any soldier is armed, so the component is added here
		// when it is missing.
		localEnemyHardware = GetComponent<LocalEnemyHardware>();
		
		if(localEnemyHardware == null)
		{
			localEnemyHardware = gameObject.AddComponent<LocalEnemyHardware>();
		}

		// The child stage script must be present, because the tilemap and electric grid are both
		// looked up through it.
		stageScript = GetComponentInChildren<SS_LocationBase>();

		tilemap = stageScript.GetComponent<TilemapData>();

		locationEletricGrid = stageScript.GetComponentInChildren<LocationEletricGrid>();

		tilemap.getLocation(this);
		
		mrenderer = GetComponent<MeshRenderer>();
		// The parking mesh stays hidden until drawParkingArea(true) turns it on.
		mrenderer.enabled = false;
		if(mfilter == null)
		{
			mfilter = GetComponent<MeshFilter>();
		}
		
		VectorManager.useDraw3D = true;

		if (stageType == StageType.shop) { return; }
	}

    public void setRoadNodes(List<RoadNode> orNodes)
	{	
		roadNodes.Clear();
		
		// Every node whose name matches is added and told its location, so one name can yield more
		// than one node. Names with no match are only logged.
		foreach(string roadNodeName in roadNodesNames)
		{
			bool notFound = true;
			for(int i = 0 ; i < orNodes.Count ; i++){
				if(orNodes[i].name == roadNodeName)
				{
					roadNodes.Add(orNodes[i]);
					orNodes[i].assignLocation(this);
					notFound = false;
				}	
			}
			
			if(notFound)
			{
				Debug.Log("l " + name + " did not found |" + roadNodeName + "|");
			}
		}
		// Marks that road nodes have been resolved, even when some names were not found.
		receivedRoads = true;
	}

	internal MissionList getMissionList() 
	{
		return stageScript.currentMission;
	}

	internal void armSoldier(Enemy_BasePatrol soldier)
	{
		localEnemyHardware.armSoldier(soldier);
		attachedSoldiers.Add(soldier);
	}

	void Start()
	{
		string stringMapLoc = StringMap.getText(name);
		
		// A lookup result other than the text "Null" replaces the default level name.
		if(stringMapLoc!= "Null")
		{
			levelName = stringMapLoc;
		}

		
		if(stageType == StageType.shop)
		{
			// Shop locations are forced offline at start and skip the rest.
			onLine = false;
			return;
		}

		lastNode = false;
	}
	
	internal void initWithGameLaunch()
	{
		SS_LocationBase[] stageScripts = GetComponentsInChildren<SS_LocationBase>();

		// The first child stage script starts the game at the world spawn point, and only after
		// that is the location entered.
		stageScripts[0].initGameAtThisLocation(spawnPos + transform.position);

		WorldTravelSystem.enterLocation(this);
	}
	
	internal List<MapPlayerVehicle> getParkedVehicles()
	{
		return stageScript.vehicles;
	}

	void preGenerate()
	{
	}

	/// <summary>
	/// Rebuilds the parking mesh from scratch on each call: one quad of 4 vertices and 6 indices
	/// per parking area, lying flat at parkPos.y.
	/// </summary>
	void Generate()
	{
		if(mfilter == null)
		{
			mfilter = GetComponent<MeshFilter>();
		}

		if (mesh != null)
		{
			// The previous procedural mesh is destroyed so that repeated rebuilds do not
			// accumulate mesh objects.
			DestroyImmediate(mesh);
		}
		mfilter.mesh = mesh = new Mesh();
		mesh.name = "Procedural Grid";
		// With both sizes 1, each area has 2x2 corners, which the fixed offsets z*4 and z*6 below
		// depend on.
		int xSize = 1;
		int ySize = 1;

		// generate the vertex point in space.
		vertices = new Vector3[(xSize + 1) * (ySize + 1) * parkingAreas.Length];

		// setting up the text coords beows
		Vector2[] uv = new Vector2[vertices.Length];
		// now attributing a tangent to each of the 4 ponits of corner
		Vector4[] tangents = new Vector4[vertices.Length];
		// the direction of rotation for each point
		Vector4 tangent = new Vector4(1f, 0f, 0f, -1f);
		
		for(int z = 0; z < parkingAreas.Length; z++){
			// i here serves either purpose of iterating through all four corners, and also for the array
			for (int i = 0, y = 0; y <= ySize; y++)
			{
				// x and i itself is for iterating 1, 2, 3 and 4
				for (int x = 0; x <= xSize; x++, i++)
				{
					// Corner origin is parkPos minus half the size, so the quad is centred on
					// parkPos; with parkPos (0,0,0) and width 10, x runs from -5 to 5.
					Vector3 h1 = parkingAreas[z].parkPos;
					h1.x -= parkingAreas[z].width*0.5f;
					h1.z -= parkingAreas[z].height*0.5f;
					
					// i runs 0 to 3 in the order (x0,y0), (x1,y0), (x0,y1), (x1,y1) within each
					// area's block of four vertices.
					vertices[i + (z *4  )] = new Vector3(x * parkingAreas[z].width + h1.x, h1.y, h1.z + (y * parkingAreas[z].height));
					// defining the textcoord for each point in the array specified before
					uv[i + (z *4  )] = new Vector2(x * parkingAreas[z].width/4, y *parkingAreas[z].height/4);
					// defining for each point, the tangent in the only direction that makes sense
					tangents[i + (z *4  )] = tangent;
				}
			}}
		mesh.vertices = vertices;
		
		mesh.uv = uv;
		mesh.tangents = tangents;
		
		// every area 6 indexes
		triangles = new int [xSize * ySize * 6 * parkingAreas.Length];
		
		// this "triangles" or indexes, or whatever, is the thing that define
		// how the ponints are connected to each other
		
		int t = 0;
		for(int z = 0; z < parkingAreas.Length;z++)
		{
			// Each area writes the triangles (0,2,1) and (1,2,3) relative to its first vertex; for
			// area 1 that is 4,6,5 and 5,6,7.
			t = z * 6;
			int ze = 4 * z;
			triangles[t + 0] = ze;
			triangles[t + 3] = triangles[t + 2] = 1 +ze;
			triangles[t + 4] = triangles[t + 1] = 2+ze;
			triangles[t + 5] = 3+ze;
		}

		mesh.triangles = triangles;
		mesh.RecalculateNormals();
	}

	List<BaseDuty> attachedSoldiers = new List<BaseDuty>();

	internal List<BaseDuty> getAttachedSoldiersList()
	{
		return attachedSoldiers;
	}

	internal void setNumAlarms(int alarmsLeft)
	{
		alarms = alarmsLeft;
	}

	internal void setLocationComplete(bool setAtOnce)
	{
		if(onLine)
		{
			// Exported upgrade packs are given to the player only while the location is still
			// online, and onLine is cleared below, so this happens once.
			for(int i = 0; i< exportingProduction.Length;i++)
			{
				if(exportingProduction[i].itemSlot != null)
				{
					UpgradePack packA = exportingProduction[i].itemSlot.GetComponent<UpgradePack>();
					
					if(packA == null){continue;}
					for(int j = 0; j< packA.PlayerPack.Count;j++)
					{
						// Each pack item goes to the turret tray if it has a BaseTurret, otherwise
						// to the weapon tray if it has a BaseWeapon, and otherwise to the
						// consumables tray.
						if(packA.PlayerPack[j].GetComponent<BaseTurret>() != null)
						{
							GameData.addToPlayerTurretsTray(packA.PlayerPack[j].gameObject);
						}
						else if(packA.PlayerPack[j].GetComponent<BaseWeapon>() != null)
						{
							GameData.addToPlayerWeaponTray(packA.PlayerPack[j].gameObject);
						}
						else
						{
							GameData.addToPlayerConsumablesTray(packA.PlayerPack[j].gameObject);
						}
					}
				}
			}
		}
		onLine = false;

		// setAtOnce resets the flag operations immediately; otherwise a cutscene is requested and
		// the distribution system is rebuilt later in exitLocation.
		if(setAtOnce)
		{
			if(locationFlagOps != null )
			{
				locationFlagOps.resetAsCompleted();
			}
		}else
		{
			if(locationFlagOps != null )
			{
				CommandoControl.requestCutsceneMode(locationFlagOps);
			}


			recalculateDistributionSystemOnExit = true;
		}
	}
	
	void OnEnable()
	{
		// Locations that are already offline are restored to their completed state silently.
		// Because onLine is false, no rewards are given again.
		if(!onLine)
		{
			setLocationComplete(true);
		}
	}
	
	public void drawParkingArea(bool draw)
	{
		if(draw)
		{
			// drawCount 2 keeps the mesh shown for two more Update calls; on the third it reaches
			// -1 and is hidden, so callers must keep calling to keep it visible.
			drawCount = 2;
			wasDrawind = true;
			mrenderer.enabled = true;
		}else
		{
			mrenderer.enabled = false;

		}
	}

	internal PlayerParkingData getParkData(Vector3 position)
	{

		for(int i = 0; i < parkingAreas.Length; i++)
		{
			// Shifting the point by half the size instead of moving the rect gives a rectangle
			// centred on parkPos, matching the mesh; for width 10 at parkPos x 0, local x from -5
			// up to just under 5 is inside.
			Vector3 localPos = transform.InverseTransformPoint(position);
			Vector2 p = new Vector2(localPos.x, localPos.z);
				
			Rect parkArea = new Rect(parkingAreas[i].parkPos.x,parkingAreas[i].parkPos.z, parkingAreas[i].width,parkingAreas[i].height);

			p.x += parkArea.width*0.5f;
			p.y += parkArea.height*0.5f;

			// Returns the first containing area in array order when areas overlap.
			if(parkArea.Contains(p))
			{
				return parkingAreas[i];
			}
		}
		return null;
	}
		
	public void drawLines()
	{
	}

	void drawRect(Rect rect)
	{
		Vector3 a = new Vector3(rect.x,0, rect.y);
			
		Debug.DrawLine(transform.TransformPoint(a+RU.getRectPoint(0, rect)),transform.TransformPoint(a+RU.getRectPoint(1, rect)), RU.orange);
		Debug.DrawLine(transform.TransformPoint(a+RU.getRectPoint(1, rect)),transform.TransformPoint(a+RU.getRectPoint(2, rect)), RU.orange);
		Debug.DrawLine(transform.TransformPoint(a+RU.getRectPoint(2, rect)),transform.TransformPoint(a+RU.getRectPoint(3, rect)), RU.orange);
		Debug.DrawLine(transform.TransformPoint(a+RU.getRectPoint(3, rect)),transform.TransformPoint(a+RU.getRectPoint(0, rect)), RU.orange);
	}

	void drawRectAlt(Rect rect)
	{
		Vector3 a = new Vector3(rect.x,0, rect.y);
		
		Debug.DrawLine(transform.TransformPoint(a+RU.getRectPointAlt(0, rect)),transform.TransformPoint(a+RU.getRectPointAlt(1, rect)), RU.orange);
		Debug.DrawLine(transform.TransformPoint(a+RU.getRectPointAlt(1, rect)),transform.TransformPoint(a+RU.getRectPointAlt(2, rect)), RU.orange);
		Debug.DrawLine(transform.TransformPoint(a+RU.getRectPointAlt(2, rect)),transform.TransformPoint(a+RU.getRectPointAlt(3, rect)), RU.orange);
		Debug.DrawLine(transform.TransformPoint(a+RU.getRectPointAlt(3, rect)),transform.TransformPoint(a+RU.getRectPointAlt(0, rect)), RU.orange);
	}

	internal void resetImports()
	{
		// Fresh lists drop all earlier imports; productsOnHold is only created here, so this must
		// run before addImports.
		receivingProduction = new List<ProductionElement>();
		productsOnHold = new List<ProductionElement>();
		currentPower = startPower;
		currentReinforcementPower = startReinforcementPower;
		hasEletricEnergy = false;
	}

	public float getLocationLevel()
	{
		// Level is reinforcement power plus 0.25 per soldier plus 0.25 times (hardware+1)*3 per
		// heavy soldier, then halved and rounded. With 1, 4 soldiers, 2 heavy and 1 hardware:
		// 1+1+3 = 5, halved 2.5, and Mathf.Round gives the even 2.
		float level = currentReinforcementPower;

		level += numSoldiers * 0.25f;
		level += numHeavySoldiers * 0.25f * ((numSoldierHardware + 1) * 3);

		level *= 0.5f;

		level = Mathf.Round(level);

		return level;
	}

	List<ProductionElement> productsOnHold;

	internal bool isParkable(MapPlayerVehicle currentVehicle)
	{
		return isParkable(currentVehicle.transform.position);
	}

	internal bool isParkable(Vector3 position)
	{
		bool isParkable = false;
		// Uses the same centred-rectangle test as getParkData, but is true if any area contains
		// the position.
		for( int i = 0; i < parkingAreas.Length; i++)
		{
			Vector3 localPos = transform.InverseTransformPoint(position);
			Vector2 p = new Vector2(localPos.x, localPos.z);

			Rect parkArea = new Rect(parkingAreas[i].parkPos.x,parkingAreas[i].parkPos.z, parkingAreas[i].width,parkingAreas[i].height);
			p.x += parkArea.width*0.5f;
			p.y += parkArea.height*0.5f;

			if(parkArea.Contains(p))
			{
				isParkable = true;
			}
		}

		return isParkable;
	}

	[HideInInspector]
	public int numSoldiers = 0;

	public int numHeavySoldiers = 0;	

	LocalEnemyHardware localEnemyHardware;

	[HideInInspector]
	public int numSoldierHardware = 0;

	public void updateSoldiersList()
	{
		// Walks backwards so that RemoveAt does not skip entries; the Unity null check also drops
		// destroyed soldiers.
		for(int i = attachedSoldiers.Count-1; i>= 0;i--)
		{
			if(attachedSoldiers[i] == null || attachedSoldiers[i].isAlive == false )
			{
				attachedSoldiers.RemoveAt(i);
			}
		}
	}
	
	float soldiersListCounter = 0;
	void Update ()
	{
		soldiersListCounter -= Time.deltaTime;

		if(soldiersListCounter < 0)
		{
			// Prunes dead soldiers about every 0.45 seconds rather than every frame.
			soldiersListCounter = 0.45f; updateSoldiersList();
		}

		if (wasDrawind)
		{
			drawCount--;
			if (drawCount < 0)
			{
				wasDrawind = false;
				drawParkingArea(false);
			}else
			{
				if(mrenderer != null && mrenderer.sharedMaterials[0] != null)
				{
					// Scrolls the texture by elapsed time to animate the parking mesh. It writes
					// to the shared material and also sets the same offset on the renderer's own
					// material instance.
					Vector2 tOffset = mrenderer.sharedMaterials[0].mainTextureOffset;
					tOffset.y += Time.deltaTime;
					mrenderer.sharedMaterials[0].mainTextureOffset = tOffset;
					mrenderer.material.SetTextureOffset("_node_284", tOffset);
				}
			}
		}
	}

	internal StageScript getLocationStageScript()
	{
		return stageScript;
	}
	
	public void enterThisLocation()
	{
		// Difficulty comes from currentPower, so distribution must have run before entry for
		// energy imports to count.
		GameData.difficultyLevel = currentPower;
		GameData.getCurrentNodeName(name);
		currentLocation = this;
		
		if (boundingBox != null)
		{
			// The bounding box is hidden while inside and shown again by exitLocation.
			boundingBox.SetActive(false);
		}
	}
	
	internal void addImports(Location location)
	{
		foreach(ProductionElement production in location.exportingProduction)
		{
			// Elements that need another type to exist are parked in productsOnHold instead of
			// being received directly.
			if (production.typeToExist != ProductionElement.Type.None)
			{
				productsOnHold.Add(production);
			}else
			{
				receivingProduction.Add(production);
			}
		}
	}

	internal void addImport(ProductionElement product)
	{
		receivingProduction.Add(product);
	}
	
	public void closeProductionExportProcess()
	{
		currentReinforcementPower = startReinforcementPower;

		numSoldiers = 0;
		numHeavySoldiers = 0;

		// Offline locations destroy their enemy boids, and they stop early when there is no
		// tilemap, which skips the energy and hardware steps. Online locations count their live
		// enemies, with support soldiers counted as heavy.
		if (onLine == false)
		{
			if (tilemap == null)
			{
				return;
			}

			for (int i = 0; i < tilemap.getBoidLink().Count; i++)
			{
				if (tilemap.getBoidLink()[i].soldier == null)
				{
					continue;
				}

				if (tilemap.getBoidLink()[i].soldier.isEnemy)
				{
					Destroy(tilemap.getBoidLink()[i].gameObject);
				}
			}
		}else
		{
			for (int i = 0; i < tilemap.getBoidLink().Count; i++)
			{
				if (tilemap.getBoidLink()[i].soldier != null)
				{
					Enemy_BasePatrol enemy = tilemap.getBoidLink()[i].soldier as Enemy_BasePatrol;
					
					if(enemy != null)
					{
						if(enemy.enemySoldierCategory == Enemy_BasePatrol.EnemySoldierCategory.support)
						{
							numHeavySoldiers ++;
						}else
						{
							numSoldiers ++;						
						}
					}
				}
			}
		}

		// currentPower is not reset here, so each call adds again; with startPower 1 after
		// resetImports, two Energy imports give 1+2+2 = 5.
		for (int i = 0; i < receivingProduction.Count; i++)
		{
			if (receivingProduction[i].type == ProductionElement.Type.Energy)
			{
				hasEletricEnergy = true;
				currentPower += startPower * 2;

			}else if (receivingProduction[i].type == ProductionElement.Type.Reinforcement)
			{
				// Reinforcement with zero or negative intensity still counts as 1.
				if (receivingProduction[i].intensity <= 0)
				{
					currentReinforcementPower +=1;
				}
				else
					currentReinforcementPower += receivingProduction[i].intensity;
			}
		}

		// Exporting energy marks the location as powered but adds no power.
		for (int i = 0; i < exportingProduction.Length; i++)
		{
			if (exportingProduction[i].type == ProductionElement.Type.Energy)
			{
				hasEletricEnergy = true;		
			}
		}

		if(stageScript != null)
		{
			// The stage script receives the reinforcement total before electric status and
			// hardware are refreshed.
			stageScript.setReinforcementPower(currentReinforcementPower);
		}

		updateEletricEnergyStatus(hasEletricEnergy);
		refreshHardwareData();
	}

	void updateEletricEnergyStatus(bool hasEletricEnergy)
	{
		if (locationEletricGrid != null)
		{
			locationEletricGrid.updateEnergyStatus(hasEletricEnergy);
		}
	}

	void refreshHardwareData()
	{

		// Collects every non-null enemy item from the upgrade packs of both received and exported
		// production, keeping duplicates. The count feeds getLocationLevel.
		numSoldierHardware = 0;
		
		List<ItemID> outList = new List<ItemID>();

		for(int i = 0; i < receivingProduction.Count;i++)
		{
			if(receivingProduction[i].itemSlot != null)
			{
				
				UpgradePack packA = receivingProduction[i].itemSlot.GetComponent<UpgradePack>();
				
				if(packA == null){continue;}
			
				for(int j = 0; j < packA.EnemyPack.Count;j++)
				{
					ItemID item = packA.EnemyPack[j];
					
					if(item != null)
					{
						outList.Add(item);
					}
				}
			}
		}
		
		

		for(int i = 0; i < exportingProduction.Length;i++)
		{
			if(exportingProduction[i].itemSlot == null){continue;}

			UpgradePack packA = exportingProduction[i].itemSlot.GetComponent<UpgradePack>();
			
			if(packA == null){continue;}
		
			for(int j = 0; j < packA.EnemyPack.Count;j++)
			{
				ItemID item = packA.EnemyPack[j];
				
				if(item != null)
				{
					outList.Add(item);
				}
			}
		}
		
		EnemyHardware.loadEnemyCurrentEquipment(localEnemyHardware, outList);
		numSoldierHardware = outList.Count;

		if (tilemap == null)
		{
			return;
		}

		// After the equipment list is loaded, every boid carrying an Enemy_BasePatrol is rearmed
		// with it.
		for (int i = 0; i < tilemap.getBoidLink().Count; i++)
		{
			Enemy_BasePatrol enemy = tilemap.getBoidLink()[i].GetComponent<Enemy_BasePatrol>();

			if (enemy != null)
			{
				localEnemyHardware.armSoldier(enemy);
			}
		}
	}

	internal int alarms = 0;

	public void exitLocation()
	{
		// A completed mission takes the location offline and recalculates power nodes before the
		// stage is disabled.
		if(stageScript.missionWasComplete)
		{	 
			onLine = false;
			
			WorldTravelSystem.recalculatePowerNodes();

			if (stageScript.GetComponent<SS_LocationBase>() != null)
			{
				stageScript.GetComponent<SS_LocationBase>().triggerDisableOperation();
			}
		}

		if (boundingBox != null)
		{
			boundingBox.SetActive(true);
		}

		stageScript.disable();

		// The flag set by a non-immediate setLocationComplete is used once here and then cleared.
		if (recalculateDistributionSystemOnExit == true)
		{
			recalculateDistributionSystemOnExit = false;
			WorldSection.currentSection.initDistributionSystem(true);
		}

	}

	void OnDrawGizmos()
	{
	}

	public string getLocationInfo()
	{
		string infoString = "<color=white>";

		// A null export array is replaced with an empty one so the loops below can run.
		if(exportingProduction == null)
		{
			exportingProduction = new ProductionElement[0];
		}

		if(exportingProduction.Length > 0)
		{
			infoString += "\nExports:\n";
		}

		for(int i = 0; i < exportingProduction.Length;i ++)
		{
			infoString += "-"+exportingProduction[i].type+"\n";
		}

		if(receivingProduction.Count > 0)
		{
			infoString += "\nReceives:\n";
		}

		for(int i = 0; i < receivingProduction.Count;i ++)
		{
			infoString += "-"+receivingProduction[i].type+"\n";
		}

		infoString+="</color>";

		return infoString;

	}
	
	GUIStyle guiStyle = new GUIStyle();
	void OnDrawGizmosSelected()
	{
		showLocationInfo();

		// Four green crosses one unit apart along x, one unit above the world spawn point.
		Vector3 spawnWorldPos = spawnPos+transform.position;
		RU.drawCross(spawnWorldPos + Vector3.right*1 + Vector3.up, Color.green);
		RU.drawCross(spawnWorldPos + Vector3.right*2 + Vector3.up, Color.green);
		RU.drawCross(spawnWorldPos + Vector3.right*3 + Vector3.up, Color.green);
		RU.drawCross(spawnWorldPos + Vector3.right*0 + Vector3.up, Color.green);

		for (int j = 0; j < parkingAreas.Length; j++)
		{
			if (parkingAreas[j].parkingLine.Length > 1)
				for (int i = 1; i < parkingAreas[j].parkingLine.Length; i++)
				{
					// Parking line points are added to the world position without TransformPoint.
					Vector3 lineA = transform.position + parkingAreas[j].parkingLine[i - 1];
					Vector3 lineB = transform.position + parkingAreas[j].parkingLine[i];
					
					Debug.DrawLine(lineA, lineB, Color.cyan);
				}

			Vector3 a = parkingAreas[j].parkPos;

			Rect rect = new Rect(parkingAreas[j].parkPos.x, parkingAreas[j].parkPos.y, parkingAreas[j].width,parkingAreas[j].height);

			Gizmos.color = Color.gray;
			
			Gizmos.DrawLine(transform.TransformPoint(a+RU.getRectPoint(0, rect)),transform.TransformPoint(a+RU.getRectPoint(1, rect)));
			Gizmos.DrawLine(transform.TransformPoint(a+RU.getRectPoint(1, rect)),transform.TransformPoint(a+RU.getRectPoint(2, rect)));
			Gizmos.DrawLine(transform.TransformPoint(a+RU.getRectPoint(2, rect)),transform.TransformPoint(a+RU.getRectPoint(3, rect)));
			Gizmos.DrawLine(transform.TransformPoint(a+RU.getRectPoint(3, rect)),transform.TransformPoint(a+RU.getRectPoint(0, rect)));
		}

		if (parkingAreas.Length > 0)
		{
			// The parking mesh is rebuilt each time the gizmos are drawn with the object selected.
			Generate();
		}
	}
	
	public void showLocationInfo()
	{
		guiStyle.richText = true;
		string infoString = getLocationInfo();
	}
}
