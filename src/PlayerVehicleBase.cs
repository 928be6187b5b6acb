using UnityEngine;

/// <summary>
/// Base for vehicle motion effects. onMovement runs every frame while moving is true.
/// </summary>
public class PlayerVehicleBase : MonoBehaviour
{
    public bool moving = true;

    public virtual void onMovement()
    {

    }


    // Update is called once per frame
    void Update()
    {
        if (moving)
        {
            onMovement();
        }

    }
}
