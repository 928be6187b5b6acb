using UnityEngine;

/// <summary>
/// Stage manager of the ground stages: the squad travels from one StageSection to the next
/// (see SectionTravelPoint and StageSection.initSectionTravel).
/// </summary>
public class GroundStageManager : BaseStageManager {

	public static GroundStageManager instance;

	/// <summary>The sections in travel order; when left empty, the StageSections under the manager.</summary>
	public StageSection[] sections = new StageSection[0];

	int currentSection;

	void Awake() {
		instance = this;
		playerBase = GameObject.Find("_PlayerBase");
		if (sections == null || sections.Length == 0) {
			sections = GetComponentsInChildren<StageSection>(true);
		}
	}

	/// <summary>
	/// The section after the one the squad is in (the last one stays the last).
	/// </summary>
	public static GameObject getNextStageSection() {
		return instance.nextSection().gameObject;
	}

	StageSection nextSection() {
		int current = System.Array.IndexOf(sections, StageSection.instance);
		if (current < 0) {
			current = currentSection;
		}
		currentSection = Mathf.Min(current + 1, sections.Length - 1);
		return sections[currentSection];
	}
}
