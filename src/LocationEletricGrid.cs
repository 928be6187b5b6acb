using UnityEngine;

/// <summary>
/// The powered parts of a location (lights, fences, powered defences): on while the
/// location receives or exports energy.
/// </summary>
public class LocationEletricGrid : MonoBehaviour
{
	public GameObject[] poweredObjects = new GameObject[0];
	public GameObject[] unpoweredObjects = new GameObject[0];

	internal bool hasEnergy;

	public void updateEnergyStatus(bool hasEnergy)
	{
		this.hasEnergy = hasEnergy;
		for (int i = 0; i < poweredObjects.Length; i++)
		{
			if (poweredObjects[i] != null)
			{
				poweredObjects[i].SetActive(hasEnergy);
			}
		}
		for (int i = 0; i < unpoweredObjects.Length; i++)
		{
			if (unpoweredObjects[i] != null)
			{
				unpoweredObjects[i].SetActive(!hasEnergy);
			}
		}
	}
}
