/*
 * Shows an objective's label and a fill bar; updateData takes the progress ratio, which
 * Image.fillAmount clamps to the range 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageObjectiveBar : MonoBehaviour {

    public Text text;
    public Image imagebar;

	void Start () {
    }
	
	void Update () {
    }

    internal void updateData(float ratio, string label) {
        text.text = label;
        imagebar.fillAmount = ratio;
    }
}
