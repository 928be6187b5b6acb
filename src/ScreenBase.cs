// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ScreenBase : MonoBehaviour
{
    public Camera cam;
    public bool screenActive;

    public void disable() { }
    public void enable() { }
    public void initScreen(Camera a0) { }
}
