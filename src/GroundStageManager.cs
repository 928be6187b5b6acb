// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class GroundStageManager : MonoBehaviour
{
    public static GameObject getNextStageSection() { return default(GameObject); }
}
