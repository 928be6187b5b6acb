/*
 * On a left click, casts a ray from cam against the UI layer up to 1000 units and acts on the name
 * of the object it hits. resumeButton unpauses the game, and quitButton loads the intro scene.
 */
using UnityEngine;

public class PauseGameScreen : MonoBehaviour {

	// Use this for initialization
	public Camera cam;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (Input.GetMouseButtonDown(0))
        {
			
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit,1000, 1<<LayerData.layerUI))
            {
                Debug.Log(hit.transform.name);
                if (hit.transform.name == "resumeButton")
                {
					
                    CommandoControl.unpauseGame();
                }
                else if (hit.transform.name == "quitButton")
                {
                    // Time.timeScale persists across scene loads, so it is set back to normal
                    // before loading.
                    Time.timeScale = 1f;
                    Application.LoadLevel("intro");
                }
            }
        }
	}
}
