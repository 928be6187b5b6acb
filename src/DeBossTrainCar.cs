using UnityEngine;

public class DeBossTrainCar : MonoBehaviour
{

	/// <summary>
	/// Set by setToUpdate and cleared by unsetUpdate. This class's Update doesn't read it.
	/// </summary>
	internal bool isUpdating;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	}

	public void setToUpdate()
	{
		isUpdating = true;
	}
	public void unsetUpdate()
	{
		isUpdating = false;
	}
}
