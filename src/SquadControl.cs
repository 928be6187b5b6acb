// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SquadControl
{
    public float showTime;

    public void initSquad() { }
}
