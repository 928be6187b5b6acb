using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests
{
	public StageTests()
	{
		Host.Reset();
		GameData.usingLoadedData = false;
		GameData.stageIndex = 0;
		MainGame.aliveEnemies = 0;
	}

	// the stage's services: camera, layers, squad control, and the hud and game data kept from the boot
	internal static void Services()
	{
		GameObject hp = Host.Asset("NwHealthBar");
		hp.AddComponent<HealthBarSprite>().healthBar = hp.AddComponent<UnityEngine.UI.Image>();
		Resources.Add("HUD/player signs/NwHealthBar", hp);
		new GameObject("LayerData").AddComponent<LayerData>();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		GameObject cursor = new GameObject("MouseCursor");
		cursor.AddComponent<RectTransform>();
		cursor.AddComponent<MouseCursorSprite>();
		new GameObject("CommandoControl").AddComponent<CommandoControl>();
	}

	static T Inactive<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static StageManag Stage(params GameObject[] scripts)
	{
		StageManag sm = Inactive<StageManag>("StageManag");
		sm.stageScripts = new List<GameObject>(scripts);
		sm.gameObject.SetActive(true);
		return sm;
	}

	static void Hud()
	{
		new GameObject("GameData").AddComponent<GameData>();
		GeneralHud hud = Inactive<GeneralHud>("GeneralHud");
		hud.pausePopup = hud.gameObject.AddComponent<PausePopup>();
		hud.gameObject.AddComponent<CombatHud>().itemSlots = new HudItemSlot[0];
		hud.gameObject.SetActive(true);
	}

	[Fact]
	public void StageRunsCameraFocusCutsceneThenReturnsToManager()
	{
		Hud();
		SceneManager.SetBuildScenes("Management Scene", "Stage");
		SS_CameraFocus focus = null;
		SceneManager.sceneLoaded += (s, m) =>
		{
			if (s.name != "Stage") return;
			Services();
			Camera main = Camera.main;
			main.gameObject.AddComponent<GameCamera>();
			focus = Inactive<SS_CameraFocus>("Focus");
			focus.cameraRef = new GameObject("CutCam").AddComponent<Camera>();
			focus.cameraRef.transform.position = new Vector3(10, 20, -5);
			Stage(focus.gameObject, Inactive<ReturnToManager>("Return").gameObject);
		};
		SceneManager.LoadScene("Management Scene");
		Host.Frame();
		MainManager.loadScene("Stage");
		Host.Run(2);

		Assert.Equal("Stage", SceneManager.GetActiveScene().name);
		Assert.False(focus.isDone);
		Assert.True(Vector3.Distance(new Vector3(10, 20, -5), Camera.main.transform.position) < 1);
		Host.Run(2);

		Assert.Equal("Management Scene", SceneManager.GetActiveScene().name);
		Assert.True(MainManager.isLoadingFromStage());
	}

	[Fact]
	public void SequencerResumesSavedIndexSkipsOnShopCloseAndReportsStageComplete()
	{
		Hud();
		Services();
		GameData.usingLoadedData = true;
		GameData.stageIndex = 1;
		StageScript[] ss = new StageScript[4];
		for (int i = 0; i < ss.Length; i++) ss[i] = Inactive<StageScript>("SS" + i);
		DDMainShop shop = Inactive<DDMainShop>("Shop");
		shop.areYouSureToBuyScreen = shop.notEnoughMoneyScreen = new GameObject("Sure");
		shop.gameObject.SetActive(true);
		StageManag sm = Stage(ss[0].gameObject, ss[1].gameObject, ss[2].gameObject, ss[3].gameObject);
		Host.Run(0.5f);

		Assert.False(ss[0].gameObject.activeSelf);
		Assert.True(ss[1].gameObject.activeSelf);
		shop.closeShop();
		Host.Frame();
		Assert.False(ss[1].gameObject.activeSelf);
		Assert.True(ss[2].gameObject.activeSelf);
		Object.Destroy(ss[2].gameObject);
		Host.Run(0.1f);
		Assert.Equal(3, StageManag.getCurrentStageIndex());
		Assert.False(GameData.instance.stageSucess);

		ss[3].isDone = true;
		Host.Run(0.1f);
		Assert.True(GameData.instance.stageSucess);
		Assert.False(sm.enabled);
	}
}
