using UnityEngine;

public class RoadCombatBgUvMove : RoadCombatSpecialBgBase
{
	Renderer	mr;
    Terrain terrain;
    SplatPrototype[] splatPrototypes;
	public float	ratio = 15;
	int			sttt;

	public Vector3 dir			= new Vector3(-1, 0, -1);

	void Awake                                  (   )           {}
	void Update                                 (   )           {}

	internal override void updateRoadCombat(Vector3 oo)
	{
		if ( sttt == 0 )														{
			mr = GetComponent<Renderer>( );
			if ( mr != null	)													{
				sttt	= 1;
			}																	else	{
				sttt	= 2;
				terrain = GetComponent<Terrain>();
				splatPrototypes = terrain.terrainData.splatPrototypes;
			}
		}																	else
		if ( sttt == 1 )														{
			Vector2 v		= mr.sharedMaterials[0].mainTextureOffset;
			v.x				+= Time.deltaTime * oo.x * dir.x;
			v.y				+= Time.deltaTime * oo.z * dir.z;
			mr.sharedMaterials[0].mainTextureOffset = v;
			mr.material.SetTextureOffset("_node_284", v);
		}																	else
		if ( sttt == 2 )														{
			Vector2 v		= splatPrototypes[0].tileOffset;
			v.x				+= Time.deltaTime * oo.x * dir.x * ratio;
			v.y				+= Time.deltaTime * oo.z * dir.z * ratio;
			splatPrototypes[0].tileOffset = v;
			terrain.terrainData.splatPrototypes = splatPrototypes;
		}

	}
}
