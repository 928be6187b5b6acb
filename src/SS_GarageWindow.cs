using UnityEngine;

public class SS_GarageWindow : StageScript
{
	const string modulesPath = "GameData/turrets/weaponModules/";

	//a saved turret module goes onto a turret the vehicle already carries
	public static void addModuleFromInstalledData(GameObject turret, InstalledTurretData itd, MapPlayerVehicle vehicle)
	{
		GameObject module = Resources.Load(modulesPath + itd.turretName) as GameObject;
		if (module == null)
		{
			Debug.Log("garage: no turret module named " + itd.turretName + " for " + vehicle.name);
			return;
		}
		turret.GetComponent<BaseTurret>().addWeaponModule(module);
	}

	//a saved turret where the vehicle has none: a tripod base is installed at the saved place and armed with the module
	public static void addTurretFromInstalledData(InstalledTurretData itd, MapPlayerVehicle vehicle)
	{
		GameObject turret = Instantiate(Resources.Load(modulesPath + "Tripod Base")) as GameObject;
		BaseTurret baseTurret = turret.GetComponent<BaseTurret>();
		turret.layer = LayerData.layerTurret;

		PlayerBase playerBase = vehicle.playerBase;
		TilemapData tilemap = playerBase != null ? playerBase.getMainTilemap() : null;
		Transform parent = (tilemap != null && tilemap.transform.parent != null) ? tilemap.transform.parent : vehicle.transform;

		turret.transform.SetParent(parent, false);
		turret.transform.localPosition = new Vector3(itd.position.x, itd.position.y, itd.position.z);
		if (tilemap != null)
		{
			turret.transform.rotation = tilemap.transform.rotation;
			baseTurret.tilemapData = tilemap;
			Tiledata tile = playerBase.getNearestFreeTileL(turret.transform.position, 4);
			if (tile != null)
			{
				baseTurret.currentTile = tile;
				tile.installedTurret = turret;
			}
		}

		addModuleFromInstalledData(turret, itd, vehicle);
	}
}
