/*
 * Scrolls a set of objects endlessly along the line from the first object's starting local
 * position to the last one's, sending each object back near the start once it passes the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageTrack : MonoBehaviour {
    public GameObject[] objects;

    List<Vector3> originalPositions;
    Vector3 startPos, endPos;
    Vector3 dir;
    public float extraSpeedMultiplier = 1;
    public bool overridePlayerBaseSpeed = true;
    /// <summary>
    /// Shifts every object 140 units back against the track direction.
    /// </summary>
    public void enterOnGroundStage() {
        for (int i = 0; i < objects.Length; i++) {
            objects[i].transform.Translate(-dir * 140);
        }

    }

    void Awake () {
        originalPositions = new List<Vector3>();

        for (int i = 0; i < objects.Length;i++) {

            originalPositions.Add(objects[i].transform.localPosition);

        }
        startPos = objects[0].transform.localPosition;
        endPos = objects[objects.Length-1].transform.localPosition;
        
        dir = (endPos - startPos).normalized;
    }
    void Start() {

    }
    void Update () {
        // With overridePlayerBaseSpeed false, the speed is PlayerBase's current speed scaled by
        // extraSpeedMultiplier; otherwise it is the multiplier alone.
        float speed = extraSpeedMultiplier;
        if (!overridePlayerBaseSpeed) {
            speed *= PlayerBase.getCurrentSpeed();
        }
        for (int i = 0; i < objects.Length; i++) {
            float prevMag = (endPos - objects[i].transform.localPosition).magnitude;
            objects[i].transform.Translate(dir * speed * Time.deltaTime);
            float mag = (endPos - objects[i].transform.localPosition).magnitude;

            // Distance to endPos grows only after an object overshoots it, so the object is placed
            // at startPos plus the overshoot. An object that ends 0.3 past the end goes to
            // startPos + dir * 0.3.
            if (mag > prevMag) {
                objects[i].transform.localPosition = startPos + dir * mag;
            }
        }

    }
}
