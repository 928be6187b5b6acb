using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out the boarding paths of a tilemap's aboard sections in turn, so that soldiers
/// boarding one after the other spread over the sections.
/// </summary>
public class AboardSystem : MonoBehaviour
{
	public TilemapData tilemap;
	public AboardSection[] sections = new AboardSection[0];

	int nextSection;

	void Awake()
	{
		if (tilemap == null)
		{
			tilemap = GetComponentInParent<TilemapData>();
		}
	}

	public TilemapData getTilemapdata()
	{
		return tilemap;
	}

	public List<Tiledata> getNextPath()
	{
		AboardSection[] list = sections;
		if (list.Length == 0 && tilemap != null && tilemap.aboardSections != null)
		{
			list = tilemap.aboardSections;
		}
		List<Tiledata> path = new List<Tiledata>();
		if (list.Length == 0)
		{
			return path;
		}
		nextSection %= list.Length;
		list[nextSection].addToPath(path);
		nextSection++;
		return path;
	}
}
