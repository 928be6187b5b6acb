// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class DesertStageManager : MonoBehaviour
{
    public static float roadSpeed;
}
