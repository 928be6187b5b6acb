/*
 * Accepting this encounter loads the Encounter_Random scene, then runs the base handler.
 */
using UnityEngine;

public class Encounter_Ambush : EncounterData {

	public Encounter_Ambush() { 
       
    }
    public override void  clickOk() {
        Application.LoadLevel("Encounter_Random");
        base.clickOk();
    }
}
