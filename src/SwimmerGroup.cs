using UnityEngine;

public class SwimmerGroup : MonoBehaviour {
    public SwimmerManager[] sm;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void requestRandomSwimmerAssault(int q, float i) {
    int index =Random.Range(0, sm.Length);
        sm[index].dropSwimmers(q,i);
    }
}
