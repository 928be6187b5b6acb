/*
 * A stage script that brings in a helicopter, holds it in place and sends it away. Start records
 * the placed helicopter position as the end point and lifts it 30 units to start from. In state 0
 * it approaches until within 2 units, in state 1 it keeps easing toward the end point, and
 * closeShop sets state 2, which flies it back up and sets isDone once within 3.5 units of the
 * start. audioState moves from the arrival clip to a looping hover clip once arrival finishes, and
 * closeShop plays the exit clip.
 */
using UnityEngine;

public class StageShop : StageScript {
    public GameObject hely;
    Vector3 endPos, initialPos;

    float helyTimeCount;
    public int state;

    public AudioClip hely_in;
    public AudioClip hely_stay;
    public AudioClip hely_exit;
    int audioState;
    


    public override void init() {
        base.init();
        isDone = false;
        introduceShop();       
        hely.SetActive(true);
    }

    public void rewardsScreenWasClosed() {
        
    }
    private void introduceShop() {
        GetComponent<AudioSource>().clip = hely_in;
        GetComponent<AudioSource>().Play();
        audioState = 0;

        state = 0;
    }
    public void zoomOnShop() {
    }
    public void zoomOnPlacement() {
    }

    public override void Start () {
        base.Start();        
        endPos = hely.transform.position;
        hely.transform.Translate(0, 30, 0);
        initialPos = hely.transform.position;
	}
    public void closeShop() {
        state = 2;
        GetComponent<AudioSource>().clip = hely_exit;
        GetComponent<AudioSource>().loop = false;
        audioState = 2;
        GetComponent<AudioSource>().Play();
    }

    public override void Update() {
        if (audioState == 0) {
            if (!GetComponent<AudioSource>().isPlaying) {
                audioState = 1;
                GetComponent<AudioSource>().clip = hely_stay;
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().Play();
            }
        }
        else if (audioState == 2) {
            // Keeps looping switched off while the exit clip plays.
            GetComponent<AudioSource>().loop = false;
        }

        base.Update();
        if (state == 0) {
            float dist = Vector3.Distance(hely.transform.position, endPos);
            if (dist >= 2f) {
                // Lerp with Time.deltaTime covers a fraction of the remaining distance each frame,
                // so the motion slows as it nears. For example, 30 units away at 60 fps it moves
                // about 0.5 units that frame.
                hely.transform.position = Vector3.Lerp(hely.transform.position, endPos, Time.deltaTime);

            }
            else {
                state = 1;
            }

        }
        else if (state == 1) {
            hely.transform.position = Vector3.Lerp(hely.transform.position, endPos, Time.deltaTime);
        }
        else if (state == 2) {
            hely.transform.position = Vector3.Lerp(hely.transform.position, initialPos, Time.deltaTime);
            float dist = Vector3.Distance(hely.transform.position, initialPos);
            if (dist <= 3.5f) {
                // Deactivates the shop object and then flags it done, which lets StageManag
                // advance.
                gameObject.SetActive(false);
                isDone = true;
            }
        }
    }
}
