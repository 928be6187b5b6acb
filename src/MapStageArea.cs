/*
 * A stage zone on the travel map. It hides its highlight and finds the MapTravelSystem on "Window
 * Map Travel". activateMap shows the highlight and reports this area; disableMap hides it.
 */
using UnityEngine;

public class MapStageArea : MonoBehaviour {
    public GameObject highlight;
    MapTravelSystem map;

    public string sceneName;
    public string stageName;

	// Use this for initialization
	void Start () {
        highlight.SetActive(false);
        map = GameObject.Find("Window Map Travel").GetComponent< MapTravelSystem>();
	}

    public void activateMap()
    {
        highlight.SetActive(true);
        map.locationFound(this);
    }

    public void disableMap()
    {
        highlight.SetActive(false);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
