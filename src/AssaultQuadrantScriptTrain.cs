// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class AssaultQuadrantScriptTrain : MonoBehaviour
{
    public List<AssaultRectTrain_GUESS> rects;

    public int getNumBusy() { return default(int); }
    public void Update() { }
}
