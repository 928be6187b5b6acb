/*
 * Fills one save-slot button on the load screen: given a slot number and a save file name, it
 * shows either a New Game entry (empty name) or the deserialized PlayerData's location, play time,
 * how long ago it was last played and a row of hero thumbnails. Clicking the button hands that
 * PlayerData, file name and slot index to LoadGameScreen.askToLoad, which asks for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class LoadGameButton : MonoBehaviour {
	public Text txt;
	public Text locationText;
	public Text playtimeText;
	public Text lastPlayText;
	public int datacode;
	internal RectTransform rectT;
	internal string address;
	public Image charThumbRef;
	PlayerData playerData;
	internal int index;

	public void showLoadedData(string loadtext)
	{
		txt.text = loadtext;
	}

	void Awake()
	{
		rectT = GetComponent<RectTransform>();
		// The template thumbnail stays hidden; getData clones it once per hero shown.
		charThumbRef.gameObject.SetActive(false);
	}

	public void loadGame()
	{
		LoadGameScreen.askToLoad(playerData, address, index);
	}

	internal void getData(int i, string address)
	{
		index = i;
		this.address = address;
		txt.text = "File " + i;
		// An empty file name marks the New Game slot, which clears the detail texts and reads no
		// file.
		if (address == string.Empty)
		{
			txt.text = "New Game";
			locationText.text = string.Empty;
			lastPlayText.text = string.Empty;
			playtimeText.text = string.Empty;
		}

		if (address == string.Empty)
			return;

		// The save is read from Application.persistentDataPath with BinaryFormatter as a
		// PlayerData; if no such file exists, the detail texts keep their prefab values and
		// playerData stays unset.
		if (File.Exists(Application.persistentDataPath + "/" + address))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(Application.persistentDataPath + "/" + address, FileMode.Open);
			playerData = (PlayerData)bf.Deserialize(file);
			file.Close();

			if (address != string.Empty)
			{
				locationText.text = StringMap.getText(playerData.startLocationName);

				// totalPlayTime is in seconds: for 3725 it gives 62 whole minutes and 1 whole
				// hour, and subtracting 60 leaves 2, shown as 1H 2Min.
				float playTimeHours = floatToHours(playerData.totalPlayTime);
				float playTimeMinutes = floatToMinutes(playerData.totalPlayTime);
				playTimeMinutes -= (playTimeHours * 60);

				Debug.Log("total play time: " + playerData.totalPlayTime + " and " + playTimeMinutes);

				playtimeText.text = playTimeHours + "H " + playTimeMinutes + "Min";

				DateTime now = DateTime.Now;

				if (playerData.lastPlayTime != string.Empty)
				{
					// lastPlayTime holds a DateTime.ToBinary value as a decimal string; the
					// largest whole unit picks the wording, so 26 hours shows 1 days ago and 3
					// hours 20 minutes shows 3 hours ago.
					long lastplaytimeLong = Convert.ToInt64(playerData.lastPlayTime);
					DateTime lastplaytimeDate = DateTime.FromBinary(lastplaytimeLong);

					TimeSpan ts = now.Subtract(lastplaytimeDate);
					if (ts.Days >= 1)
					{
						lastPlayText.text = "Last Played " + ts.Days + " days ago";
					}
					else if (ts.Hours >= 1)
					{
						lastPlayText.text = "Last Played " + ts.Hours + " hours ago";
					}
					else
					{
						lastPlayText.text = "Last Played " + ts.Minutes + " minutes ago";
					}
				}
				else
				{
					lastPlayText.text = string.Empty;
				}

			}
			else
			{
				lastPlayText.text = string.Empty;
				playtimeText.text = string.Empty;
			}

			// Squad heroes come first, one thumbnail per entry, each shifted right by its index
			// times the thumbnail's scaled width and given the hero prefab's first cameo sprite
			// from Resources.
			for (i=0; i < playerData.currentSquad.Count;i++ )
			{
				GameObject thumb = Instantiate(charThumbRef.gameObject);
				thumb.transform.SetParent(charThumbRef.transform.parent, false);
				thumb.SetActive(true);

				RectTransform rect = thumb.GetComponent<RectTransform>();
				Vector2 anchoredPos = rect.anchoredPosition;
				anchoredPos.x += i * rect.sizeDelta.x * rect.localScale.x;
				rect.anchoredPosition = anchoredPos;

				GameObject hero = Resources.Load("GameData/Heroes/" + playerData.currentSquad[i]) as GameObject;
				thumb.GetComponent<Image>().sprite = hero.GetComponent<DutyCommando>().cameo[0];
			}

			// Roster heroes not in the squad are appended after them; i keeps counting from the
			// squad size so these thumbnails continue the same row, and null or empty roster
			// entries are skipped.
			for (int roosterIndex = 0; roosterIndex < playerData.currentRooster.Count;roosterIndex++ )
			{
				
				bool found = false;
				if (playerData.currentRooster[roosterIndex] == null || playerData.currentRooster[roosterIndex] == string.Empty) continue;

				for (int squadIndex = 0; squadIndex < playerData.currentSquad.Count; squadIndex++)
				{
					if (playerData.currentRooster[roosterIndex] == playerData.currentSquad[squadIndex])
					{
						found = true;
					}
				}

				if (!found)
				{
					GameObject thumb = Instantiate(charThumbRef.gameObject);
				thumb.transform.SetParent(charThumbRef.transform.parent, false);
				thumb.SetActive(true);

				RectTransform rect = thumb.GetComponent<RectTransform>();
				Vector2 anchoredPos = rect.anchoredPosition;
				anchoredPos.x += i * rect.sizeDelta.x * rect.localScale.x;
				rect.anchoredPosition = anchoredPos;

				Debug.Log("r: " + playerData.currentRooster[roosterIndex]);
				GameObject hero = Resources.Load("GameData/Heroes/" + playerData.currentRooster[roosterIndex]) as GameObject;
				thumb.GetComponent<Image>().sprite = hero.GetComponent<DutyCommando>().cameo[0];
				i++;
				}

			}

		}
		

	}

	float floatToMinutesLeft(float totalPlayTime, float playTimeHours)
	{
		float minutesHour = totalPlayTime - (playTimeHours*(60*1000));
		return floatToMinutes(minutesHour);
	}

	float floatToMinutes(float totalPlayTime)
	{
		return Mathf.Floor(totalPlayTime / 60);
	}

	float floatToHours(float totalPlayTime)
	{
		float minutes = floatToMinutes(totalPlayTime);
		return Mathf.Floor(minutes / 60);
	}
}
