using UnityEngine;

// the squad part of the in-stage hud: one CharPanelScript per commando slot and the consumable quick slots
public class CombatHud : MonoBehaviour {
	public static CombatHud instance;

	public CharPanelScript[] charPanels = new CharPanelScript[4];
	public HudItemSlot[] itemSlots = new HudItemSlot[2];

	int numActiveCommandos;

	void Awake()
	{
		if (instance == null) {
			instance = this;
		}
	}

	public static int getNumActiveCommandos()
	{
		return instance.numActiveCommandos;
	}

	public void registerNewSoldier(int index)
	{
		updateCharAt(index);
	}

	public void updateChars()
	{
		for (int i = 0; i < charPanels.Length; i++) {
			updateCharAt(i);
		}
	}

	public void updateCharAt(int index)
	{
		if (index >= charPanels.Length) {
			return;
		}
		DutyCommando commando = CommandoControl.getComando(index);
		CharPanelScript panel = charPanels[index];
		if (commando == null) {
			panel.gameObject.SetActive(false);
		} else {
			commando.soldierIndex = index;
			panel.soldierIndex = index;
			panel.gameObject.SetActive(true);
			panel.initWithCommando(commando);
		}
		countActiveCommandos();
	}

	public void selectAt(int index, bool selected)
	{
		if (index < charPanels.Length) {
			charPanels[index].setSelected(selected);
		}
	}

	public void refreshItemSlots()
	{
		GameObject[] pickups = GameData.getPickups();
		for (int i = 0; i < itemSlots.Length; i++) {
			itemSlots[i].showItem(i < pickups.Length ? pickups[i] : null);
		}
	}

	// commando slots are indexed 0..3 and may have holes: the count runs up to the last slot in use
	void countActiveCommandos()
	{
		numActiveCommandos = 0;
		for (int i = 0; i < charPanels.Length; i++) {
			if (CommandoControl.getComando(i) != null) {
				numActiveCommandos = i + 1;
			}
		}
	}
}
