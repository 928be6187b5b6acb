using UnityEngine;

//a flat body sprite whose Animator holds the eight direction strips: "direction" picks the one seen from the camera
public class Sprite8 : MonoBehaviour {

	private Animator animator;

	void Awake () {
		animator = GetComponent<Animator>();
	}

	public void updateSpriteDirection (Vector3 dir) {
		int dir8 = Duty.get8Dir(Camera.main.transform.forward, dir);
		animator.SetFloat("direction", (float)dir8);
	}
}
