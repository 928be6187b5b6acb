/*
 * Scrolls a background texture by the road movement. The first call picks a mode: the Renderer's
 * first shared material offset (state 1), or otherwise the first terrain splat tile offset scaled
 * by ratio (state 2). dir signs each axis, with movement x driving u and z driving v.
 */
using UnityEngine;

public class RoadCombatBgUvMove : RoadCombatSpecialBgBase
{
	Renderer	mr;
    Terrain terrain;
    SplatPrototype[] splatPrototypes;
	public float	ratio = 15;
	int			state;

	public Vector3 dir			= new Vector3(-1, 0, -1);

	void Awake                                  (   )           {}
	void Update                                 (   )           {}

	internal override void updateRoadCombat(Vector3 roadMovement)
	{
		// Setup is lazy, so the first update only picks the mode and scrolls nothing.
		if ( state == 0 )														{
			mr = GetComponent<Renderer>( );
			if ( mr != null	)													{
				state	= 1;
			}																	else	{
				state	= 2;
				terrain = GetComponent<Terrain>();
				splatPrototypes = terrain.terrainData.splatPrototypes;
			}
		}																	else
		if ( state == 1 )														{
			Vector2 v		= mr.sharedMaterials[0].mainTextureOffset;
			v.x				+= Time.deltaTime * roadMovement.x * dir.x;
			v.y				+= Time.deltaTime * roadMovement.z * dir.z;
			mr.sharedMaterials[0].mainTextureOffset = v;
			mr.material.SetTextureOffset("_node_284", v);
		}																	else
		if ( state == 2 )														{
			Vector2 v		= splatPrototypes[0].tileOffset;
			v.x				+= Time.deltaTime * roadMovement.x * dir.x * ratio;
			v.y				+= Time.deltaTime * roadMovement.z * dir.z * ratio;
			splatPrototypes[0].tileOffset = v;
			// The splat array is assigned back so the terrain uses the new offset.
			terrain.terrainData.splatPrototypes = splatPrototypes;
		}

	}
}
