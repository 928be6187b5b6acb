/*
 * Mission target that, on activation, opens its mesh, moves to the neutral cover layer, grants
 * items and money with HUD popups, sets bombActivated and notifies objectToWarn. Each frame it
 * shows the rounded timeLeft and, while linked as an objective, HUD progress of 1 -
 * timeLeft/maxTime. reset restores the timer only while the bomb is not activated.
 */
using UnityEngine;

public class TreasureLocker : CommMissionTarget {
	public GameObject[] rewards;
	public int moneyReward;
	public TextMesh textField;
	public GameObject objectToWarn;
	private BlowAfterDead blowAfterDead;
	public GameObject objectToShowOnDefusing;
	public bool assignAsObjective;
	private bool linkedAsObjective;
	public Animator meshAnimator;
	internal bool bombActivated;
	public override void Awake() {
		blowAfterDead = GetComponent<BlowAfterDead>();
		base.Awake();
	}

	// Use this for initialization
	void Start () {
		if(timer!=null) timer.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
				if(textField!=null) {
					textField.text = ""+Mathf.Round( timeLeft );
				}
		
				if(linkedAsObjective) {
					// With timeLeft 3 of maxTime 12, progress shows 0.75.
					GameHud.showObjectiveData(1-(timeLeft/maxTime), "Installing bomb..." );
				}
		
	}

	public override void reset() {
		objectToShowOnDefusing.SetActive(false);
		if(!bombActivated) {
			if(timer!=null) timer.SetActive(false);
			timeLeft = maxTime;
			if(linkedAsObjective) {
				GameHud.hideObjectiveData();
				linkedAsObjective = false;
			}
		}
	}

	/// <summary>
	/// Sets the open state with a bool rather than a trigger, and grants no rewards.
	/// </summary>
	public override void hardActivate () {
		base.hardActivate ();

		gameObject.layer = LayerData.layerNeutralCover;
		meshAnimator.SetBool("setOpen", true );
	}
	
	public override void activate() {	
		base.activate();

		gameObject.layer = LayerData.layerNeutralCover;		
		meshAnimator.SetTrigger( "setOpen" );
		for(int i=0; i<rewards.Length; i++) {
			GameData.addToPlayerInventory(rewards[i]);
			GameHud.showItemFoundPopupOnHud(rewards[i].GetComponent<ItemID>(), transform.position);
		}
		if(moneyReward>0) {
			GameHud.showItemFoundPopupOnHud("$ "+moneyReward, transform.position);
			GameData.addPlayerMoney( moneyReward );
		}
		bombActivated = true;
		if(objectToWarn!=null) {
			objectToWarn.SendMessage("bombHasBeenPlanted");
		}
	}


}
