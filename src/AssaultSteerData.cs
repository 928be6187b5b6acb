/*
 * Serializable spawn settings for one enemy group: compass location, enemy type, prefab choices,
 * distance and chance. iniciar turns the location into spawnArea, a 15×15 Rect whose corner is
 * moved by dis along x and y.
 */
using UnityEngine;

[System.Serializable]
public class AssaultSteerData{
    public enum SpawnAreaLocation{South = 0, Southwest, West, Northwest, North, Northeast, East, Southeast};

    public enum EnemyType{Assault = 0, Drop, BikeBomb};
    public AssaultSteerData.SpawnAreaLocation spawnAreaLocation;
    internal Rect spawnArea;
    public AssaultSteerData.EnemyType enemyType;

    public Vector2 miscValue;
    public GameObject[] tipos;

	public float dis = 45f;
	public float chance = 100f;
	/// <summary>
	/// Has to be called before spawnArea is read, because spawnArea stays a zero Rect until then.
	/// With dis 45, Southwest gives Rect(-45, 45, 15, 15). South and North move only x (negative
	/// and positive), and West and East move only y (positive and negative).
	/// </summary>
	public void iniciar () {
		if(spawnAreaLocation == SpawnAreaLocation.South) {
			spawnArea = new Rect(-dis, 0, 15, 15);
		}
		else if(spawnAreaLocation == SpawnAreaLocation.Southwest) {
			spawnArea = new Rect(-dis, dis, 15, 15);
		}
		
		else if(spawnAreaLocation == SpawnAreaLocation.West) {
			spawnArea = new Rect(0, dis, 15, 15);
		}
		
		else if(spawnAreaLocation == SpawnAreaLocation.Northwest) {
			spawnArea = new Rect(dis, dis, 15, 15);
		}
		
		else if(spawnAreaLocation == SpawnAreaLocation.North) {
			spawnArea = new Rect(dis, 0, 15, 15);
		}
		
		else if(spawnAreaLocation == SpawnAreaLocation.Northeast) {
			spawnArea = new Rect(dis, -dis, 15, 15);
		}
		
		else if(spawnAreaLocation == SpawnAreaLocation.East) {
			spawnArea = new Rect(0, -dis, 15, 15);
		}
		
		else if(spawnAreaLocation == SpawnAreaLocation.Southeast) {
			spawnArea = new Rect(-dis, -dis, 15, 15);
		}
	}
}
