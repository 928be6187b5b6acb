/*
 * Points pile up per soldier index as start/end pairs between LateUpdates; each LateUpdate copies
 * a soldier's pairs into that soldier's Discrete line, draws it and then empties the list, so a
 * path shows only on frames it was asked for again.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

// collects the squad path lines asked for during the frame and hands them, one line per soldier, to Vectrosity at LateUpdate
public class GameHudDraw : MonoBehaviour {
	public static GameHudDraw instance;

	public Color[] squadColors = new Color[] { Color.green, Color.cyan, Color.yellow, Color.magenta };
	public float lineWidth = 2f;

	List<Vector3>[] squadPoints = new List<Vector3>[4];
	internal VectorLine[] squadLines = new VectorLine[4];

	void Awake()
	{
		if (instance == null) {
			instance = this;
		}
	}

	public static void addSquadPathLine(Vector3 start, Vector3 end, int soldierIndex)
	{
		if (instance == null) {
			return;
		}
		instance.getPoints(soldierIndex).Add(start);
		instance.getPoints(soldierIndex).Add(end);
	}

	List<Vector3> getPoints(int soldierIndex)
	{
		// Both arrays grow together so squadLines stays indexable for every squadPoints slot, e.g.
		// index 5 with length 4 resizes both to 6.
		if (soldierIndex >= squadPoints.Length) {
			System.Array.Resize(ref squadPoints, soldierIndex + 1);
			System.Array.Resize(ref squadLines, soldierIndex + 1);
		}
		if (squadPoints[soldierIndex] == null) {
			squadPoints[soldierIndex] = new List<Vector3>();
		}
		return squadPoints[soldierIndex];
	}

	void LateUpdate()
	{
		for (int i = 0; i < squadPoints.Length; i++) {
			if (squadPoints[i] == null) {
				continue;
			}
			// Nothing was asked since the last LateUpdate: the line is hidden, not destroyed, and
			// reused when points come back.
			if (squadPoints[i].Count == 0) {
				if (squadLines[i] != null) {
					squadLines[i].active = false;
				}
				continue;
			}
			if (squadLines[i] == null) {
				squadLines[i] = new VectorLine("SquadPath" + i, new List<Vector3>(), lineWidth, LineType.Discrete);
			}
			squadLines[i].points3.Clear();
			squadLines[i].points3.AddRange(squadPoints[i]);
			// Colours wrap around: index 5 with four colours takes squadColors[1].
			squadLines[i].color = squadColors[i % squadColors.Length];
			squadLines[i].active = true;
			squadLines[i].Draw();
			squadPoints[i].Clear();
		}
	}
}
