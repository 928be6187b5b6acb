/*
 * Moves this object down from 30 units above its placed position and back up again, with matching
 * sounds. Start records the resting position and lifts the object. introduceShop starts the
 * descent with the arrival clip, which Update swaps for a looping hover clip once it ends.
 * closeShop plays the exit clip while Update raises the object and deactivates it near the top.
 */
using UnityEngine;

public class Shop_Hely : MonoBehaviour {
	public GameObject hely;

	Vector3 endPos;
	Vector3 initialPos;

	float helyTimeCount;
	int state;
	public AudioClip hely_in;
	public AudioClip hely_stay;
	public AudioClip hely_exit;
	int audioState;
	
	
	public void init(MainGame mainGame){
		// -1 leaves both the motion and audio state machines idle until introduceShop.
		state=-1;
		audioState=-1;

	}
	
	public void introduceShop(){
		GetComponent<AudioSource>().clip = hely_in;
		GetComponent<AudioSource>().Play();
		audioState=0;
		state=0;
	}
	
	public void Start(){
		endPos=transform.localPosition;
		transform.Translate(0,30f,0);
		initialPos=transform.localPosition;
	}
	
	
	
	public void closeShop(){
		state=2;
		GetComponent<AudioSource>().clip = hely_exit;
		GetComponent<AudioSource>().loop = false;
		audioState=2;

		GetComponent<AudioSource>().Play();

	}
	
	
	
	
	public void Update(){		
		
		if(audioState==0 && GetComponent<AudioSource>().isPlaying==false)
		{
			audioState=1;
			GetComponent<AudioSource>().clip = hely_stay;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play();
		}
		
		
		if(state==0){
			float dist = Vector3.Distance(transform.localPosition,endPos);
			// Lerp by deltaTime covers a fraction of the remaining distance each frame, so the
			// object slows as it arrives; the descent ends within 0.2 units.
			if(dist>=0.2)
			{
				transform.localPosition=Vector3.Lerp(transform.localPosition,endPos,Time.deltaTime);
			}else{
				state=1;
			}
			
		}else if(state==2){
			
			
			transform.localPosition=Vector3.Lerp(transform.localPosition,initialPos,Time.deltaTime);
			
			float dist = Vector3.Distance(transform.localPosition,initialPos);
			
			// Deactivates within 3.5 units of the start rather than waiting out the slow tail of
			// the lerp.
			if(dist<=3.5f)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
