using UnityEngine;


public class RS_RandomSwimmersTrigger : MonoBehaviour {
    public int numSwimmers = 3;
    public float swimInterval = 1f;
    void Start () {

        float modd = 0.5f * GameData.difficultyLevel;
        int modd2 = (int) Mathf.Ceil(modd);
        numSwimmers = modd2 * numSwimmers;

        PlayerBase.getPlayerBase().GetComponent<SwimmerGroup>().requestRandomSwimmerAssault(numSwimmers, swimInterval);
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(5, 5, 5));
    }
    void Update () {
	
	}
}
