/*
 * Serializable settings for one production entry: its `Type`, a second `Type` named `typeToExist`
 * that defaults to `None`, an intensity and an item slot object.
 */
using UnityEngine;

[System.Serializable]
public class ProductionElement
{
    public enum Type {Reinforcement, Energy, Item, Ore, None }
    public Type type;
    public Type typeToExist = Type.None;
    public float intensity;

    public GameObject itemSlot;
}
