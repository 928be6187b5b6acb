// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class VehicleBoid : MonoBehaviour
{
    public void flee(Vector3 a0, float a1) { }
    public void seek(Vector3 a0, float a1) { }
    public void seekFormation(Vector3 a0, float a1) { }
}
