// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class Motor : MonoBehaviour
{
    public Rigidbody rigid;
    public Vector3 targetDirection;
    public bool onRoadCombatMode;
    public float bumpRatio;
    public float forward;
    public float maxSpeed;
    public float maxSteeringAngle;
    public float pedalChangeRatio;
    public float steer;

    public virtual void Start() { }
    public virtual void freeze() { }
    public virtual void unfreeze() { }
    public virtual void disableMotor() { }
    public virtual void Awake() { }
    public virtual void Update() { }
    public virtual void LateUpdate() { }
    internal virtual void getDamageBounce() { }

    public void getDirection(Vector3 a0) { }
    public void setRoadCombatMode() { }
}
