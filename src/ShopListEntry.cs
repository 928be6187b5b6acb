/*
 * Serializable pairing of a turret prefab with its price, 100 by default, editable in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class ShopListEntry {
	public GameObject turretPrefabRef;
	public float price = 100f;
}
