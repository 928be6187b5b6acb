/*
 * Serializable record of a player's save state: money, progress counters, the last vehicle used
 * per terrain, squad and roster names, owned and equipped items, world and vehicle data, installed
 * turrets and shop stock.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayerData
{
    public float money;
    public int startWorldIndex;

    public VehicleData lastVehicle;

    public VehicleData lastGroundVehicle;
    public VehicleData lastWaterVehicle;
    public VehicleData lastSwampVehicle;
    internal string startWorldName;
    internal float totalPlayTime;
    public int enemyCasualties;


    public string dados1 = "nada nao";
    public int idade = 33;

    public List<string> currentSquad = new List<string>();
    public List<string> currentRooster = new List<string>();

    /// <summary>
    /// Equip slots are fixed-size arrays: 4 weapons, 4 equipment and 2 consumables. Their entries
    /// stay null until set, while the owned items are open-ended lists of names.
    /// </summary>
    public string[] currentWeapons = new string[4];
    public List<string> weapons = new List<string>();

    public string[] currentEquipment = new string[4];
    public List<string> equipment = new List<string>();

    public string[] currentConsumables = new string[2];
    public List<string> turrets = new List<string>();

    public List<ConsumableData> consumables = new List<ConsumableData>();

    
    /// <summary>
    /// Defaults to true for a fresh `PlayerData`.
    /// </summary>
    public bool newMapData = true;
    public List<WorldData> worldData = new List<WorldData>();
    
    public List<VehicleData> vehiclesData = new List<VehicleData>();

    public List<InstalledTurretData> installedTurretsList = new List<InstalledTurretData>();

    public string startLocationName = string.Empty;
    internal string lastPlayTime = string.Empty;

    //armory
    public List<string> onSale_weapons = new List<string>();
    public List<string> onSale_consumables = new List<string>();
    public List<string> onSale_turrets = new List<string>();


}
