// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ScreenBehavior : MonoBehaviour
{
    public float fadeSpeed;

    public virtual void isOn() { }
    public virtual void Update() { }
    public virtual void setOut() { }

    public void setFadeOut() { }
}
