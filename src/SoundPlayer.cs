/*
 * Plays shared one-shot clips through a single AudioSource, reached through static calls on the
 * last awakened instance. Each static call does nothing when there is no instance.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {

	public static SoundPlayer instance;

	public float volumeVoz = 1f;			//volume of the voices (commandos and soldiers)

	public AudioClip letterSound;			//typing blip of the chat balloons and the rewards count
	public AudioClip[] ricochetSounds;

	AudioSource audioSource;

	void Awake(){
		instance = this;
		// An AudioSource is added when the object has none, with playOnAwake switched off.
		audioSource = GetComponent<AudioSource>();
		if(audioSource == null){
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}
	}

	void OnDestroy(){
		// The instance is cleared only when it is still this one, so a newer player is not
		// dropped.
		if(instance == this){
			instance = null;
		}
	}

	void play(AudioClip clip){
		if(clip != null){
			audioSource.PlayOneShot(clip);
		}
	}

	public static void playLetterSound(){
		if(instance == null){
			return;
		}
		instance.play(instance.letterSound);
	}

	public static void playRicochetSound(){
		if(instance == null || instance.ricochetSounds == null || instance.ricochetSounds.Length == 0){
			return;
		}
		instance.play(instance.ricochetSounds[RU.Range(0, instance.ricochetSounds.Length)]);
	}
}
