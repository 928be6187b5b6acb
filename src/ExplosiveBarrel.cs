/*
 * Has empty Start and Update methods, so it adds no behaviour.
 */
using UnityEngine;

public class ExplosiveBarrel : MonoBehaviour {

    void Start()
    {

    }

    void Update()
    {

    }
}
