/*
 * Base for encounters: holds description text and two option labels, defaulting to OK and CANCEL,
 * with virtual click handlers that do nothing.
 */
using UnityEngine;

public class EncounterData : MonoBehaviour {

    public string description;
    public string option1 = "OK";
    public string option2 = "CANCEL";

    public virtual void clickOk() {
       
    }

    public virtual void clickCancel() {
       
    }
    
}
