// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SectionTravelPoint : MonoBehaviour
{
    public StageSection parentSection;
    public bool triggered;
}
