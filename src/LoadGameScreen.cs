/*
 * Drives the load-game screen: once StringMap exists it builds a list with a New Game button on
 * top and one LoadGameButton per .dat save file, newest first. Picking a button stores the chosen
 * PlayerData and file name and opens a confirmation window; confirm passes them to
 * GameData.loadGameFromPlayerData and fades the screen out, cancel closes the window and reselects
 * the picked button. The static instance lets the buttons reach this screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class LoadGameScreen : ScreenBehavior {
	public AudioClip dogdutyaudio;
	public AudioClip sobringitonaudio;

	AudioSource audioSource;
	public bool PressedOut;
	public GameObject AreYouSureWindow;
	public static LoadGameScreen instance;
	public GameObject loadFileButtonPrefab;

	List<LoadGameButton> gameLoadButtons = new List<LoadGameButton>();
	PlayerData currentPlayerData;
	string currentFileAddress;
	public RectTransform rectHolder;
	int lastClickedIndex;
	bool awaitingclick;
	public LoadGameButton loadGameRef;
	ScreenBehavior sb;
	int ticktime;
	public Animator blinkAnimator;


	// Use this for initialization
	void Awake () {
		instance = this;

		audioSource = GetComponent<AudioSource>();
		loadGameRef.gameObject.SetActive(false);
		AreYouSureWindow.SetActive(false);

		StartCoroutine(loadGamesList());
	}

	/// <summary>
	/// The buttons call StringMap.getText while filling themselves, so the list is built only after
	/// StringMap.instance is set.
	/// </summary>
	IEnumerator loadGamesList()
	{
		while (StringMap.instance == null)
		{
			yield return null;
		}

		refreshGamesList();
	}

	internal static void askToLoad(PlayerData playerData, string address, int clickIndex)
	{
		// While the confirmation is open, further clicks are ignored.
		if (instance.awaitingclick)
			return;

		instance.awaitingclick = true;
		// Update counts this down each frame and reads confirm or cancel only once it drops below
		// zero, about five frames later, so input in the frames right after opening does not
		// answer the window.
		instance.ticktime = 4;
		instance.lastClickedIndex = clickIndex;
		instance.currentFileAddress = address;
		instance.currentPlayerData = playerData;
		instance.AreYouSureWindow.GetComponent<AreYouSureToLoadWindow>().setLoadFile(playerData);
		instance.AreYouSureWindow.SetActive(true);
	}

	public void loadGame()
	{
		instance.awaitingclick = false;
		GameData.loadGameFromPlayerData(currentPlayerData, currentFileAddress);
		goOut();
	}

	public void disableQuestion()
	{
		instance.awaitingclick = false;
		instance.AreYouSureWindow.SetActive(false);
		// lastClickedIndex matches the list position: the New Game button is added first at 0 and
		// file buttons get 1, 2 and so on in the order added.
		gameLoadButtons[lastClickedIndex].GetComponent<Button>().Select();
	}

	public void refreshGamesList()
	{
		int i = 1;

		i = 0;
		for (; i < gameLoadButtons.Count; i++)
		{
			Destroy(gameLoadButtons[i].gameObject);
		}

		addNewGameButton(0);

		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
		FileInfo[] info = dir.GetFiles("*.*");

		// Sorted by last write time, newest first.
		System.Array.Sort<FileInfo>(info, delegate(FileInfo f1, FileInfo f2)
		{
			
			return f2.LastWriteTime.CompareTo(f1.LastWriteTime);
		});

		i = 1;
		foreach (FileInfo f in info)
		{
			
			if (f.Name.Contains(".dat"))
			{
				
				GameObject buttonObject = Instantiate(loadGameRef.gameObject);
				buttonObject.transform.SetParent(loadGameRef.transform.parent, false);
				LoadGameButton loadButton = buttonObject.GetComponent<LoadGameButton>();
				loadButton.getData(i, f.Name);

				buttonObject.SetActive(true);

				Vector2 pos = loadButton.rectT.anchoredPosition;
				// Each file button moves down by its height times its slot number, and the
				// scrolling holder grows by one scaled button height per file.
				pos.y -= (loadButton.rectT.sizeDelta.y) * i;
				Vector2 size = rectHolder.sizeDelta;
				size.y += loadButton.rectT.sizeDelta.y * loadButton.rectT.localScale.y;
				rectHolder.sizeDelta = size;

				loadButton.rectT.anchoredPosition = pos;
				gameLoadButtons.Add(loadButton);
				i++;
			}
		}

		gameLoadButtons[0].GetComponent<Button>().Select();

	}

	void addNewGameButton(int index)
	{
		GameObject buttonObject = Instantiate(loadGameRef.gameObject);
		buttonObject.transform.SetParent(loadGameRef.transform.parent, false);
		LoadGameButton loadButton = buttonObject.GetComponent<LoadGameButton>();
		loadButton.getData(index, string.Empty);

		buttonObject.SetActive(true);

		Vector2 pos = loadButton.rectT.anchoredPosition;
		pos.y += (loadButton.rectT.sizeDelta.y) * index;
		loadButton.rectT.anchoredPosition = pos;
		gameLoadButtons.Add(loadButton);

	}

	public void loadGame(int i)
	{
		Debug.Log("Load game data on GameData, for fucks sake!");
	}

	public override void isOn()
	{
	}

	public override void Update()
	{
		base.Update();
		ticktime--;
		if (awaitingclick && ticktime < 0)
		{
			if (ZLInput.pressedConfirm())
			{
				loadGame();
			}
			else if (ZLInput.pressedCancel())
			{
				disableQuestion();
			}
		}
	}

	public void goOut()
	{
		// PressedOut lets the blink, sound and fade start only once.
		if (PressedOut)
			return;

		blinkAnimator.SetTrigger("setBlink");
		fadeSpeed = 0.75F;
		audioSource.PlayOneShot(sobringitonaudio);
		Debug.Log("no cú!");
		setFadeOut();
		PressedOut = true;
	}

	public override void setOut()
	{
		IntroSceneMain.ZLinitGameLoad();
		base.setOut();
	}
}
