/*
 * Keeps every enabled instance in a static list, so static calls can show or remove HUD icons for
 * all objects or for one Kind. Each LateUpdate projects the object into viewport space and records
 * whether it is on screen. While an icon is shown, LateUpdate also places the icon on the HUD
 * layer and renews the rollover outline. Rollover sets an outline width and colour on every
 * renderer's material, and Update clears it once four frames pass without a new rollover call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenOp : MonoBehaviour {

	public GameObject sprite;
	/// <summary>
	/// OnEnable adds and OnDisable removes, so the list holds only enabled instances; being static,
	/// it is shared by all of them.
	/// </summary>
	public static List<ScreenOp> clickables = new List<ScreenOp>();
	int rollOverFramesLeft;

	public enum Kind{commando,enemy,mission,none,turret}
	public Kind kind;
	
	public Renderer[] renderers;
	bool working;

	public bool onScreen;

	bool gotCamera;
	
	bool madeCheck;

	public bool offscreenTarget;


	Vector3 hpos;

	RectTransform screenIcon;
	bool showingIcon;
	RectTransform hudLayerRect;

	public static void showIcons(bool showIt,Kind kind)
	{
		for(int i=0;i<clickables.Count;++i)
		{
			if(kind!=clickables[i].kind)continue;
			clickables[i].showIcon(showIt);
			// Hiding also destroys the icon; Unity's overloaded equality then makes screenIcon
			// compare equal to null, so the next showIcon builds a new one.
			if(showIt==false)
			{
				clickables[i].destroyIcon();
			}
		}
	}

	public static void showIcons(bool showIt)
	{
		for(int i=0;i<clickables.Count;++i)
		{
			clickables[i].showIcon(showIt);
			if(showIt==false)
			{
				clickables[i].destroyIcon();
			}
		}
	}

	internal bool checkIfOnScreen(){
		return onScreen;
	}

	public void showIcon(bool showIt)
	{
		showingIcon=showIt;
		

		// The icon is created on the first call even when showIt is false, and the HUD layer rect
		// is kept for positioning.
		if(screenIcon==null) {
			GameObject iconObject = Instantiate(Resources.Load("HUD/mission/ScreenOpIcon")) as GameObject;
			screenIcon = iconObject.GetComponent<RectTransform>();

			
			hudLayerRect=GameHud.addToHlLayer(screenIcon);
		}

		screenIcon.gameObject.SetActive(showIt);
		

		if(showIt==true){
			// Only mission objects actually display the icon; other kinds create it but keep it
			// hidden.
			if(kind!=Kind.mission)screenIcon.gameObject.SetActive(false);
		}
	}

	public void destroyIcon(){
		if(screenIcon!=null){
			Destroy(screenIcon.gameObject);
		}
	}
	
	public bool isOnGameScreen()
	{
		// offscreenTarget makes the object count as on screen wherever it is.
		if(offscreenTarget==true)return true;

		return checkIfOnScreen();
	}
	
	internal void forceCheckOnScreen()
	{
		madeCheck=false;
		updateScreenHudPos ();
	}
	
	internal bool updateScreenHudPos(){		
		// madeCheck keeps the result for the rest of the frame; LateUpdate and forceCheckOnScreen
		// clear it to force a new projection.
		if(madeCheck==false)			
		{						
			Vector3 viewportPos;
			
			// cameraRef is used only when gotCamera is set; otherwise Camera.main does the
			// projection.
			if(gotCamera){				
				viewportPos = cameraRef.WorldToViewportPoint(transform.position);
			}else{
				viewportPos = Camera.main.WorldToViewportPoint(transform.position);
			}
			
			screenPos = viewportPos;

			// Viewport x and y run from 0 to 1 across the screen, with 0.05 of slack below the
			// bottom edge, so a point at (0.5, -0.03) still counts as on screen.
			onScreen=viewportPos.x>=0f && viewportPos.x<=1f && viewportPos.y>=-0.05f && viewportPos.y<=1f;									
			madeCheck=true;
		}	
		return onScreen;
	}

	void OnEnable(){
		if(!clickables.Contains(this)) clickables.Add(this);
	}
	
	void OnDisable(){
		clickables.Remove(this);
	}
	
	void OnDestroy(){
		if(clickables.Contains(this)) clickables.Remove(this);
	}

	
	void Start () {
		working=renderers!=null && renderers.Length>0;
	}
	

	void Update () {
		if(working==false)return;
		
		if(onRollOver==true){
			rollOverFramesLeft--;
			if(rollOverFramesLeft<0){
				showOutlines(0);
				onRollOver=false;
			}
		}
	}


	
	internal Vector3 screenPos;
	Camera cameraRef;
	
	void LateUpdate()
	{
		madeCheck=false;
		updateScreenHudPos ();

		if(showingIcon==true)
		{
			// Showing an icon calls rollOver every frame, so the outline stays on.
			rollOver();
			Vector2 halfLayerSize=hudLayerRect.sizeDelta*0.5f;

			// Maps viewport coordinates to positions centred on the layer: on an 800x600 layer,
			// viewport (0.75, 0.5) gives (200, 0).
			Vector2 iconPos = new Vector2(screenPos.x*hudLayerRect.sizeDelta.x-halfLayerSize.x, screenPos.y*hudLayerRect.sizeDelta.y-halfLayerSize.y);

			screenIcon.anchoredPosition=iconPos;


		}


	}
	
	
	void setOutlineColors(Color c)
	{
		for(int i=0;i<renderers.Length;i++)
		{
			renderers[i].material.SetColor("_outlineColorr",c);
		}		
	}

	void showOutlines(float width)
	{
		for(int i=0;i<renderers.Length;i++)
		{
			renderers[i].material.SetFloat("_outlineWidthh",width);
		}		
		
		// Width 0 resets the colour to black; otherwise enemies get red, missions blue and every
		// other kind green.
		if(width!=0)
		{
			if(kind==Kind.enemy)
			{
				setOutlineColors(Color.red);
			}else
			if(kind==Kind.mission)
			{
				setOutlineColors(Color.blue);
			}else{
				setOutlineColors(Color.green);
			}	
		}else{
			setOutlineColors(Color.black);
		}
	}

	bool onRollOver;
	public float outlineWidth = 0.1f;
	bool outlineisin;

	public void rollOver()
	{
		if(working==false)return;

		if(onRollOver==false)
		{
			showOutlines(outlineWidth);
		}
		
		onRollOver=true;
		// Update decrements this once per frame and clears the outline when it falls below zero,
		// on the fifth frame after the last call.
		rollOverFramesLeft=4;
	}

	public void rollOverExtra()
	{
		if(working==false)return;
		
		// As in rollOver, an outline that is already showing keeps its width; the doubled width
		// applies only when no rollover is active.
		if(onRollOver==false)
		{
			showOutlines(outlineWidth*2f);
		}
		
		onRollOver=true;
		rollOverFramesLeft=4;
	}
	
	public void rollOut()
	{
	}
}
