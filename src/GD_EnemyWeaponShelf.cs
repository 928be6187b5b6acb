/*
 * Picks enemy equipment by weight. Fill it with AddEquipment or addDefaultEquipment after
 * resetEquipmentList. closeEquipmentList then gives any shortfall below 100 to the standard item
 * and records maxPercentageValue, which getSortedEquipment uses for its roll.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GD_EnemyWeaponShelf
{
    public GameObject standard;

    public List<float> percentage = new List<float>();

    public List<GameObject> currentShelf;
    public float maxPercentageValue;

    internal bool closedFlag;
    internal void AddEquipment(ItemID item, float percentage)
    {
        currentShelf.Add(item.gameObject);
        this.percentage.Add(percentage);
    }

    internal void closeEquipmentList(GameObject standard)
    {
        closedFlag = true;

        float cumulativePercentage = 0;

        for (int i = 0; i < percentage.Count; i++)
        {
            cumulativePercentage += percentage[i];
        }

        if (standard != null)
        {
            // If the weights already reach 100, no standard item is added and the total can go
            // above 100, for example 120.
            if (cumulativePercentage < 100)
            {
                currentShelf.Add(standard);
                percentage.Add(100 - cumulativePercentage);
                cumulativePercentage = 100;
            }
        }
        maxPercentageValue = cumulativePercentage;
    }

    public GameObject getSortedEquipment()
    {
        if (currentShelf == null || currentShelf.Count <= 0)
        {
            return null;
        }

        // Example: weights 30 and 20 plus a standard 50. A roll of 42 skips the first item (42 >=
        // 30) and leaves 12, which is below 20, so the second item is returned. The last item is
        // returned without a test.
        float rand = Random.Range(0, maxPercentageValue);
        for (int i = 0; i < currentShelf.Count - 1; i++)
        {
            if (rand < percentage[i])
            {
                return currentShelf[i];
            }
            rand -= percentage[i];
        }
        return currentShelf[currentShelf.Count - 1];
    }

    internal void resetEquipmentList()
    {
        if (currentShelf != null)
        {
            currentShelf.Clear();
        }
        else
            currentShelf = new List<GameObject>();

        percentage.Clear();

    }

    internal void addDefaultEquipment(GD_EnemyWeaponShelf defaultShelf)
    {
        // Copies pairs by index, so the default shelf's two lists must have the same length.
        for (int i = 0; i < defaultShelf.currentShelf.Count; i++)
        {
            currentShelf.Add(defaultShelf.currentShelf[i]);
            percentage.Add(defaultShelf.percentage[i]);
        }
    }
}
