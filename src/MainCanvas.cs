using UnityEngine;

public class MainCanvas : MonoBehaviour 
{
	/// <summary>
	/// Set by the last Awake; getRectTransform fails before any instance has woken.
	/// </summary>
	public static MainCanvas instance;

	RectTransform rectTransform;
	// Use this for initialization
	void Awake ()
	{
		instance = this;
		rectTransform = GetComponent<RectTransform>();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	internal static RectTransform getRectTransform()
	{
		return instance.rectTransform;
	}
}
