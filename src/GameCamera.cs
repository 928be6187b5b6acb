// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class GameCamera : MonoBehaviour
{
    public static GameCamera instance;
    public Camera cam;
    public bool onTransition;
    public bool transitionSwitched;
    public int shaderLerp;

    public static void focusOn(object a0) { }
    public static void shakeScreen(float a0, float a1) { }
    public Vector3 GetTargetPosition() { return default(Vector3); }
    public void ChageRotFromVec(Vector3 a0) { }
    public void enableAudioListener(bool a0) { }
    public void initExit(bool a0) { }
    public void initTransition(bool a0) { }
    public void lerpTo(Vector3 a0) { }
    public void retakeFromTransition() { }
}
