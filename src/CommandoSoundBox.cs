/*
 * Plays commando voice lines through the attached AudioSource, drawing clips for each category in
 * shuffle-bag order so no clip repeats within a round. Each play method checks voiceState: a call
 * for the category still playing is ignored, while a different category interrupts it. Yes and go
 * set the source's clip and Play it; the others Stop the source and use PlayOneShot at the global
 * voice volume times this box's volume. Start must run first because it fills the index lists.
 */
using UnityEngine;
using System.Collections.Generic;
public class CommandoSoundBox : MonoBehaviour
{

	public AudioClip[] yes;
	public AudioClip[] go;
	public AudioClip[] attack;
	public AudioClip[] charge;
	public AudioClip cantreach;
	public AudioClip cantsee;
	public AudioClip[] medic;
	public AudioClip cantdie1;
	/// <summary>
	/// Indices of clips not yet played in the current round, one list per category.
	/// </summary>
	List<int> yesLeft = new List<int>();
	List<int> goLeft = new List<int>();
	List<int> attackLeft = new List<int>();
	List<int> chargeLeft = new List<int>();
	List<int> medicLeft = new List<int>();
	public float volume = 1f;
	/// <summary>
	/// Codes 4 to 7 are the cant-see, cant-reach, charge and medic lines, matching the play
	/// methods.
	/// </summary>
	private int voiceState = -1; //-1 nenhuma falando, 1 falando yes, 2 falando go,3 falando attack..

	void Start()
	{
		for (int i = 0; i < yes.Length; i++)
		{
			yesLeft.Add(i);
		}
		for (int i = 0; i < go.Length; i++)
		{
			goLeft.Add(i);
		}
		for (int i = 0; i < attack.Length; i++)
		{
			attackLeft.Add(i);
		}
		for (int i = 0; i < charge.Length; i++)
		{
			chargeLeft.Add(i);
		}
		for (int i = 0; i < medic.Length; i++)
		{
			medicLeft.Add(i);
		}
	}

	public void playSoundYes()
	{
		// voiceState is never set back to -1, so a repeat of the same category gets through only
		// once the source stops playing.
		if (GetComponent<AudioSource>().isPlaying && voiceState == 1)
			return;
		voiceState = 1;
		// Each clip array needs at least one entry, since an empty list makes the indexer throw.
		// With three clips the list [0,1,2] loses one entry per call. After the third call it is
		// refilled, so the next clip may repeat the last one.
		int i = Random.Range(0, yesLeft.Count);
		int clipIndex = yesLeft[i];
		yesLeft.RemoveAt(i);
		// The refill happens right after the last removal, so the list is never empty between
		// calls.
		if (yesLeft.Count <= 0)
		{
			for (int j = 0; j < yes.Length; j++)
			{
				yesLeft.Add(j);
			}
		}
		GetComponent<AudioSource>().clip = yes[clipIndex];
		GetComponent<AudioSource>().Play();
	}

	public void playSoundGo()
	{
		if (GetComponent<AudioSource>().isPlaying && voiceState == 2)
			return;
		voiceState = 2;
		int i = Random.Range(0, goLeft.Count);
		int clipIndex = goLeft[i];
		goLeft.RemoveAt(i);
		if (goLeft.Count <= 0)
		{
			for (int j = 0; j < go.Length; j++)
			{
				goLeft.Add(j);
			}
		}
		GetComponent<AudioSource>().clip = go[clipIndex];
		GetComponent<AudioSource>().Play();
	}

	public void playSoundAttack()
	{
		if (GetComponent<AudioSource>().isPlaying && voiceState == 3)
			return;
		voiceState = 3;
		int i = Random.Range(0, attackLeft.Count);
		int clipIndex = attackLeft[i];
		attackLeft.RemoveAt(i);
		if (attackLeft.Count <= 0)
		{
			for (int j = 0; j < attack.Length; j++)
			{
				attackLeft.Add(j);
			}
		}
		GetComponent<AudioSource>().Stop();
		// Volume is the product of both factors; for example 0.8 × 0.5 plays at 0.4.
		GetComponent<AudioSource>().PlayOneShot(attack[clipIndex], SoundPlayer.instance.volumeVoz * volume);
	}

	public void playSoundVisib()
	{
		// The single-clip lines need no index list.
		if (GetComponent<AudioSource>().isPlaying && voiceState == 4)
			return;
		voiceState = 4;
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().PlayOneShot(cantsee, SoundPlayer.instance.volumeVoz * volume);
	}

	public void playSoundReach()
	{
		if (GetComponent<AudioSource>().isPlaying && voiceState == 5)
			return;
		voiceState = 5;
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().PlayOneShot(cantreach, SoundPlayer.instance.volumeVoz * volume);
	}

	public void playSoundCharge()
	{
		if (GetComponent<AudioSource>().isPlaying && voiceState == 6)
			return;
		voiceState = 6;
		int i = Random.Range(0, chargeLeft.Count);
		int clipIndex = chargeLeft[i];
		chargeLeft.RemoveAt(i);
		if (chargeLeft.Count <= 0)
		{
			for (int j = 0; j < charge.Length; j++)
			{
				chargeLeft.Add(j);
			}
		}
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().PlayOneShot(charge[clipIndex], SoundPlayer.instance.volumeVoz * volume);
	}

	public void playSoundMedic()
	{
		if (GetComponent<AudioSource>().isPlaying && voiceState == 7)
			return;
		voiceState = 7;
		int i = Random.Range(0, medicLeft.Count);
		int clipIndex = medicLeft[i];
		medicLeft.RemoveAt(i);
		if (medicLeft.Count <= 0)
		{
			for (int j = 0; j < medic.Length; j++)
			{
				medicLeft.Add(j);
			}
		}
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().PlayOneShot(medic[clipIndex], SoundPlayer.instance.volumeVoz * volume);
	}

	// Update is called once per frame
	void Update()
	{
	}
}
