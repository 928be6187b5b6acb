// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class AssaultPosTrain : MonoBehaviour
{
    public GameObject endGO;
    public GameObject startGO;
    public string kind;

    public void getGameObject(GameObject a0) { }
    public void kill() { }
}
