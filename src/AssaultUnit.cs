// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class AssaultUnit : MonoBehaviour
{
    public static int STATE_DEAD;
    public int currentState;

    public bool readyToMove() { return default(bool); }
    public void goToNewPosition(Vector3 a0) { }
}
