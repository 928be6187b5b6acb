using UnityEngine;

/// <summary>
/// Exit of a StageSection: when the squad walks in, triggered is set and the section
/// sends the squad on to the next section.
/// </summary>
public class SectionTravelPoint : StageHitArea {

	/// <summary>The section this exit belongs to; the StageSection above it when empty.</summary>
	public StageSection parentSection;

	void Start() {
		if (parentSection == null) {
			parentSection = GetComponentInParent<StageSection>();
		}
	}
}
