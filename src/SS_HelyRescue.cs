// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SS_HelyRescue : StageScript
{
    public static void activate(GameObject a0) { }
}
