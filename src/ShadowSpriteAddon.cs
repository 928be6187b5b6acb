/*
 * Casts a ray down against the terrain layer every frame and places a shadow just above the hit
 * point. With no shadow object assigned, it spawns its own sprite from Resources, parents it here,
 * and hides it when no terrain lies within maxShadowHeight. An assigned shadow is moved instead
 * and is never hidden.
 */
using UnityEngine;

public class ShadowSpriteAddon : MonoBehaviour {

	GameObject shadowSprite;

	public float offset=0.15f;
	bool inside=true;

	public GameObject shadow;
	bool useShadowSprite;

	public float maxShadowHeight=20;

	Vector3 shadowPos= new Vector3();
	void Awake () {
	}
	void Start()
	{
		useShadowSprite = shadow==null;
		if(shadow!=null)
		{
			inside=false;
		}else{
			shadowSprite = Instantiate(Resources.Load("_misc/shadow")) as GameObject;		
			shadowSprite.transform.parent = transform;


			// Places the spawned sprite at once, so it does not show at its prefab position for a
			// frame.
			Update();
		}
	}

	
	// Update is called once per frame
	void Update () 
	{
		Vector3 down=Vector3.down;

		RaycastHit hit;
		int terrainLayerMask = 1 << LayerData.layerTerrain;
		Vector3 terrainPos = transform.position;
		// Starting the ray 0.55 above the pivot lets it find terrain slightly above the object's
		// origin.
		terrainPos.y+=0.55f;
		if(Physics.Raycast(terrainPos, down, out hit,maxShadowHeight,terrainLayerMask)) 
		{
			if(useShadowSprite)shadowSprite.SetActive(true);
			
			shadowPos.x = hit.point.x;
			shadowPos.y = hit.point.y+offset;
			shadowPos.z = hit.point.z;


			if(inside==true)
			{
			shadowSprite.transform.position = shadowPos;			
			}else{
			shadow.transform.position = shadowPos;			
			}
		}else
		{
			if(useShadowSprite)shadowSprite.SetActive(false);
		}
	}
}
