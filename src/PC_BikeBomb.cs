/*
 * Drives an enemy bike that carries a bomb toward the player's vehicle. Once a second it checks
 * whether that vehicle's nearest boid is within dropDistance, and if so throws the bomb onto the
 * terrain near the player. After the drop the bike flees and is destroyed once it is more than 45
 * units away, or after 7 seconds. Killing it before the drop destroys the carried bomb instead.
 */
using UnityEngine;
public class PC_BikeBomb : VehicleBehaviour
{

    public GameObject bomb;
    public GameObject flyingDriver;
    private bool droped = false;
    public KillRegister killRegister;
    public float dropDistance = 16f;
    public override void Awake()
    {
        base.Awake();
        flyingDriver.SetActive(false);			// objeto de piloto
    }

    public override void Start()
    {
        base.Start();
    }

    public override void updateGeneral()
    {
        base.updateGeneral();

    }

    private float soldierchecktime = 1f;
    public override void updateRoadCombat()
    {
        base.updateRoadCombat();
        // Once the bomb is dropped, the bike only runs away and the standard road combat update is
        // skipped.
        if (droped)
        {
            Flee(MapPlayerVehicle.currentVehicle.transform.position);
            if (RU.Dis(transform.position, MapPlayerVehicle.currentVehicle.transform.position) > 45)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            checkForBombThrow();
            updateRoadCombatStandard();
        }
    }

    private void checkForBombThrow()
    {
        if (droped) { return; }
        // Counts down so the distance check runs at most once per second instead of every frame.
        soldierchecktime -= Time.deltaTime;
        if (soldierchecktime < 0)
        {
            soldierchecktime = 1; // refresh time
            Vector3 playerPos = MapPlayerVehicle.currentVehicle.transform.position;
            Vector3 dir = (playerPos - transform.position);
            float dist = dir.magnitude;
            float nd = MapPlayerVehicle.currentVehicle.getNearestBoidDis(transform.position);
            if (nd< dropDistance)
            {
                dropTheBomb(playerPos);
            }
        }
    }

    private void dropTheBomb(Vector3 pos)
    {
        if (droped) return;
        
        droped = true;
        Destroy(gameObject, 7f);
        Vector3 bombPutPos = MainGame.getBaseTilemapData().getTerrainPosition(pos);
        // With int arguments Random.Range excludes the maximum, so each offset is -1 or 0.
        bombPutPos.x +=Random.Range(-1,1);
        bombPutPos.z +=Random.Range(-1,1);
        bomb.GetComponent<ArcThrow>().initArcBullet(bombPutPos);
		// Reparenting detaches the bomb from the bike, so the bike's delayed Destroy does not take
		// the bomb with it.
		bomb.transform.parent = PlayerBase.getPlayerBase().transform;
		bomb.AddComponent<Rigidbody>();
        PlayerBase.registerEnemyPlantedBomb(bomb);
        // Clearing the reference makes gotKilled skip the bomb branch once the bomb has left the
        // bike.
        bomb = null;
    }

    public override void gotKilled()
    {
		if (bomb != null)
		{
			GetComponent<BoxCollider>().enabled = false;
        bomb.GetComponent<ArcThrow>().destroyOnEnemyHands(gameObject);
		}
        flyingDriver.SetActive(true);
        base.gotKilled();
		killRegister.forceBodyCount();
    }
    public override void charWasDamaged()
    {
        base.charWasDamaged();
    }
	
	internal void getNewWeapon(GameObject g)
	{
		// Puts the new weapon where the current bomb sits and replaces it. bomb must still be set,
		// so this works only before the drop.
		g.transform.position = bomb.transform.position;
		g.transform.rotation = bomb.transform.rotation;
		g.transform.parent = bomb.transform.parent;
		Destroy(bomb);
		bomb = g;
	}
}
