/*
 * Groups references, set in the Inspector, to the shop and instructions HUDs, the money and buy
 * labels, and the game; Start does nothing.
 */
using UnityEngine;

public class HudControl : MonoBehaviour {

	public GameObject shopHud;
	public GameObject instructionsHud;

	public TextMesh moneyText;

	public MainGame mainGame;

	public GameObject buy1;
	public GameObject buy2;

	public TextMesh buytext1;
	public TextMesh buytext2;

	private bool shopIsOn;
	// Use this for initialization
	void Start () {
	
	}
}
