/*
 * Tags a GameObject with a DutyCommando and an integer index.
 */
using UnityEngine;

public class SoldierRef : MonoBehaviour {
	public int index;
	public DutyCommando soldier;
}
