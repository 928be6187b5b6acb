// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MapIcon : MonoBehaviour
{
    public enum IconType { Location, PlayerVehicle, TravelNode }

    public MapIcon.IconType iconType;
    public GameObject objectToFollow;
    public bool blink;

    public void setBlinking() { }
    public void setPos(RectTransform a0) { }
    public void showIcon(GameObject a0, object a1, Camera a2, int a3, WorldMap a4, object a5) { }
}
