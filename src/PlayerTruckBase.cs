/*
 * Makes a vehicle tremble while it moves: `onMovement`, which the base class calls each frame
 * while `moving` is set, alternates a quiet wait with a shaking spell.
 */
using UnityEngine;

public class PlayerTruckBase : PlayerVehicleBase
{
    private bool onUp;
    private float timer = 2f;
    private float trembleTimer = 1f;
    private float tremble = 0.11f;
    private float time = 0.05f;
    private float trembleStep = 0.05f;

    void Start()
    {

    }

    public override void onMovement()
    {
        // The wait counts down first; when it ends, a shake length between 0.25 and 1.5 s is
        // drawn.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                trembleTimer = Random.Range(0.25f, 1.5f);
            }
        } else
        {
            trembleTimer -= Time.deltaTime;
            time -= Time.deltaTime; 
            // Every 0.05 s the vehicle is moved 0.11 units up or down, alternating the direction.
            if(time< 0)
            {
                if (onUp)
                {
                    transform.Translate(0, tremble, 0);
                } else
                {
                    transform.Translate(0, -tremble, 0);
                }
                onUp = !onUp;
                time = trembleStep;
            }
            if(trembleTimer <= 0)
            {
                // The integer overload of `Random.Range` excludes its maximum, so the next wait is
                // 1 or 2 seconds.
                timer = Random.Range(1, 3);
            }
        }
    }
}
