/*
 * Holds a list of GameObject points assigned from outside; it has no behavior of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropPoints : MonoBehaviour {

    public List<GameObject> points;
}
