/*
 * Animates a drop helicopter: it descends from above its placed position, delivers its
 * DutyCommando passengers, then climbs 30 units and destroys itself. The audio follows its own
 * track: the arrival clip plays first, then a looping hover clip once that finishes, then the exit
 * clip on departure. Passengers have their boids disabled at Start and re-enabled when
 * makeADelivery lets them jump. On arrival reachedDestiny is set, and delivery happens there only
 * when autoExit is on. exitAllowed is read only in the hovering state.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropHely : MonoBehaviour {

    Vector3 endPos;
    public int state;
    public MainGame mainGame;
    public bool reachedDestiny;
    float count;
    Vector3 initialPos;

    public AudioClip hely_in;
    public AudioClip hely_stay;
    public AudioClip hely_exit;

    int audioState;
    public List<DutyCommando> soldiers = new List<DutyCommando>();
    public bool autoExit = true;
    public bool jumpKind;
    public float jumpDistance = -7;

    public bool exitAllowed;


    void Awake() {
        // The placed position becomes the landing target before the helicopter is moved 20 units
        // along its local up axis to start the descent.
        endPos = transform.position;
        transform.Translate(0, 20, 0);

        
        GetComponent<AudioSource>().clip = hely_in;
        GetComponent<AudioSource>().Play();
        audioState = 0;
        state = 0;
    }

    void Start() {
        // Null entries are skipped here; passengers must stay boid-disabled until makeADelivery
        // turns them back on.
        for (int i = 0; i < soldiers.Count; i++) {
            if (soldiers[i] != null) {
                soldiers[i].boid.working = false;
                soldiers[i].boid.enabled = false;
                Debug.Log("boid false work: "+soldiers[i].name);


            }
        }
    }
	
	void Update () {
        // Once the arrival clip stops playing, audioState 1 prevents this switch from repeating
        // every frame.
        if (audioState == 0 && GetComponent<AudioSource>().isPlaying == false) {
            audioState = 1;
            GetComponent<AudioSource>().clip = hely_stay;
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }

	    if (state == 0) {
            float dist = Vector3.Distance(transform.position, endPos);
            if (dist >= 0.2f) {
                // Lerping from the current position by 2*deltaTime closes a fixed fraction of the
                // remaining gap each frame, so the descent slows near the target. The 0.2
                // threshold ends it, because the gap otherwise only shrinks toward zero.
                transform.position = Vector3.Lerp(transform.position, endPos, 2* Time.deltaTime);
            }
            else {
                reachedDestiny = true;
                if (autoExit) {
                    for (int i = 0; i < soldiers.Count; i++) {
                        soldiers[i].gameObject.SetActive(true);
                        Debug.Log("grab on the choppa!");
                        Debug.Break();
                    }
                    makeADelivery();
                    state = 1;
                }
            }
        }
        else if (state == 1) {
            // Only null slots count as out. Soldiers removed by makeADelivery are gone from the
            // list, so once every one is removed the count of 0 meets the list size of 0 and the
            // climb can start.
            int soldiersOut = 0;
            for (int i = 0; i < soldiers.Count; i++) {
                if (soldiers[i] != null) {
                    //active but inside copa
                    Debug.Log("here break");
                    Debug.Break();
                
                }
                else {
                    //ok, we are not in there
                    soldiersOut += 1;
                }
            }
            if (soldiersOut >= soldiers.Count) {
                if (autoExit || exitAllowed) {
                    // The exit target is 30 units above the landing point. initialPos and count
                    // restart the interpolation for state 2.
                    endPos.y += 30;
                    state = 2;
                    count = 0;
                    initialPos = transform.position;
                    GetComponent<AudioSource>().clip = hely_exit;
                    GetComponent<AudioSource>().loop = false;
                    audioState = 2;

                    GetComponent<AudioSource>().Play();
                }
            }
        }
        else if (state == 2) {
            // Interpolating from the fixed start by count*0.25 reaches the end after 4 seconds
            // (count 4 gives t = 1). Lerp clamps t, so the helicopter then sits at endPos and the
            // distance check destroys it.
            transform.position = Vector3.Lerp(initialPos, endPos, count *0.25f);
            count += Time.deltaTime;

            float dist = Vector3.Distance(transform.position, endPos);
            if (dist <= 0.2f) {
                Destroy(gameObject);
            }

        }
	}
    public void makeADelivery() {
        // Walks the list backwards because RemoveAt shifts later entries. Each soldier is planted
        // on the base, jumps out with offset (0, 0, jumpDistance), gets its boid back and is
        // removed. With jumpKind false, nobody is removed.
        for (int i = soldiers.Count - 1; i >= 0; i--) {
            Debug.Log("here break");
            Debug.Break();
            if (jumpKind) {
                CommandoControl.instance.plantOnBase(soldiers[i], false);
                soldiers[i].jumpOutOfTheChoppa(new Vector3(0,0,jumpDistance));
                soldiers[i].boid.enabled = true;
                soldiers.RemoveAt(i);
            }
        }
    }

    internal void getGameRef(MainGame mainGame) {
        this.mainGame = mainGame;
    }
}
