using UnityEngine;
using UnityEngine.UI;

public class StageObjectiveBar : MonoBehaviour {

    public Text text;
    public Image imagebar;

	void Start () {
    }
	
	void Update () {
    }

    internal void updateData(float v1, string v2) {
        text.text = v2;
        imagebar.fillAmount = v1;
    }
}
