// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class Sprite8 : MonoBehaviour
{
    public void updateSpriteDirection(Vector3 a0) { }
}
