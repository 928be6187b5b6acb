/*
 * Runs timed enemy waves across several assault quadrants. Start fills the strength budget, and
 * Update refreshes every quadrant and then counts down the interval. Each expiring tick either
 * spends budget on one unit, which costs 10 whenever a free position is found in a quadrant picked
 * by weighted chance, or starts the next platoon. After the last platoon, the object destroys
 * itself once no position is busy and no enemy is alive. setupNextWave refills the budget for
 * another round.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveControlSPTrain : StageScript
{
    public List<AssaultQuadrantScript> quadrants = new List<AssaultQuadrantScript>();

    public float waveStrength = 100;
    public int numPlatoons = 5;
    public float intervalPlatoon = 3;
    public float intervalUnit = 1.25f;
    /// <summary>
    /// Starts at zero and startWave fills the budget, so the first unit is attempted on the first
    /// Update.
    /// </summary>
    private float currentInterval;


    private List<AssaultPos> assaultPosToSort;

    private float currentStrength;
    private int currentPlatoon;
    /// <summary>
    /// Cumulative thresholds out of 100, checked in order to pick a quadrant.
    /// </summary>
    public int[] quadPercentage;

    // Use this for initialization
    public override void Start()
    {
        startWave();
    }
    private void startWave()
    {
        currentStrength = waveStrength;
        currentPlatoon = 0;
    }


    public override void Update()
    {
        base.Update();

        for (int i = 0; i < quadrants.Count; i++)
        {
            quadrants[i].Update();
        }

        currentInterval -= Time.deltaTime;
        if (currentInterval <= 0)
        {
            if (currentStrength <= 0)
            {
                currentPlatoon++;
                // Past the last platoon the interval stays at or below zero, so the end check runs
                // on every frame until the object is destroyed.
                if (currentPlatoon > numPlatoons - 1)
                {
                    checkTotalFreePos();
                }
                else
                {
                    currentInterval = intervalPlatoon;

                    currentStrength = waveStrength;
                }
            }
            else
            {
                currentInterval = intervalUnit;

                currentStrength -= nextAttack();
            }
        }


    }

    private void checkTotalFreePos()
    {

        int totalBusy = 0;
        for (int i = 0; i < quadrants.Count; i++)
        {
            totalBusy += quadrants[i].getNumBusy();
        }
        // Both conditions must hold, so leftover busy positions or living enemies keep the wave
        // object alive.
        if (totalBusy == 0 && MainGame.getAliveEnemies() == 0)
        {
            Destroy(this.gameObject);
        }
    }

    private int getSortedQuadIndex()
    {
        // For example, thresholds {50, 80, 100} with a roll of 65 pick index 1. A roll above every
        // threshold falls back to index 0.
        float val = UnityEngine.Random.RandomRange(0, 100);
        for (int i = 0; i < quadPercentage.Length; i++)
        {
            if (val <= quadPercentage[i])
            {
                return i;
            }
        }
        return 0;
    }

    private int nextAttack()
    {
        assaultPosToSort = new List<AssaultPos>();


        int indexChosen = getSortedQuadIndex();
        //choose quad;
        AssaultQuadrantScript quadrant = quadrants[indexChosen];


        for (int i = 0; i < quadrant.rects.Count; i++)
        {
            if (quadrant.rects[i].available())
            {
                assaultPosToSort.Add(quadrant.rects[i].posAvailable());
            }
        }

        // Only positions in the single chosen quadrant are considered; if that quadrant has none
        // free, the tick costs nothing.
        int rn = UnityEngine.Random.Range(0, assaultPosToSort.Count);
        if (assaultPosToSort.Count > 0)
        {
            dropAttack(assaultPosToSort[rn]);
            return 10;
        }
        else
        {
            return 0;
        }
    }

    private void dropAttack(AssaultPos assaultPos)
    {

    }

    internal void setupNextWave()
    {
        // Resets the budget and the platoon count but leaves the interval as it is, so the next
        // tick acts at once if the interval has already expired.
        startWave();
    }
}
