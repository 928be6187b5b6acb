// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class HudItemSlot : MonoBehaviour
{
    public SpecialWeapon specialWeapon;

    public void askToUnleash() { }
    public void decrease() { }
}
