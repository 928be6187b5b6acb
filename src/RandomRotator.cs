/*
 * Spins the object at a fixed random rate. Start picks a per-axis velocity in degrees per frame,
 * within ±intensity, and applies currentRot as the start angles. Update adds that velocity to
 * currentRot every frame, so the spin speed follows the frame rate.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour {
    private Vector3 velocity;
    public float intensity = 1;
    public Vector3 currentRot;

    // Use this for initialization
    void Start () {
        velocity = new Vector3(
                Random.Range(-intensity, intensity),
                Random.Range(-intensity, intensity),
                Random.Range(-intensity, intensity));
        
        transform.eulerAngles = currentRot;
    }
    
    // Update is called once per frame
    void Update () {
        currentRot += velocity;
        transform.eulerAngles = currentRot;
    }
}
