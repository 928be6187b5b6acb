/*
 * Spreads a fire over terrain tiles in waves and damages the characters standing in it. Start runs
 * a grid flood fill from the object's position: each wave steps one tileSize along the four axis
 * directions, raycasts down to terrain and records the hit point with its wave number, skipping
 * surfaces tagged RoadTerrain. Update then spawns the recorded fires one wave at a time, half a
 * second apart, and damages the characters registered through add once per second. The object
 * destroys itself on any frame where no spawned fire object is left.
 */
using UnityEngine;
using System.Collections.Generic;

public class MolotovSpread : Damageable {

	public GameObject fireObject;
	List<Vector3> closedList = new List<Vector3>();
	List<Vector3> currentList = new List<Vector3>();
	List<Vector3> nextList = new List<Vector3>();

	/// <summary>
	/// Each entry holds a hit point in xyz and the wave that found it in w, with -1 for the start
	/// tile. pList holds the terrain transform that was hit at the same index.
	/// </summary>
	List<Vector4> fireList = new List<Vector4>();
	List<Transform> pList = new List<Transform>();

	int lastI;

	float interv;

	public int iterations = 4;
	public float tileSize = 1.5f;

	float indmgt;
	
	bool tryFireOnThis(Vector3 p, int i) {
		RaycastHit hit;
		// The ray starts 3.7 above the point and reaches 6 down, so terrain from about 2.3 below
		// to 3.7 above the point is found.
		if (Physics.Raycast(p + Vector3.up * 3.7f, Vector3.down, out hit, 6f, 1 << LayerData.layerTerrain)) {
			if (hit.transform.tag == "RoadTerrain") {
				return false;
			}
			fireList.Add(new Vector4(hit.point.x, hit.point.y, hit.point.z, i));
			pList.Add(hit.transform);
			return true;
		}
		return false;
	}

	List<Vector3> inc = new List<Vector3>();

	void Start () {
		inc.Add(new Vector3(tileSize, 0, 0));
		inc.Add(new Vector3(-tileSize, 0, 0));

		inc.Add(new Vector3(0, 0, tileSize));
		inc.Add(new Vector3(0, 0, -tileSize));

		currentList.Add(transform.position);
		closedList.Add(transform.position);

		tryFireOnThis(transform.position, -1);

		for (int n = 0; n < iterations; n++) {
			for (int i = currentList.Count - 1; i >= 0; i--) {
				for (int j = 0; j < inc.Count; j++) {
					Vector3 p = currentList[i] + inc[j];

					if (posIsOnClosedList(p)) {
						continue;
					}
					if (tryFireOnThis(p, n)) {
						nextList.Add(p);
					}
					// A position is closed even when no fire was placed there, so a road or a gap
					// is never retried and the spread cannot pass through it.
					closedList.Add(p);
				}
			}

			// Tiles lit in this wave become sources for the next wave. Older tiles stay in
			// currentList, but all their neighbours are already closed.
			for (int i = nextList.Count - 1; i >= 0; i--) {
				currentList.Add(nextList[i]);
			}
			nextList = new List<Vector3>();
		}
	}

	bool posIsOnClosedList(Vector3 p) {
		for (int i = 0; i < closedList.Count; i++) {
			if (closedList[i].x == p.x) {
				if (closedList[i].y == p.y) {
					if (closedList[i].z == p.z) {
						return true;
					}
				}
			}
		}
		return false;
	}

	void Update () {
		indmgt += Time.deltaTime;

		// Damages every character registered during the last second and drops destroyed ones. The
		// list is then cleared, so only characters that add registers again are hit next time.
		if (indmgt > 1) {
			for (int i = chars.Count -1; i >= 0; i--) {
				if (chars[i] == null) {
					chars.RemoveAt(i);
					continue;
				}
				chars[i].GetComponent<BaseChar>().getDamage(this);
			}
			indmgt = 0;
			chars.Clear();
		}
		createFireLoop();

		int counter = 0;
		for (int i = 0; i < fires.Count; i++) {
			if (fires[i] != null) {
				counter++;
			}
		}
		if (counter == 0) {
			Destroy(gameObject);
		}
	}

	List<GameObject> fires = new List<GameObject>();
	List<GameObject> chars = new List<GameObject>();

	bool stp;

	void createFireLoop() {
		interv -= Time.deltaTime;
		if (stp) {
			return;
		}
		if (interv < 0) {
			// The scan resumes at fires.Count, the first entry not yet spawned. Entries are stored
			// in wave order, so a later wave than lastI advances lastI and waits 0.5 s. For
			// example, waves -1 and 0 spawn on the first frame and wave 1 half a second later.
			for (int i = fires.Count; i < fireList.Count; i++) {
				if (fireList[i].w > lastI) {
					lastI++; interv = .5f;
					return;
				} else {
					GameObject go = Instantiate(fireObject, new Vector3(fireList[i].x, fireList[i].y, fireList[i].z), Quaternion.identity);
					go.transform.parent = pList[i];
					fires.Add(go);
					go.GetComponent<FireTile>().getMain(this);
				}
			}
			// This is reached only after every entry has spawned, and stp ends any further
			// scanning.
			stp = true;
		}
	}

	internal void add(Collider other) {
		if (!chars.Contains(other.gameObject)) {
			chars.Add(other.gameObject);
		}
	}

	internal void remove(Collider other) {
	}
}
