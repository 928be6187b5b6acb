// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class CarMountedTowner : MonoBehaviour
{
    public void initDrop(AssaultPos a0) { }
}
