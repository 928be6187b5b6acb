/*
 * One lightning link: target, ray start, remaining chain depth, child links.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeslaTargetData {
	public BaseDuty target;
	public List<TeslaTargetData> chain;
	public int count;
	public GameObject previous;
}
