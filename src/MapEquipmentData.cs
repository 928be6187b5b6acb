/*
 * Serializable record pairing an item identifier with a float percentage; it holds no logic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MapEquipmentData
{
    public ItemID item;
    public float percentage;
}
