/*
 * A mission target that a commando works on over time. init starts the work and shows a progress
 * bar. Each CommandoWorkingOn call counts timeLeft down, and once it drops below zero the worker
 * is finished and the target activates. Activation hides the bar, passes activation on to any
 * targetToActivate, and flags a MissionObjective on the same object as complete. The bar is
 * created from Resources on first use and follows the target while it is on screen.
 */
using UnityEngine;

public class CommMissionTarget : MissionTarget {
    HealthBarSprite progressBar;
    public override void Awake() {
        base.Awake();
    }

    void initProgressBar() {
        GameObject g = (GameObject)Instantiate(Resources.Load("HUD/player signs/ProgressBar_Lockpick"));
        progressBar = g.GetComponent<HealthBarSprite>();
        progressBar.addToLayer(GameHud.addToHlLayer(progressBar.transform));
    }

    void hideProgressBar() {
        if (progressBar != null) { 
            progressBar.gameObject.SetActive(false);
        }
        
    }
    void showProgressBar() {
        if (progressBar == null) {
            initProgressBar();
        }
        progressBar.gameObject.SetActive(true);
    }

    public override void CommandoWorkingOn()
    {
        if (timer != null) {
            timer.SetActive(true);
        }
        base.CommandoWorkingOn();
        timeLeft -= Time.deltaTime;
        
        // Relies on init having created the bar through showProgressBar.
        progressBar.updateValues(timeLeft , maxTime   );
        updateScreenHudPos();
        if (timeLeft < 0f) {
            //finished lockpicking
            assignedWorker.finishWorking();
            activate();
            
        }
    }
    public override void hardActivate() {
        base.hardActivate();
        if (targetToActivate != null) {
            targetToActivate.hardActivate();
        }
    }
    public override void activate() {
        base.activate();
        hideProgressBar();
        if (targetToActivate != null) {
            targetToActivate.activate();
        }
        MissionObjective m = GetComponent<MissionObjective>();
        if (m != null) {
            m.flagAsComplete();
        }
        
    }
    public override void unassignCommando()
    {
        base.unassignCommando();
        hideProgressBar();

    }
	public override void init (DutyCommando dutyCommando)
	{
        Debug.Log("icinialize!!!");
        // A target that is already activated releases the commando at once.
        if (activated) {
            dutyCommando.finishWorking();
            return;
        }
		base.init (dutyCommando);
       showProgressBar();
	}
    bool onScreen;
    Vector3 screenPos;
    internal bool updateScreenHudPos()
    {
        Vector3 viewportPos = Camera.main.WorldToViewportPoint(transform.position);

        screenPos = viewportPos;
        // The target counts as on screen inside the viewport, with 0.05 of slack below the bottom
        // edge.
        onScreen =  (viewportPos.x >= 0f && viewportPos.x <= 1f && viewportPos.y >= -.05f && viewportPos.y <= 1f);
        if (onScreen)
        {
            if (progressBar != null)
            {
                progressBar.updateScreenPos(screenPos);
            }
        }
        return onScreen;

    }
}
