using UnityEngine;

public class MapStategyRoot : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Start runs after every Awake, so other scene objects already exist here.
        initializeMap();
    }

    void initializeMap()
    {
    }
}
