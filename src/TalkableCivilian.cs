/*
 * Drives a clickable civilian that either opens a management window or speaks a line. init runs
 * talkText for the civilian's type and then ends the commando's work. OnEnable shows a warning
 * sign when the matching screen has something new.
 */
using UnityEngine;

public class TalkableCivilian : MissionTarget
{
	public CivilianType civilianType = CivilianType.standard;
	public GameObject warningSign;

	public string textToSpeak = "Hello my friend...";

	public override void init(DutyCommando dutyCommando)
	{
		talkText();

		// When activated, the worker already assigned finishes; otherwise the commando is
		// unassigned and the one passed in finishes.
		if (activated)
		{
			assignedWorker.finishWorking();
		}
		else
		{
			unassignCommando();
			dutyCommando.finishWorking();
		}
	}

	private void OnEnable()
	{

		// The sign is reset to hidden first, so it only shows when one of the checks below turns
		// it on; the garage check also needs a current vehicle.
		if (warningSign != null)
		{
			warningSign.SetActive(false);
		}
		if (civilianType == CivilianType.openGarage)
		{
			if (MapPlayerVehicle.currentVehicle != null)
			{
                if (GameData.instance.hasNewTurret())
                {
                    warningSign.SetActive(true);
                }
			}

		}
		else if (civilianType == CivilianType.openGeneralShop)
        {
            if (GameData.instance.hasNewItemForSale())
            {
                warningSign.SetActive(true);
            }
		}
		else if (civilianType == CivilianType.openSquadSetup)
		{
			if (GameData.instance.hasNewSquadMember())
			{
				warningSign.SetActive(true);
			}
		}
		else
		{
			// Standard and openMainManager civilians show their line as soon as they are enabled.
			ChatSequence.showBaloon(gameObject, textToSpeak);
		}
	}

	private void talkText()
	{
		if (civilianType == CivilianType.openMainManager)
		{
			ManagementHud.instance.showMainManagement();
		}
		else if (civilianType == CivilianType.openGarage)
		{
			if (MapPlayerVehicle.currentVehicle != null)
			{
				ManagementHud.instance.showGarageWindow();
			}
			else
			{
				ChatSequence.showBaloon(gameObject, "Enter on your vehicle first!");
			}
		}
        else if (civilianType == CivilianType.openGeneralShop)
        {
            ManagementHud.instance.showGeneralShopWindow();
        }
		else if (civilianType == CivilianType.openSquadSetup)
		{
			ManagementHud.instance.showSquadManagWindow();
		}
		else
		{
			ChatSequence.showBaloon(gameObject, textToSpeak);
		}
	}

	public enum CivilianType
	{
		standard,
		openGarage,
		openSquadSetup,
		openGeneralShop,
		openMainManager
	}

}
