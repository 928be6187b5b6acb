/*
 * Fills the confirm window for a chosen save, or for a new game when there is no player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreYouSureToLoadWindow : MonoBehaviour
{
	public Text questionText;
	public Text locationText;
	public Text playtimeText;

	public void setLoadFile(PlayerData playerData)
	{
		if (playerData == null)
		{
			questionText.text = "Start a new game?";
			locationText.text = string.Empty;
			playtimeText.text = string.Empty;
			return;
		}

		questionText.text = "Load this game?";
		locationText.text = StringMap.getText(playerData.startLocationName);

		// For example 7500 seconds gives 125 whole minutes, 2 hours, and 5 minutes left, shown as
		// "2H 5Min"; seconds are dropped.
		float minutes = Mathf.Floor(playerData.totalPlayTime / 60);
		float hours = Mathf.Floor(minutes / 60);
		minutes -= hours * 60;
		playtimeText.text = hours + "H " + minutes + "Min";
	}
}
