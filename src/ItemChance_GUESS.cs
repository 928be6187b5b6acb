// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ItemChance_GUESS : MonoBehaviour
{
    public GameObject item;
    public float percentage;
}
