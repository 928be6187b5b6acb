/*
 * Asks the player base's SwimmerGroup, when the level starts, for a random swimmer assault whose
 * size grows with difficulty; in the editor it draws a red marker box.
 */
using UnityEngine;


public class RS_RandomSwimmersTrigger : MonoBehaviour {
    public int numSwimmers = 3;
    public float swimInterval = 1f;
    void Start () {

        // For example, difficulty 3 gives ceil(1.5) = 2, so 3 swimmers become 6; difficulty 0
        // gives 0 swimmers.
        numSwimmers = (int) Mathf.Ceil(0.5f * GameData.difficultyLevel) * numSwimmers;

        PlayerBase.getPlayerBase().GetComponent<SwimmerGroup>().requestRandomSwimmerAssault(numSwimmers, swimInterval);
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(5, 5, 5));
    }
    void Update () {
	
	}
}
