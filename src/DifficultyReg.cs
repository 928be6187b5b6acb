using UnityEngine;
using System.Collections.Generic;

//registers how the squad is doing lately, so the enemies can push harder or ease off
public class DifficultyReg : MonoBehaviour {

	public static float platoonScaleRatio = 1f;	//speed at which the platoon squads come in

	public static float memoryTime = 60f;			//seconds an event counts for the squad score
	public static float damageTakenWeight = 0.005f;	//score lost for each point of damage the squad takes
	public static float troopLandedWeight = 0.05f;	//score lost for each enemy troop that lands on the base
	public static float farKillWeight = 0.05f;		//score won for each enemy killed from far
	public static float scoreToDifficulty = 1f;		//how much the squad score moves the difficulty of the location

	const float neutralScore = 0.5f;

	static List<float> eventTimes = new List<float>();
	static List<float> eventScores = new List<float>();

	static void register(float score){
		forgetOldEvents();
		eventTimes.Add(Time.time);
		eventScores.Add(score);
	}

	static void forgetOldEvents(){
		for(int i = eventTimes.Count - 1; i >= 0; i--){
			//an event from the future belongs to a session that's gone
			if(Time.time - eventTimes[i] > memoryTime || eventTimes[i] > Time.time){
				eventTimes.RemoveAt(i);
				eventScores.RemoveAt(i);
			}
		}
	}

	public static void registerPlayerDamageTaken(float damage){
		register(-damage * damageTakenWeight);
	}

	public static void registerTroopLanded(){
		register(-troopLandedWeight);
	}

	public static void registerEnemyKilledFarDistance(){
		register(farKillWeight);
	}

	//0: the squad is struggling, 1: the squad is doing great, 0.5 when nothing happened lately
	public static float currentSquadScore(){
		forgetOldEvents();
		float score = neutralScore;
		for(int i = 0; i < eventScores.Count; i++){
			score += eventScores[i];
		}
		return Mathf.Clamp01(score);
	}

	//power of the current location, a bit higher when the squad does well, a bit lower when it struggles
	public static float getCurrentDifficult(){
		float difficulty = GameData.difficultyLevel + (currentSquadScore() - neutralScore) * scoreToDifficulty;
		return Mathf.Max(0, difficulty);
	}
}
