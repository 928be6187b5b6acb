using UnityEngine;

public class TilemapResampler : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Asks the tilemap under this position to refresh its ground later. If there is no tilemap
    /// there, nothing is refreshed, but the log still prints.
    /// </summary>
    public void resampleTilemapUnder()
    {
        TilemapData tilemapToReCheck= TilemapUtilities.getTilemapUnder(transform.position);
        if (tilemapToReCheck != null)
            tilemapToReCheck.lateRefreshLocationGround();
        Debug.Log("resample asked");
    }
}
