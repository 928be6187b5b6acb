/*
 * Releases its squads one at a time in array order, each once its showTime has passed since the
 * previous release.
 */
using UnityEngine;

[System.Serializable]
public class PlatoonControl {
	
	public SquadControl[] squads;
	
	private float interval;
	private int squadIndex;
	
	internal bool onAction = true;
	
	// Update is called once per frame
	internal void Update () {
		if (squadIndex < squads.Length)
		{
			// Time is scaled by the difficulty ratio, so with ratio 2 a showTime of 4 passes in 2
			// seconds.
			interval +=Time.deltaTime * DifficultyReg.platoonScaleRatio;
			if (interval > squads[squadIndex].showTime)
			{
				squads[squadIndex].initSquad();
				squadIndex++;interval =0;
			}
		} else { onAction = false;}
	}
}
