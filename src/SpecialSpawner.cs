using UnityEngine;

public class SpecialSpawner : MonoBehaviour {
	public GameObject spawnObj;//what the discharge throws
}
