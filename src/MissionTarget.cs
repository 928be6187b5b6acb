// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MissionTarget : MonoBehaviour
{
    public DutyCommando assignedWorker;
    public MissionTarget targetToActivate;
    public GameObject timer;
    public bool activated;
    public float maxTime;
    public float timeLeft;

    public virtual void CommandoWorkingOn() { }
    public virtual void hardActivate() { }
    public virtual void Awake() { }
    public virtual void activate() { }
    public virtual void unassignCommando() { }
    public virtual void init(DutyCommando dutyCommando) { }
    public virtual void reset() { }
}
