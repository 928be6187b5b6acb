using UnityEngine;

public class RoadCombatSpecialBgBase : MonoBehaviour 
{
	// This is a Base class, inheriting from it and adding special code
	void Start         (    )           {}
	void Update        (    )           {}
	internal void initRoadCombat(SS_RoadCombat roadCombat)  {}
	/// <summary>
	/// Per-frame hook for subclasses; the base does nothing.
	/// </summary>
	internal virtual void updateRoadCombat(Vector3 roadMovement) {}
}
