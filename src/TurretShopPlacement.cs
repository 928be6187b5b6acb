using UnityEngine;

/// <summary>
/// Keeps one soldier manning the turret, respawning at spawnPoint while numSoldiersLeft lasts.
/// </summary>
public class TurretShopPlacement : MonoBehaviour {
	public GameObject turret;
	/// <summary>
	/// The soldier that sits and fire on turret.
	/// </summary>
	public GameObject soldierPrefab;	
	private GameObject turretSoldier;
	public bool turretAvailableToHeroes;
	/// <summary>
	/// Where soldier will appear after considers dead.
	/// </summary>
	public GameObject spawnPoint;
	public TilemapData tilemap;

	public float replacementTime = 2;
	private float interval = 2;

	/// <summary>
	/// How many turret extra soldiers left?
	/// </summary>
	public int numSoldiersLeft = 20;

	private bool b;
	private float f = 0.5f;

	private bool issuedReplacement;
	private bool usingTurret = true;
	private bool usingKeyObject;
	private DutyCommando soldat;

	void Awake(){
		// The first soldier is created here and does not draw from numSoldiersLeft.
		turretSoldier = Instantiate (soldierPrefab);
		soldat = turretSoldier.GetComponent<DutyCommando>();
	}

	void buyTurret(){
		RU.Log("Deprecated");
	}

	void Start (){				
		buyTurret();			
		tilemap.plantSoldierOnBoid(soldat);		 
		turretSoldier.transform.position = spawnPoint.transform.position;
		turretSoldier.SetActive(true);		
		// Waits 1 second before ordering the soldier to the turret.
		Invoke("sendSoldierToMountTurret",1);		
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(transform.position, new Vector3(5, 5, 5));
		Gizmos.DrawWireCube(transform.position, new Vector3(5.5f, 5.5f, 5.5f));
		Gizmos.DrawWireCube(transform.position, new Vector3(7, 7, 7)); //arbitrary
	}

	void Update () {					
		// Unity's null check also catches a destroyed soldier. The first frame only arms the
		// timer, so with replacementTime 2 a new soldier appears after about 2 s.
		if(turretSoldier==null){
			if(!issuedReplacement){
				issuedReplacement = true;
				interval = replacementTime;
			} else {
				/// "Megamen style" soldier appearance. Reasumption of the cycle
				/// [death] -> [replacement in some seconds but with this
				/// competence] -> [got for the turret and becomes busy]				
				interval -= Time.deltaTime;
				if(interval < 0){
					interval = replacementTime;					
					//Not have enough reserve?!
					if(numSoldiersLeft <= 0){
						return;
					}
					numSoldiersLeft--;					
					issuedReplacement = false;
					turretSoldier = Instantiate (soldierPrefab);
					soldat = turretSoldier.GetComponent<DutyCommando>();
					tilemap.plantSoldierOnBoid(soldat);					
					turretSoldier.transform.position = spawnPoint.transform.position;
					turretSoldier.SetActive(true);					
					Invoke("sendSoldierToMountTurret",1);		
				}
			}
		}
	}//void

	public void sendSoldierToMountTurret ()
	{
		if (turretSoldier == null) {
			return;
		}
		if (soldat.isAlive) {
			//Stop update from regenerating path, and sets a near distance from stopping.

			soldat.GetComponent<TilemapBoid> ().usePathRegen = false;						
			soldat.GetComponent<Enemy_BasePatrol> ().invokeMarch ();
			soldat.GetComponent<TilemapBoid> ().minlDistToFinalPath = 0.5f;
			if (usingTurret) {
				soldat.GetComponent<Enemy_BasePatrol> ().getTurretOrder (new EnemyTurretData (turret.transform.GetComponent<BaseTurret> (), null));
			} else {
				soldat.goToPath (tilemap.getPathFromWorldPos (soldat.getInitPos (), turret.transform.position));
			}			
		}
	}

}
