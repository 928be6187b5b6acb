/*
 * Drives one HUD portrait panel for a commando. initWithCommando binds a DutyCommando and marks
 * the panel in use. After that, Update refreshes the health, armor and EDC bars from that soldier
 * each frame. setSelected, called from Start or from outside, toggles a white background, tints
 * the portrait and makes the cameo animation run forward or backward. A click on the portrait
 * sends soldierIndex to CommandoControl, and a click on the EDC bar asks the soldier to discharge.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharPanelScript : MonoBehaviour {

	public Image charPanel,healthBar,armorBar,edcBar,edcBarFill,bgUI;
	public Sprite[] bgs;
	public Image specialIcon;
	public Image specialIcon2;
	public Text numExtras2;
	internal DutyCommando soldier;
	public GameObject whiteBg;
	public int soldierIndex = 0;
	public bool selected = false;
	private float currentAlpha = 1f;
	bool goingUp  ;
	private Color std = new Color(255, 255, 255, 128);
	private Color orange = new Color(1f, .5f, 0, 1f);
	private bool inUse = false;
	public GameObject weaponSlot;
	public GameObject equipmentSlot;

	public bool dontFadeCameo = false;
	int selectCameoIndex;
	float cameoInteral;
	private DutyCommando dutyCommando;
	// Use this for initialization
	void Start () {
		setSelected(dontFadeCameo);
	}
	public void updateArmorValues(float current, float max){
		float ratio = current/max;
		// Negative armor, for example -5 of 100, gives -0.05 and is floored to 0, so the bar shows
		// empty.
		if(ratio <0){
			ratio=0;
		}
		armorBar.fillAmount = ratio;
	}

	public void setSelected(bool selected){
		whiteBg.SetActive(selected);
		this.selected = selected;
		if(selected){
			charPanel.color = Color.white;
		}else{
			charPanel.color = Color.gray;
		}
	}


	// Update is called once per frame
	void Update () {
		// Until initWithCommando runs, soldier and dutyCommando are unset, so the panel does
		// nothing each frame.
		if(!inUse){
			return;
		}
		cameoInteral -= Time.deltaTime;
		// Every 0.07 seconds the cameo steps one frame toward 2 when selected or toward 0 when
		// not, clamped to sprites 0..2. From frame 0, selecting reaches frame 2 after two steps.
		if(cameoInteral <0f){
			cameoInteral = .07f;
			if(selected){
				selectCameoIndex++;
			}else{
				selectCameoIndex--;
			}
			selectCameoIndex = Mathf.Clamp(selectCameoIndex,0 ,2);
	        charPanel.sprite = dutyCommando.cameo[selectCameoIndex];

		}

		// Unless dontFadeCameo is set, a dead soldier's panel is forced out of selection, which
		// also runs the cameo back to frame 0.
		if(!dontFadeCameo){
			if(!soldier.isAlive){
				if(selected){
					setSelected(false);
				}
			}
		}
		healthBar.fillAmount = ZLUtils.getRatio(soldier.currentEnergy, soldier.maxEnergy);
		float healthRatio = soldier.currentEnergy /soldier.maxEnergy;
        // With 40 of 100 energy the ratio is 0.4, which is tested against the full threshold, then
        // the medium one, and falls to the low color if it exceeds neither.
        if (healthRatio > MainCon.ratioHealthFull)
        {
            healthBar.color = MainCon.colorHealthFull;
        }
        else if (healthRatio > MainCon.ratioHealthMedium)
        {
            healthBar.color = MainCon.colorHealthMedium;
        }
        else
        {
            healthBar.color = MainCon.colorHealthLow;
        }
        updateArmorValues(soldier.currentArmor, soldier.maxArmor);

        if (soldier.isAlive)
        {
            updateEDCShow();
        }
        else {
            edcBarFill.fillAmount = 0;
        }
	}

	private void updateEDCShow() {
		edcBarFill.fillAmount = ZLUtils.getRatio(soldier.edc , soldier.edcMax);

        if (soldier.extraItemID != null)
        {
			numExtras2.text = "x" + soldier.numSpecialExtras;
        }

        // While EDC is full, currentAlpha swings between 0 and 1 at five units per second, so each
        // swing takes 0.2 seconds, and goingUp flips at each end.
        if (soldier.edc == soldier.edcMax)
        {
            if (goingUp)
            {
                currentAlpha += Time.deltaTime * 5f;
                if (currentAlpha > 1f)
                {
                    currentAlpha = 1f;
                    goingUp = false;
                }
            } else {
                currentAlpha -= Time.deltaTime * 5f;
                if (currentAlpha < 0f)
                {
                    currentAlpha = 0f;
                    goingUp = true;
                }
            }
        }
	}
	public void clickedOnCommando(){
		
		CommandoControl.instance.selectedSoldierOnHud(soldierIndex);
	}
	public void clickedOnEDC(){
        soldier.askToDischarge();
	}

	/// <summary>
	/// Must run before Update does any work. If the special weapon has no HUD icon, forceIconForHud
	/// supplies one. The health bar starts at a quarter until the next Update overwrites it.
	/// </summary>
	internal void initWithCommando(DutyCommando dutyCommando)
	{
        this.dutyCommando = dutyCommando;
        inUse = true;
        charPanel.sprite = dutyCommando.cameo[0];
		bgUI.GetComponent<SoldierRef>().soldier = dutyCommando;
        soldier = dutyCommando;
		specialIcon.sprite = dutyCommando.specialItem.GetComponent<SpecialWeapon>().iconForHud;
			if(specialIcon.sprite == null){
				specialIcon.sprite = dutyCommando.specialItem.GetComponent<SpecialWeapon>().forceIconForHud();
			}
		healthBar.fillAmount = 0.25f;
	}
}
