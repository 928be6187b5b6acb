/*
 * On Start, collects every StageSection under this object, hides all but startSection and then
 * shows startSection, which also makes it the StageSection instance.
 */
using UnityEngine;

public class StealthStageManager : MonoBehaviour {
    StageSection[] sections;
    public StageSection startSection;
    void Awake() {
        
    }
    void Start() {
        sections = GetComponentsInChildren<StageSection>();
        for (int i = 0; i < sections.Length;i++) {
            if (sections[i] != startSection) {
                sections[i].hide();
            }
        }
        startSection.show();
    }
	void Update () {
	
	}
}
