/*
 * Paces assaults in waves: startWave loads the next WaveData, and each Update counts down an
 * interval and launches attacks that spend strength until it runs out, then refills it for the
 * next platoon. getMainGame must run first, since it calls Start to build the two quads, and
 * setupNextWave must run before Update, which reads currentWaveData.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveControl {

	int currentWave;
	WaveData currentWaveData;
	float currentInterval;
	List<AssaultPos> assaultPosToSort;
	MainGame mainGame;
	int currentStrength;
	int currentPlatoon;
	float waveInterval=4f;
	public List<Platoon> platoons=new List<Platoon>();
	float justDropInterval=2f;
	float justDropIntervalMin=1f;
	float justDropIntervalMax=5f;
	List<AssaultPos> assaultRects=new List<AssaultPos>();
	float attackInterval=2f;
	public int numQuads=1;
	List<AssaultQuad> assaultQuads=new List<AssaultQuad>();
	List<WaveData> waves=new List<WaveData>();
	List<Vector3> camPositions=new List<Vector3>();
	List<float> camSizes=new List<float>();

	void Start () {
		Debug.Log("this thing is still in use?");
		currentWave=0;
		AssaultQuad firstQuad=new AssaultQuad();
		AssaultQuad secondQuad=new AssaultQuad();
		assaultQuads.Add(firstQuad);
		assaultQuads.Add(secondQuad);
	}

	/// <summary>
	/// currentWave is advanced after the read, so the 3-second delay applies when waves[1] starts.
	/// </summary>
	void startWave()
	{
		currentWaveData=waves[currentWave];
		currentStrength=currentWaveData.strength;
		currentPlatoon=0;
		Debug.Log("wave no."+currentWave);
		if(currentWave==1)
			currentInterval=3f;
		currentWave++;
	}

	public void dirtyUpdateCamera()
	{
		Camera.main.transform.position=Vector3.Lerp(Camera.main.transform.position,camPositions[currentWave],Time.deltaTime);
		Camera.main.orthographicSize=Mathf.Lerp(Camera.main.orthographicSize,camSizes[currentWave],Time.deltaTime);
	}

	public void Update () {
		for(int i=0;i<assaultQuads.Count;i++){
			assaultQuads[i].Update();
		}
		currentInterval-=Time.deltaTime;
		if(currentInterval<=0){
			// For example, with numPlatoons 2, currentPlatoon reaches 1 and 2 with a refill each
			// and 3 ends the refills, so three batches of strength are spent.
			if(currentStrength<=0){
				currentPlatoon++;
				if(currentPlatoon>currentWaveData.numPlatoons){
					checkTotalFreePos();
				}else{
					currentInterval=currentWaveData.intervalPlatoon;
					currentStrength=currentWaveData.getStrength(currentPlatoon);
				}
			}else{
				currentInterval=currentWaveData.intervalUnit;
				currentStrength-=nextAttack();
			}
		}
	}

	void checkTotalFreePos()
	{
		int busy=0;
		for(int i=0;i<assaultQuads.Count;i++){
			busy+=assaultQuads[i].getNumBusy();
		}
	}

	int nextAttack()
	{
		assaultPosToSort=new List<AssaultPos>();
		// Int arguments make the roll a whole number from 0 to 99.
		float luck=Random.Range(0,100);
		int quadNumber=currentWaveData.getQuadNumber(luck);
		AssaultQuad quad=assaultQuads[quadNumber];
		// Each rect offers only its last position, and only when that position is free.
		for(int i=0;i<quad.rects.Count;i++){
			if(quad.rects[i].available())
				assaultPosToSort.Add(quad.rects[i].posAvailable());
		}
		int chosen=Random.Range(0,assaultPosToSort.Count);
		if(assaultPosToSort.Count>0){
			dropAttack(assaultPosToSort[chosen]);
			// A drop costs 10 strength, so a strength of 30 needs three attacks.
			return 10;
		}
		Debug.Log("All positions busy!");
		return 0;
	}

	void dropAttack(AssaultPos assaultPos)
	{
		Debug.Log("truly deprecated");
	}

	internal void getMainGame(MainGame mainGame)
	{
		this.mainGame=mainGame;
		Start();
	}

	internal void setupNextWave()
	{
		startWave();
	}
}
