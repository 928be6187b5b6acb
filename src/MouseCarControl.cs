// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MouseCarControl : MonoBehaviour
{
    public bool isDriving() { return default(bool); }
}
