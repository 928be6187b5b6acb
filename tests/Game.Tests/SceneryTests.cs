/*
 * Builds each scenery or registry component on a fresh GameObject, advances Host by frames, then
 * reads back static layer fields, rotation or height. xUnit creates a new class instance for each
 * test, so the constructor's Host.Reset runs before every test.
 */
using UnityEngine;
using Xunit;

public class SceneryTests
{
	public SceneryTests()
	{
		Host.Reset();
	}

	[Fact]
	public void LayerRegistryResolvesEveryLayerItsCallersRead()
	{
		new GameObject("LayerData").AddComponent<LayerData>();

		foreach (System.Reflection.FieldInfo f in typeof(LayerData).GetFields())
			if (f.FieldType == typeof(int))
				Assert.True((int)f.GetValue(null) >= 0, f.Name);
		Assert.Equal(4, LayerData.layerWater);
		Assert.NotEqual(LayerData.layerSquadPlayer, LayerData.layerSquadEnemy);
	}

	[Fact]
	public void RandomRotatorTumblesItsObjectEveryFrame()
	{
		RandomRotator rotator = new GameObject("Rock").AddComponent<RandomRotator>();
		rotator.intensity = 5;

		Host.Frame();
		Quaternion first = rotator.transform.rotation;
		Host.Frame();

		Assert.NotEqual(Vector3.zero, rotator.currentRot);
		Assert.True(Quaternion.Angle(first, rotator.transform.rotation) > 0.01f);
	}

	[Fact]
	public void TruckBaseShakesThroughItsBaseClassUpdate()
	{
		PlayerTruckBase truck = new GameObject("Truck").AddComponent<PlayerTruckBase>();
		float[] heights = new float[300];

		for (int i = 0; i < heights.Length; i++)
		{
			Host.Frame();
			heights[i] = truck.transform.position.y;
		}

		// Height is sampled once per frame for 300 frames. The 61st sample must be at rest within
		// three decimals, and at least one sample must dip to -0.11 within 0.001.
		Assert.Equal(0f, heights[60], 3);
		Assert.Contains(heights, h => Mathf.Abs(h + 0.11f) < 0.001f);
	}
}
