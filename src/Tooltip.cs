/*
 * Single tooltip panel. The first instance registers itself and hides. showFrom places the panel
 * at a normalized screen position plus an offset inside the parent rect and shows it. Update hides
 * it 0.15 seconds later unless it is shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour {
	public Camera actualCamera;
	public static Tooltip instance;
	private RectTransform parentRect;
	private RectTransform rectTransform;
	
	private Vector2 halfScreen;
	
	
	internal Vector2 screenPos;
	public Vector2 offsetPos;	
	
	public Text title;
	public Text description;
	float intv;
	// Use this for initialization
	void Awake () {

		if(instance==null) {
			// this is the persistent instance
			instance = this;
			gameObject.SetActive(false);
			rectTransform = gameObject.GetComponent<RectTransform>();
			parentRect = transform.parent.GetComponent<RectTransform>();
		} 

	}

	/// <summary>
	/// Maps 0..1 coordinates to an anchored position centred on the parent. With width 800, x of
	/// 0.75 and no offset, 0.75*800-400 gives 200.
	/// </summary>
	void setScreenPos() {
		halfScreen = parentRect.sizeDelta*0.5f;
		Vector2 pos= new Vector2( (screenPos.x+offsetPos.x)*parentRect.sizeDelta.x - halfScreen.x, (screenPos.y+offsetPos.y)*parentRect.sizeDelta.y - halfScreen.y);
		rectTransform.anchoredPosition = pos;
	}

	public static void showOnScreenPos (Vector3 screenpos) {
		instance.showFrom(screenpos);
	}
	
	public void showFrom(Vector3 pos) {
		screenPos = pos;
		setScreenPos();
		instance.gameObject.SetActive (true);
		intv = 0.15f;
	}

	/**
	 * Static call
	 */
	public static void showText(string title, string desc) {
		instance.title.text = title;
		instance.description.text = desc;
	}
	
	// Update is called once per frame
	void Update () {
		if(intv>0) {
			intv-=Time.deltaTime;
			if(intv<=0) {
				gameObject.SetActive (false);
			}
		}
	}
}
