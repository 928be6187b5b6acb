/*
 * Fades this object's child UI graphics in when it is enabled, and out after setFadeOut. It does
 * this by scaling each graphic's own alpha by a shared factor. Reaching full opacity calls isOn,
 * and reaching zero calls setOut, which deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenBehavior : MonoBehaviour
{
	public float fadeSpeed = 2f;

	internal float alpha;
	bool fadingIn;
	bool fadingOut;
	/// <summary>
	/// Each graphic's alpha is stored the first time it is seen, so the fade scales that value and
	/// not an already faded one.
	/// </summary>
	Dictionary<Graphic, float> graphicAlphas = new Dictionary<Graphic, float>();

	void OnEnable()
	{
		fadingOut = false;
		fadingIn = true;
		alpha = 0;
		applyAlpha();
	}

	public virtual void isOn()
	{
		fadingIn = false;
	}

	public virtual void Update()
	{
		if (fadingIn)
		{
			// With fadeSpeed 2, a full fade takes half a second.
			alpha += Time.deltaTime * fadeSpeed;
			if (alpha >= 1)
			{
				alpha = 1;
				fadingIn = false;
				applyAlpha();
				isOn();
				return;
			}
			applyAlpha();
		}
		else if (fadingOut)
		{
			alpha -= Time.deltaTime * fadeSpeed;
			if (alpha <= 0)
			{
				alpha = 0;
				fadingOut = false;
				applyAlpha();
				setOut();
				return;
			}
			applyAlpha();
		}
	}

	public void setFadeOut()
	{
		fadingIn = false;
		fadingOut = true;
	}

	//the screen has faded out
	public virtual void setOut()
	{
		gameObject.SetActive(false);
	}

	void applyAlpha()
	{
		// The graphics are fetched on every call, so graphics added later get their alpha recorded
		// on first use.
		Graphic[] graphics = GetComponentsInChildren<Graphic>();
		for (int i = 0; i < graphics.Length; i++)
		{
			float original;
			if (!graphicAlphas.TryGetValue(graphics[i], out original))
			{
				original = graphics[i].color.a;
				graphicAlphas.Add(graphics[i], original);
			}
			Color c = graphics[i].color;
			c.a = original * alpha;
			graphics[i].color = c;
		}
	}
}
