/*
 * Serializable save record pairing an objective's name with its completion flag.
 */
using UnityEngine;

[System.Serializable]
public class MissionData
{
    public string missionName;
    public bool isCompleted;

    internal int missionGroupIndex;
}
