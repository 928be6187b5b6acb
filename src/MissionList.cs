/*
 * Tracks a location's mission objectives and shows their progress on the HUD. updateMission builds
 * the groups once from child MissionObjective components and restores completion from saved
 * MissionData; initMission and updateMissionStatus rely on those groups existing. Each refresh
 * recounts the groups and moves through three states: objectives (0), a final task to kill the
 * location's remaining soldiers (1), and complete (2). The complete state marks the location
 * complete and saves the game. finishWithSoldiersKilled decides whether the kill phase is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionList : MonoBehaviour
{
    string objtxt = string.Empty;
    List<MissionObjective> targetObjectives;
    List<MissionObjective> treasureObjectives;
    List<MissionObjective> customObjectives;

    int targetsLeft;
    int treasuresLeft;
    int targetsTotal;
    int treasuresTotal;
    bool triggeredLastMission;
    bool missionComplete;
    TilemapData tilemap;

    Location location;
    private ReinforcementSystem reinforcementSystem;
    bool isActive;
    internal List<MissionGroup> missionGroup;
    bool missionDataMade;
    float countInterval = 0.5f;
    int alarmsLeft;
    int numEnemies;
    public int state;
    /// <summary>
    /// The state values are 0 for objectives, 1 for the final kill phase and 2 for completion.
    /// </summary>
    int stateFinalMission = 1;
    private int stateMissionComplete = 2;
    int stateMissions = 0;
    /// <summary>
    /// When false, the soldier-kill phase is skipped and the mission completes as soon as every
    /// group is clear.
    /// </summary>
    public bool finishWithSoldiersKilled = true;

    void Awake()
    {
        // Stays disabled until updateMission or initMission enables it.
        enabled = false;
    }

    internal void initMission(TilemapData tilemap, Location location, ReinforcementSystem reinforcementSystem)
    {
        isActive = true;
        enabled = true;

        this.tilemap = tilemap;
        this.location = location;
        this.reinforcementSystem = reinforcementSystem;
        OnEnable();
        showMissionData();
        GameHud.showObjetivesTab(true);
        // Reads missionGroup, so updateMission must have run before initMission.
        tagMissionObjects(true);
    }

    private void tagMissionObjects(bool show)
    {
        for (int i = missionGroup.Count - 1; i >= 0; i--)
        {
            // Besides toggling icons, this resets each group's counters; checkForMissionsComplete
            // recomputes them on the next refresh.
            missionGroup[i].targetsLeft = missionGroup[i].missions.Count;
            missionGroup[i].targetsToComplete = 0;
            for (int j = missionGroup[i].missions.Count - 1; j >= 0; j--)
            {
                // Only pending objectives have their icons toggled; completed ones keep their
                // current icon state.
                if (missionGroup[i].missions[j] != null && !missionGroup[i].missions[j].isComplete())
                {
                    missionGroup[i].missions[j].showMissionIcon(show);
                }
            }
        }
    }

    internal void endMission()
    {

        isActive = false;
        enabled = false;
        onDisable();

        tagMissionObjects(false);
    }

    private void initMissionProcedures()
    {

    }

    internal void updateMission(TilemapData tilemap, Location location, ReinforcementSystem reinforcementSystem)
    {
        enabled = true;
        this.tilemap = tilemap;
        this.location = location;
        this.reinforcementSystem = reinforcementSystem;

        updateFromGameData();
    }

    internal void updateMissionStatus()
    {
        writeObjectivesText();
    }

    private void updateFromGameData()
    {
        updateFromGameData(true);
    }

    private void updateFromGameData(bool showMissionOnHud)
    {
        // Groups are built once per component. Later calls do nothing, so objectives added
        // afterwards are not picked up.
        if (missionDataMade)
        {
            return;
        }
        missionDataMade = true;
        // Works on a new list so that checkIfComplete can remove matched records without changing
        // the list GameData returned.
        List<MissionData> allMissions = new List<MissionData>();
        List<MissionData> savedMissions = GameData.instance.getCurrentMissionData(location.name);

        if (savedMissions != null)
        {
            for (int i = 0; i < savedMissions.Count; i++)
            {
                allMissions.Add(savedMissions[i]);
            }
        }

        missionGroup = new List<MissionGroup>();
        MissionObjective[] objectives = GetComponentsInChildren<MissionObjective>();
        List<MissionObjective> refs = new List<MissionObjective>();

        for (int i = 0; i < objectives.Length; i++)
        {
            // Each objective registers with this list, then takes its completion from the first
            // saved record with its name.
            objectives[i].signOnMissionList(this);
            refs.Add(objectives[i]);
            checkIfComplete(objectives[i], allMissions);
        }

        // Grouping: the first remaining objective starts a group and pulls in every other
        // objective with the same objectiveType and GameObject name. Worked example: three DESTROY
        // objectives named Tower plus one LOOT objective named Tower give a group of 3 and a group
        // of 1.
        while (refs.Count > 0)
        {
            MissionObjective mo = refs[0];
            mo.getLocationRef(location);
            refs.RemoveAt(0);
            MissionGroup mg = new MissionGroup();
            mg.AddMissionObjective(mo);
            missionGroup.Add(mg);
            string name = mo.gameObject.name;

            if (refs.Count > 0)
            {
                // Iterates backwards so that RemoveAt keeps the remaining indexes valid.
                for (int i = refs.Count - 1; i >= 0; i--)
                {
                    if (refs[i].objectiveType == mo.objectiveType && refs[i].gameObject.name == name)
                    {
                        mg.AddMissionObjective(refs[i]);
                        refs.RemoveAt(i);
                    }
                }

            }
            mg.maxSize = mg.missions.Count;
            mg.targetsLeft = mg.missions.Count;

            // The group text is the localised template for the objective type, with {target}
            // replaced by the localised object name.
            string missionText = StringMap.getText(mo.objectiveType.ToString());
            missionText = missionText.Replace("{target}", StringMap.getText(mo.gameObject.name));

            mg.text = missionText;
        }

        // Marks the location complete when loaded data already has every group done.
        if (checkForMissionsComplete())
        {
            location.setLocationComplete(true);
        }
    }

    private void writeObjectivesText()
    {
        updateMissionText();
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
    }

    private void showMissionData()
    {
        updateMissionText();
    }

    void checkIfComplete(MissionObjective missionObjective, List<MissionData> savedMissions)
    {
        for (int i = 0; i < savedMissions.Count; i++)
        {
            // A matched record is removed, so several objectives with the same name each use a
            // separate record, in order. Worked example: records [Radar done, Radar not done] make
            // the first Radar objective found complete and the second not.
            if (missionObjective.name == savedMissions[i].missionName)
            {
                if (savedMissions[i].isCompleted)
                {
                    missionObjective.setAsCompleteByGameFile();
                }
                savedMissions.RemoveAt(i);
                return;
            }
        }
    }

    private void updateMissionText()
    {
        // Before updateMission has built the groups there is nothing to show.
        if (!missionDataMade) return;

        Debug.Log("triggered");
        // Must run first, because it recomputes alarmsLeft, used just below, and rebuilds the HUD
        // objective lines.
        bool missionClear = checkForMissionsComplete();
        if (location != null)
        {
            if (location.reinforcementSystem == null)
            {
                // If the location has no reinforcement system, one is looked up on the parent.
                location.reinforcementSystem = transform.parent.GetComponent<ReinforcementSystem>();
            }
            // The wanted level shows only while alarms remain to be disabled.
            if (location.reinforcementSystem != null && alarmsLeft > 0)
            {
                GameHud.instance.showWantedLevel(location.reinforcementSystem.getRatio());
            }
            else
            {
                GameHud.instance.showWantedLevel(0f);
            }
        }

        if (state == stateMissions)
        {
            if (missionClear)
            {
                GameHud.instance.showWantedLevel(0f);
                // triggeredLastMission makes this transition happen once. triggerLastKillMission
                // switches state to 1, so the final-phase block below runs in this same call.
                if (!triggeredLastMission)
                {
                    if (finishWithSoldiersKilled)
                    {
                        triggerLastKillMission();
                    }
                    else
                    {
                        triggerMissionComplete();
                    }
                }
            }
            GameHud.writeOnObjetivesTab(string.Empty);
        }

        if (state == stateFinalMission)
        {
            countInterval = 0.5f;
            // Soldiers are recounted on every refresh. With none left the mission completes;
            // otherwise the HUD shows one objective such as x3.
            location.updateSoldiersList();
            numEnemies = location.getAttachedSoldiersList().Count;
            for (int i = 0; i < numEnemies; i++)
            {
                location.getAttachedSoldiersList()[i].signAsMission(this);
            }
            Debug.Log("final mission: " + numEnemies);
            if (numEnemies == 0)
            {
                triggerMissionComplete();
            }
            else
            {
                GameHud.clearObjectives();
                GameHud.addObjective(IconMap.instance.missionEnemiesLeft, "x" + numEnemies);
            }
        }
        else if (state == stateMissionComplete)
        {
            hideObjectivesTab();
        }
    }

    private void hideObjectivesTab()
    {
        GameHud.clearObjectives();
        GameHud.showObjetivesTab(false);
        GameHud.instance.showWantedLevel(0f);
    }

    private bool checkForMissionsComplete()
    {

        int completedGroups = 0;
        // Reset here, recounted over pending DISABLE_ALARM objectives, then passed to
        // location.setNumAlarms at the end.
        alarmsLeft = 0;


        for (int i = missionGroup.Count - 1; i >= 0; i--)
        {
            // targetsLeft starts at the group size and drops by one for each null or completed
            // objective and for each ID_NO_MISSION objective. targetsToComplete counts the pending
            // ones.
            missionGroup[i].targetsLeft = missionGroup[i].missions.Count;
            missionGroup[i].targetsToComplete = 0;
            for (int j = missionGroup[i].missions.Count - 1; j >= 0; j--)
            {
                if (missionGroup[i].missions[j] == null || missionGroup[i].missions[j].isComplete())
                {
                    missionGroup[i].targetsLeft -= 1;
                }
                else
                {
                    missionGroup[i].targetsToComplete++;
                    if (missionGroup[i].missions[j].objectiveType == MissionObjective.ObjectiveType.ID_MISSION_DISABLE_ALARM)
                    {
                        alarmsLeft++;
                    }
                }
                if (missionGroup[i].missions[j].objectiveType == MissionObjective.ObjectiveType.ID_NO_MISSION)
                {
                    missionGroup[i].targetsLeft -= 1;
                }
            }

        }

        // The HUD lines are rebuilt from scratch on every check.
        GameHud.clearObjectives();
        objtxt = string.Empty;

        int pi = 0;
        for (int i = missionGroup.Count - 1; i >= 0; i--)
        {

            objtxt = string.Empty;

            // ID_NO_MISSION groups count as done and get no HUD line.
            if (missionGroup[i].missions[0].objectiveType == MissionObjective.ObjectiveType.ID_NO_MISSION)
            {
                completedGroups++;
                continue;
            }

            // Worked example: a group of two towers with one destroyed has targetsLeft 1 and
            // yields "<color=white>x1</color> \n". Once both are destroyed it turns green with x0
            // and counts as completed.
            if (missionGroup[i].targetsLeft == 0)
            {
                objtxt += "<color=green>";
                completedGroups++;
            }
            else
            {
                objtxt += "<color=white>";
            }
            pi++;

            if (missionGroup[i].maxSize >= 1)
            {
                objtxt += "x" + missionGroup[i].targetsLeft;
            }

            objtxt += "</color> \n";

            // The icon follows the group's first objective. Types not listed here still count
            // toward completion but get no HUD line.
            if (missionGroup[i].missions[0].objectiveType == MissionObjective.ObjectiveType.ID_MISSION_DESTROY)
            {
                GameHud.addObjective(IconMap.instance.missionDestroy, objtxt);
            }
            else if (missionGroup[i].missions[0].objectiveType == MissionObjective.ObjectiveType.ID_MISSION_DISABLE_ALARM)
            {
                GameHud.addObjective(IconMap.instance.missionAlarm, objtxt);
            }
            else if (missionGroup[i].missions[0].objectiveType == MissionObjective.ObjectiveType.ID_MISSION_LOOT)
            {
                GameHud.addObjective(IconMap.instance.missionLoot, objtxt);
            }
            else if (missionGroup[i].missions[0].objectiveType == MissionObjective.ObjectiveType.ID_MISSION_RESCUE_ALLY)
            {
                GameHud.addObjective(IconMap.instance.missionRescue, objtxt);
            }
            else if (missionGroup[i].missions[0].objectiveType == MissionObjective.ObjectiveType.ID_MISSION_ESCAPE_TRUCK)
            {
                GameHud.addObjective(IconMap.instance.missionMisc, objtxt);
            }
        }
        location.setNumAlarms(alarmsLeft);

        // With no groups at all this is true, so a location without objectives counts as clear.
        return completedGroups >= missionGroup.Count;
    }

    private void triggerMissionComplete()
    {
        // Guard so that the location update and the save run only once, even if later refreshes
        // reach here again.
        if (!missionComplete)
        {
            missionComplete = true;
            state = stateMissionComplete;
            location.setLocationComplete(false);
            hideObjectivesTab();
            GameData.saveCurrentGame();
        }

        // The objectives tab is hidden on every call, not only the first.
        GameHud.showObjetivesTab(false);
    }

    private void triggerLastKillMission()
    {

        countInterval = -5;

        if (reinforcementSystem != null)
        {
            reinforcementSystem.ambushTriggered = false;
        }
        triggeredLastMission = true;
        state = stateFinalMission;
        Debug.Log("ultima da porra");
    }

    private void onDisable()
    {
        GameHud.showObjetivesTab(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
}

/// <summary>
/// Objectives that share a type and a GameObject name, shown as one HUD line. maxSize is fixed when
/// the group is built; checkForMissionsComplete recomputes targetsLeft and targetsToComplete.
/// </summary>
public class MissionGroup
{
    public List<MissionObjective> missions = new List<MissionObjective>();
    public int maxSize;
    public List<string> missionNames = new List<string>();

    public string text;
    internal int targetsLeft;

    public bool markedAsComplete = false;

    internal int targetsToComplete;

    /// <summary>
    /// Keeps missions and missionNames in step, so the same index refers to the same objective in
    /// both.
    /// </summary>
    internal void AddMissionObjective(MissionObjective missionObjective)
    {
        missions.Add(missionObjective);
        missionNames.Add(missionObjective.name);
    }
}
