/*
 * A named list of tiles; add appends without checking for duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileGroup {
public string name;
public List<Tiledata> tiles = new List<Tiledata>();
	internal void add (Tiledata td){
		tiles.Add(td);
	}
}
