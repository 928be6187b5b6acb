// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class IngameHud : MonoBehaviour
{
    public static Camera getCamera() { return default(Camera); }
}
