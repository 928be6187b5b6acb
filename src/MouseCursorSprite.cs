// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MouseCursorSprite : MonoBehaviour
{
    public void changeArrow(string a0) { }
    public void changeText(string a0) { }
    public void changeTextColor(Color a0) { }
    public void hoverOn(Vector3 a0) { }
    public void isOverHudArea() { }
    public void showMouseCursor(bool a0) { }
}
