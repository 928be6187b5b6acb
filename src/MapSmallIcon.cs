// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MapSmallIcon : MonoBehaviour
{
    public void getData(Sprite a0, string a1) { }
}
