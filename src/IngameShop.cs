// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class IngameShop : MonoBehaviour
{
    public void askToBuy(ShopSlot a0, float a1) { }
}
