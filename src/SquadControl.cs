using UnityEngine;

/// <summary>
/// One squad of a PlatoonControl timetable: showTime seconds after the previous squad,
/// initSquad brings the squad prefab in on the front or the back of the player's base.
/// </summary>
[System.Serializable]
public class SquadControl {

	public float showTime = 5;
	public GameObject squad;
	public bool frontalAttack = true;

	internal void initSquad() {
		GameObject go = Object.Instantiate(squad);
		// The squad prefab must carry a Squad component, or this throws.
		go.GetComponent<Squad>().initAttack(frontalAttack);
	}
}
