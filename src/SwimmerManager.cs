/*
 * Releases a batch of river swimmers one at a time and sends each toward a commando. dropSwimmers
 * sets how many swimmers to release and the gap between them. Update counts that gap down and
 * calls sendNewOne each time it runs out. sendNewOne spawns a swimmer at the spawn point,
 * registers it with the tilemap and hands it a target from requestNewTarget. Targets are ranked by
 * path length from this object, and the ranking is reused for five seconds.
 */
using UnityEngine;

public class SwimmerManager : MonoBehaviour {
	private int NumSwimmersToRelease;
	public float intervalBetween = 1f;
	/// <summary>
	/// Starts at zero, so the first swimmer spawns on the first frame after dropSwimmers. A later
	/// batch first waits out whatever is left of the gap.
	/// </summary>
	private float currentInterval;
	private Enemy_RiverSwimmer soldato;
	internal TilemapData tilemap;
	public GameObject swimmerPrefab;
	public GameObject swimmerSpawnPoint;
	private DutyCommando dc;
	// Use this for initialization
	void Start () {
	tilemap = GameObject.Find("_PlayerBase").GetComponent<TilemapData>();
	}
	public float DistanceRatioToGroup =7f;
	public void dropSwimmers (int numSwimmers, float interval){
		NumSwimmersToRelease = numSwimmers;
		intervalBetween = interval;
	}
	void sendNewOne(){
		GameObject go = Instantiate (swimmerPrefab );
		go.transform.position = swimmerSpawnPoint.transform.position;
		soldato = go.GetComponent<Enemy_RiverSwimmer>();
		
		tilemap.plantSoldierOnBoid(soldato);
		DutyCommando  target = requestNewTarget();
		soldato.getTarget(target, this);
	}
	private int[] dist = new int[4];
	private int[] indexOrder= new int[4];
	private int[] indexDistance= new int[4];
	private int possibleTargets;
	
	internal DutyCommando requestNewTarget(){
		if(requestTimer < 0){
			requestTimer = 5f ;
			recalculatePriorities();
		}
		// Random.Range on ints excludes the upper bound, so only the first possibleTargets entries
		// of indexOrder can be picked.
		int pos = Random.Range(0, possibleTargets);
		return CommandoControl.instance.comandos[indexOrder[pos]];
	}
	float requestTimer = -2f;
	private void recalculatePriorities(){
		possibleTargets = 0;
		int activeComandos = 0;
		for (int i = 0; i < CommandoControl.instance.comandos.Length; i++) {
			dc = CommandoControl.instance.comandos[i];
			if (dc == null || !dc.isAlive) {
				dist[i] = 999;
			} else {
				activeComandos ++;
				dist[i] = tilemap.getPathFromWorldPos(transform.position, dc.transform.position).Count;
			}
		}
		// Selection sort by path length. Each pass takes the smallest entry below 995 and
		// overwrites it with 1100. Dead or missing commandos hold 999 and are never picked, so
		// once only they remain, a pass records index 0 with distance 995.
		for (int j = 0; j < dist.Length; j++) {
			int minor = 995;
			int index = 0;
			for (int i = 0; i < dist.Length; i++) {
				if(dist[i] < minor){
					minor = dist[i];
					index = i;
				}
			}
			indexOrder[j] = index;
			indexDistance[j] = minor;
			dist[index] = 1100;
		}
		possibleTargets = 1;
		// Counts the nearest target plus every other one within DistanceRatioToGroup steps of it.
		// Example: lengths 10, 14 and 20 plus one dead slot sort to 10, 14, 20, 995. With a value
		// of 7 only 14 is below 17, so possibleTargets is 2.
		for (int i = 1; i < indexDistance.Length; i++) {
			if(indexDistance[i] < indexDistance[0] + DistanceRatioToGroup){
				possibleTargets ++;
			}
		}
	}
	// Update is called once per frame
	void Update () {
		requestTimer -= Time.deltaTime;
	if(NumSwimmersToRelease > 0){
			currentInterval -= Time.deltaTime;
			if(currentInterval < 0){
				sendNewOne();
				NumSwimmersToRelease --;
				currentInterval = intervalBetween;
			}
	}
	}
}
