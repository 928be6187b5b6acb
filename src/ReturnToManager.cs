/*
 * Runs a stage step that, on init, resets the base state, marks itself as not done and calls
 * MainManager.exitStage to leave the stage.
 */
using UnityEngine;

public class ReturnToManager : StageScript {
	
    public override void init() 
    {
        base.init();    
        isDone = false;                     
        MainManager.exitStage();        
       
    }
    
    void Update () {
        
    }
}
