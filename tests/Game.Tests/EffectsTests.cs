using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Stage triggers, visual and feedback helpers, the helper library, gamepad steering and the scene leftovers.
public class EffectsTests
{
	public EffectsTests()
	{
		Host.Reset();
		Field.Build();
	}

	static GameObject Area(Vector3 pos, GameObject toActivate)
	{
		GameObject area = new GameObject("Area");
		area.SetActive(false);
		area.transform.position = pos;
		area.AddComponent<BoxCollider>().isTrigger = true;
		area.AddComponent<StageHitArea>().objToActivate = toActivate;
		area.SetActive(true);
		return area;
	}

	[Fact]
	public void HitAreaActivatesItsObjectWhenACommandoEntersNotAFoe()
	{
		GameObject reinforcements = new GameObject("Reinforcements");
		reinforcements.SetActive(false);
		GameObject other = new GameObject("Other");
		other.SetActive(false);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(-5, 0, 0), false, 0);
		Field.Soldier<Enemy_BasePatrol>(new Vector3(5, 0, 5), true, 0);
		StageHitArea area = Area(new Vector3(0, 0, 0), reinforcements).GetComponent<StageHitArea>();
		StageHitArea foeArea = Area(new Vector3(5, 0, 5), other).GetComponent<StageHitArea>();
		Host.Run(0.2f);
		Assert.False(area.triggered);

		mate.goToPath(TilemapUtilities.getPath(mate.gameObject, new Vector3(3, 0, 0)));
		Host.Run(3);

		Assert.True(area.triggered && reinforcements.activeSelf);
		Assert.False(foeArea.triggered || other.activeSelf);
	}

	[Fact]
	public void ProximityTriggerFiresWhenTheMainBoatComesNear()
	{
		GameObject boat = new GameObject("_MainBoat");
		boat.transform.position = new Vector3(0, 0, -20);
		GameObject ambush = new GameObject("Ambush");
		ambush.SetActive(false);
		StageProximityTrigger trigger = new GameObject("Trigger").AddComponent<StageProximityTrigger>();
		trigger.triggerObject = ambush;
		trigger.minimunDistance = 6;
		Host.Run(0.5f);
		Assert.False(ambush.activeSelf);

		boat.transform.position = new Vector3(0, 0, -5);
		Host.Frame();

		Assert.True(ambush.activeSelf);
	}

	[Fact]
	public void StealthStageShowsOnlyItsStartSection()
	{
		GameObject stage = new GameObject("Stage");
		stage.SetActive(false);
		StageSection[] sections = new StageSection[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject s = Field.Child(stage, "Section" + i);
			s.AddComponent<EnemyHQ>();
			sections[i] = s.AddComponent<StageSection>();
			sections[i].cameraCenterPoint = s;
		}
		stage.AddComponent<StealthStageManager>().startSection = sections[1];
		stage.SetActive(true);

		Host.Frame();

		Assert.True(sections[1].gameObject.activeSelf);
		Assert.False(sections[0].gameObject.activeSelf || sections[2].gameObject.activeSelf);
		Assert.False(sections[0].GetComponent<EnemyHQ>().turnedOn);
		Assert.Same(sections[1], StageSection.instance);
	}
}
