/*
 * Plays named sound clips over the music through a static access point: the latest awakened
 * instance serves playSound, which looks the clip up by name and plays it one-shot.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {

	static MusicPlayer instance;

	public AudioClip[] sounds;			//stings played over the music, found by name ("soldierKill")

	AudioSource audioSource;

	void Awake(){
		instance = this;
		audioSource = GetComponent<AudioSource>();
		if(audioSource == null){
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}
	}

	void OnDestroy(){
		// Only the instance still registered clears the static, so a newer player is not lost.
		if(instance == this){
			instance = null;
		}
	}

	AudioClip getSound(string soundName){
		if(sounds == null){
			return null;
		}
		for(int i = 0; i < sounds.Length; i++){
			if(sounds[i] != null && sounds[i].name == soundName){
				return sounds[i];
			}
		}
		return null;
	}

	public static void playSound(string soundName){
		if(instance == null || string.IsNullOrEmpty(soundName)){
			return;
		}
		AudioClip clip = instance.getSound(soundName);
		if(clip != null){
			instance.audioSource.PlayOneShot(clip);
		}
	}
}
