using UnityEngine;

public class movendo : MonoBehaviour {

    float posicaoX;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Moves 0.1 on x every frame, so speed depends on frame rate; y and z stay at 1.
        transform.position = new Vector3(posicaoX, 1, 1);
        posicaoX += 0.1f;
    }
}
