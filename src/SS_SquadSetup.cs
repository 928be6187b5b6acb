// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SS_SquadSetup : StageScript
{
    public static SS_SquadSetup instance;

    public void endSetup() { }
}
