/*
 * For each request, picks one of its swimmer managers at random and has it drop the given number
 * of swimmers at the given interval.
 */
using UnityEngine;

public class SwimmerGroup : MonoBehaviour {
    public SwimmerManager[] sm;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void requestRandomSwimmerAssault(int numSwimmers, float interval) {
    int index =Random.Range(0, sm.Length);
        sm[index].dropSwimmers(numSwimmers,interval);
    }
}
