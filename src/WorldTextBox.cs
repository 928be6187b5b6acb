/*
 * Shows a chat balloon with a localised message over the player's vehicle when it comes within 32
 * units in world mode, then waits six seconds before it can show again.
 */
using Vectrosity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldTextBox : MonoBehaviour
{

    float interval = 0f;
    float dis = 32f;
    public string msg ="This is the capital. We're not ready yet...";
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        interval -= Time.deltaTime;
        if (MapPlayerVehicle.onWorldMode() && interval <= 0f && RU.Dis(transform.position, MapPlayerVehicle.currentVehicle.transform.position) < dis)
        {
            ChatSequence.showBaloon(MapPlayerVehicle.currentVehicle.gameObject, StringMap.getText(msg));
            interval = 6f;
        }
        // While idle, the distance is checked roughly every 0.3 seconds.
        if (interval < 0f)
            interval = 0.3f;
    }
}
