// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class AboardSection : MonoBehaviour
{
    public GameObject point2ref;
    public GameObject[] path;

    public Vector3 getLastPathPos() { return default(Vector3); }
    public Vector3 getPathPos(bool a0) { return default(Vector3); }
    public Vector3 getPos() { return default(Vector3); }
    public void aboardThis(DutyCommando a0) { }
    public void aboardThis(Enemy_BasePatrol a0, bool a1) { }
    public void addToPath(List<Tiledata> a0) { }
}
