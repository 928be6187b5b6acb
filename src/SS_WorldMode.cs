// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SS_WorldMode : StageScript
{
    public static void enterRoadCombat() { }
}
