/*
 * Drives a group of enemy vehicles on the world map through a small state machine: patrolling
 * (moving between two road nodes, holding a start spot, or waiting in ambush), pursuing the player
 * vehicle, and fleeing once dismissed. In patrol state each frame it steers the lead and the
 * followers, then checks whether the player is inside the lead's view cone and within
 * actionRadius; if so it registers itself as an attacker and switches to pursuit. In pursuit,
 * drawIngame runs first and caches the lead's facing, which updatePursuit then uses to decide
 * whether to start road combat. When the lead is lost, the first surviving member takes over.
 * Items received through getImport are turned into equipment for the members by
 * closeProductionExportProcess.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadPatrol : MonoBehaviour {

	/// <summary>
	/// Static, so one threshold is shared by every patrol: the player must be slower than this to
	/// trigger combat, and it is also the zero point of the pursuit line colour.
	/// </summary>
	static float minSpeedToStartCombat = 25f;
	public enum PatrolType { Moving, Stationary, Ambush };
	public PatrolType patrolType;
	public Vehicle leadMember;
	public List<Vehicle> members;
	public RoadCombatSpecialBgBase[] bgElements;

	int currentNode;
	/// <summary>
	/// Holds one of the STATE_ values below; Update only acts on patrol, pursuit and dismissed, so
	/// in any other state the patrol does nothing each frame.
	/// </summary>
	public int state;

	int STATE_PURSUIT = 1;
	int STATE_PATROL = 0;
	int STATE_ABOARD = 2;
	int STATE_DISMISSED = 5;
	int STATE_ON_COMBAT = 6;

	/// <summary>
	/// Lead's position at Awake; Stationary patrols pull back to it beyond 32 units and Ambush
	/// patrols beyond 16.
	/// </summary>
	Vector3 startPos;
	public RoadNode nodeFrom;
	public RoadNode nodeTo;


	BezierMesh currentBezierRoad;
	public float actionRadius =  150f;
	public bool forceElementsToStayOnRoad;
	public bool AlwaysDrawOnEditor;


	public bool roadCombatEnabled = true;

	public float roadCombatSpeed = 35f;

	void Awake () {
		startPos = leadMember.transform.position;
	}

	void Start(){
		WorldTravelSystem.AddPatrol(this);
	}

	Vectrosity.VectorLine hookline;

	/// <summary>
	/// Lead's normalized facing, written by drawIngame and read by updatePursuit in the same frame.
	/// </summary>
	Vector2 frustumFacing;

#region CLOSE_PRODUCTION_PROCESS

	/// <summary>
	/// Created only in assignToRoadNode, so that must run before getImport or
	/// closeProductionExportProcess.
	/// </summary>
	List<ProductionElement> receivingProduction;
	LocalEnemyHardware localEnemyHardware;

#endregion

#region PURSUIT

	
	List<Vector3> hookLinePoints = new List<Vector3>();
	/// <summary>
	/// drawIngame runs before updatePursuit so frustumFacing is fresh when the combat check reads
	/// it.
	/// </summary>
	void Update () {
		if (state == STATE_PATROL){
			drawIngame (false);
			if(patrolType == PatrolType.Moving){
				updatePatrol();
			}else if (patrolType == PatrolType.Stationary){
				updateStationary();
			}else if (patrolType == PatrolType.Ambush){
				updateAmbush();
			}
		}else if(state == STATE_PURSUIT){
			drawIngame(true);
			updatePursuit();
		} 
		else if(state == STATE_DISMISSED){
			if(leadMember != null){
				leadMember.Flee(MapPlayerVehicle.currentVehicle.transform.position,5f);
			}
			for(int i = 0;i<members.Count;i++){
				if(members[i] == null){
					continue;
				}
				members[i].Flee(MapPlayerVehicle.currentVehicle.transform.position,5f);
			}
		}
	}

	/// <summary>
	/// Order of additions: the lead's transported soldiers, the lead itself, then for each member
	/// its own BaseDuty followed by its passengers.
	/// </summary>
	internal void addSoldiersToList (List<BaseDuty> soldiersToAboard) {
		coundSoldiers (leadMember, soldiersToAboard);
		if (leadMember != null) {
			soldiersToAboard.Add (leadMember.GetComponent<BaseDuty>());
		}
		for (int i = 0; i < members.Count; i++) {
			if(members[i] == null){continue;}
			soldiersToAboard.Add (members [i].GetComponent<BaseDuty> ());
			coundSoldiers (members [i], soldiersToAboard);
		}
	}

	/// <summary>
	/// Only Transport vehicles add anything; their null soldier slots are skipped.
	/// </summary>
	internal void coundSoldiers(Vehicle vd,List<BaseDuty> soldiersList){
		if (vd == null) {
			return;
		}
		if (vd.vehicleType == Vehicle.VehicleType.Transport) {
			TroopTransport troopTransport = vd.GetComponent<TroopTransport> ();
			for (int i = 0; i < troopTransport.soldiers.Count; i++) {
				if (troopTransport.soldiers[i] != null) {				
					soldiersList.Add (troopTransport.soldiers[i]);
				}
			}
		}
	}

	internal Vector3 getNearestNode(Vector3 position) {
		return RoadNodeUtils.GetNearest(position, nodeFrom, nodeTo);
	}	

	void aboardPlayer(){
		state = STATE_ABOARD;
	}

	/// <summary>
	/// Pursuit ends back in patrol if the player leaves world mode or moves beyond actionRadius of
	/// this object; if no member is left to lead, the whole patrol object is destroyed.
	/// </summary>
	void updatePursuit (){
		if(!MapPlayerVehicle.onWorldMode()){
			resumePatrol();
			return;
		}
		if(Vector3.Distance(MapPlayerVehicle.currentVehicle.transform.position,transform.position) > actionRadius){
			resumePatrol();
			return;
		}
		if(leadMember == null){
			leadMember =  getNextLeader();
			if(!leadMember){
				Destroy(gameObject);
				return;
			}
		}
		// Only the lead is measured, so distance ends up as the lead-to-player distance.
		float distance = 99999;
		int followerNumber = -666;

		leadMember.Seek(MapPlayerVehicle.currentVehicle.transform.position,4.25f);

		float dis = RU.Dis (leadMember.transform.position, MapPlayerVehicle.currentVehicle.transform.position);
		if(dis< distance){
			distance = dis;
			followerNumber = -1;
		}
		// Runs backwards so RemoveAt drops destroyed members without skipping the next entry;
		// survivors follow the lead rather than the player.
		for(int i = members.Count - 1;i>=0;i--){
			if(members[i] == null){
				members.RemoveAt(i);
				continue;
			}
			members[i].Seek(leadMember.transform.position,1f);
		}
		Vector2 playerPos = new Vector2 (	MapPlayerVehicle.currentVehicle.transform.position.x,MapPlayerVehicle.currentVehicle.transform.position.z);


		// Flattened to x/z so the angle test ignores height.
		Vector2 directionToPlayer = new Vector2 (playerPos.x - leadMember.transform.position.x,playerPos.y - leadMember.transform.position.z);
		directionToPlayer.Normalize ();
		
		float angleOfView = Vector2.Angle (frustumFacing, directionToPlayer);

		// Combat needs all three: player within half the view angle (e.g. viewFrustum 60 gives
		// under 30 degrees), slower than minSpeedToStartCombat, and closer than frustumRange.
		if (angleOfView < leadMember.viewFrustum * 0.5f && MapPlayerVehicle.currentVehicle.getSpeed() < minSpeedToStartCombat && distance < leadMember.frustumRange) {
			if(roadCombatEnabled){
				SS_WorldMode.enterRoadCombat();
			}
		}
	}
	/// <summary>
	/// Returns the first non-null member but leaves it in members.
	/// </summary>
	Vehicle getNextLeader(){
		for(int i = 0;i<members.Count;i++){
			if(members[i] != null){
				return members[i];
			}
		}
		return null;			
	}

	/// <summary>
	/// Also switches the patrol into STATE_ON_COMBAT. Each living vehicle adds its energy fraction
	/// times killValue, e.g. 50 of 100 energy with killValue 10 adds 5.
	/// </summary>
	internal float getCombatValue() {
		float combatValue = 0f;
		state = STATE_ON_COMBAT;
		for(int i = 0;i<members.Count;i++){
			if(members[i] == null){continue;}
			BaseDuty bd = members[i].GetComponent<BaseDuty>();
			combatValue+= (bd.currentEnergy/bd.maxEnergy)* bd.killValue;
		}
		if (leadMember != null) {
			BaseDuty bd = leadMember.GetComponent<BaseDuty> ();
			combatValue+= (bd.currentEnergy/bd.maxEnergy)* bd.killValue;
		}
		return combatValue;
	}

	internal void getMembersIntoThisList(List<GameObject> currentEnemies) {
		if (leadMember != null) {
			currentEnemies.Add(leadMember.gameObject);
		}
		for(int i = 0;i<members.Count;i++){
			if(members[i] == null){continue;}
			currentEnemies.Add(members[i].gameObject);
		}
	}
	/// <summary>
	/// Destroying the line here means drawIngame rebuilds it only if the patrol later returns to
	/// patrol or pursuit.
	/// </summary>
	internal void dismissAttackToCombat() {
		state = STATE_DISMISSED;
		if (hookline != null) {
			Vectrosity.VectorLine.Destroy (ref hookline);
		}
	}
	/// <summary>
	/// The attacker is removed only when leaving pursuit, matching the addAttacker call in
	/// initPursuit.
	/// </summary>
	void resumePatrol(){
		if (state == STATE_PURSUIT) {
			MapPlayerVehicle.currentVehicle.removeAttacker (this);
		}
		state = STATE_PATROL;
	}

	/// <summary>
	/// Only the vehicles are deactivated; this component keeps running Update.
	/// </summary>
	internal void disablePatrol() {
		if (leadMember != null) {
			leadMember.gameObject.SetActive (false);
		}
		for (int i = 0; i < members.Count; i++) {
			if (members[i] != null) {
				members[i].gameObject.SetActive(false);
			}
		}
	}
	internal void renablePatrol() {
		if (leadMember != null) {
			leadMember.gameObject.SetActive (true);
		}
		for (int i = 0; i < members.Count; i++) {
			if (members [i] != null) {
				members [i].gameObject.SetActive (true);
			}
		}
	}

#endregion

	const float TEMP_PATROL_SPEED = 2.55f;
	/// <summary>
	/// Lead seeks along the road between nodeFrom and nodeTo; followers form a staggered column
	/// behind it.
	/// </summary>
	void updatePatrol (){

		bool leadAlive = checkForLeader();
		if (!leadAlive) {
			return;
		}
		Vector3 seekPoint = RoadNodeUtils.GetSeekPoint(nodeFrom,nodeTo,leadMember.transform.position);
		leadMember.Seek (seekPoint, TEMP_PATROL_SPEED);
		Debug.DrawLine (leadMember.transform.position + Vector3.up*5f, seekPoint + Vector3.up*5f, RU.navy);
		if(forceElementsToStayOnRoad){
			RoadNodeUtils.forceToStayOnRoad(leadMember.gameObject,nodeFrom,nodeTo);
		}
		float xFollower = 0;
		bool left = true;
		for(int i = 0;i<members.Count;i++){
			if(members[i] == null){continue;}

			// Member i sits 20+i*8 units behind the lead and 7 more units sideways per placed
			// follower, alternating sides: i=0 is 20 back and 7 right, i=1 is 28 back and 14 left,
			// i=2 is 36 back and 21 right.
			Vector3 posfinal = leadMember.transform.position - leadMember.transform.forward*(20+i*8);
			xFollower+=7f;

			if(left){
				posfinal += leadMember.transform.right*xFollower;
			}else{
				posfinal -= leadMember.transform.right*xFollower;				
			}
			left = !left;
			members[i].Seek(posfinal,0.75f);
			Debug.DrawLine (posfinal + Vector3.up*5f, members[i].transform.position + Vector3.up*5f, RU.darkSeaGreen);

			if(forceElementsToStayOnRoad){
				RoadNodeUtils.forceToStayOnRoad(members[i].gameObject,nodeFrom,nodeTo);
			}
		}
		updateSearch ();
	}
	
	/// <summary>
	/// The lead returns to startPos only when more than 32 units away, and followers close in only
	/// when more than 42 units from the lead, so the group idles within those slack bands.
	/// </summary>
	void updateStationary(){
		bool leadAlive = checkForLeader();
		if (!leadAlive) {
			return;
		}
		if(RU.Dis(leadMember.transform.position,startPos)> 32f){
			leadMember.Seek(startPos,TEMP_PATROL_SPEED);
		}
		if(forceElementsToStayOnRoad){
			RoadNodeUtils.forceToStayOnRoad(leadMember.gameObject,nodeFrom,nodeTo);
		}
		for(int i = 0;i<members.Count;i++){
			if(members[i] == null){continue;}
			if(RU.Dis(members[i].transform.position, leadMember.transform.position) > 42){
				members[i].Seek(leadMember.transform.position,0.75f);
				if(forceElementsToStayOnRoad){
					RoadNodeUtils.forceToStayOnRoad(members[i].gameObject,nodeFrom,nodeTo);
				}
			}
		}
		updateSearch ();
	}
	
	/// <summary>
	/// Same holding logic as updateStationary but with a tighter 16-unit leash, and the detection
	/// line is hidden while waiting.
	/// </summary>
	void updateAmbush(){
		bool leadAlive = checkForLeader();
		if (!leadAlive) {
			return;
		}
		if(hookline != null){
			hookline.active = false;
		}
		if(RU.Dis(leadMember.transform.position,startPos)> 16f){
			Debug.DrawLine(leadMember.transform.position +Vector3.up,startPos +Vector3.up, Color.white);
			leadMember.Seek(startPos,TEMP_PATROL_SPEED);
		}
		if(forceElementsToStayOnRoad){
			RoadNodeUtils.forceToStayOnRoad(leadMember.gameObject,nodeFrom,nodeTo);
		}
		for(int i = 0;i<members.Count;i++){
			if(members[i] == null){continue;}
			if(RU.Dis(members[i].transform.position, leadMember.transform.position) > 42){
				members[i].Seek(leadMember.transform.position,0.75f);
				if(forceElementsToStayOnRoad){
					RoadNodeUtils.forceToStayOnRoad(members[i].gameObject,nodeFrom,nodeTo);
				}
			}
		}
		updateSearch ();
	}

	/// <summary>
	/// Returns false only when no lead exists and no member survives; a promoted member is removed
	/// from members so it is not steered twice.
	/// </summary>
	bool checkForLeader(){
		bool leadAlive = leadMember != null;
		if (leadAlive) {///has a leader, else one of the followers takes the role
			float distanceGap = 40f;
			if(forceElementsToStayOnRoad){
				distanceGap = 60f;
			}
			// Reaching nodeTo (within 2.75 times its x scale, e.g. 11 units at scale 4) swaps the
			// nodes, so moving patrols shuttle back and forth along the same segment.
			if(Vector3.Distance(leadMember.transform.position, nodeTo.transform.position) < nodeTo.transform.localScale.x*2.75f){
				RoadNode aux = nodeFrom;
				nodeFrom = nodeTo;
				nodeTo = aux;
			}
		} else {
			// Once a leader is found, the remaining iterations are skipped by the continue.
			for(int i = 0;i<members.Count;i++){
				if(leadAlive){continue;}
				if(members[i] != null){
					leadMember = members[i];
					members.RemoveAt(i);
					leadAlive = true;
				}
			}
		}
		return leadAlive;
	}

	/// <summary>
	/// Detection requires the same boid layer, world mode and the player within actionRadius; there
	/// is no frustumRange limit here, unlike the combat check in updatePursuit.
	/// </summary>
	void updateSearch(){
		if(leadMember != null && MapPlayerVehicle.currentVehicle != null){
			if(leadMember.boidLayer != MapPlayerVehicle.currentVehicle.boidLayer){
				return;
			}
			if(MapPlayerVehicle.currentVehicle!= null && MapPlayerVehicle.onWorldMode()){				
				if(Vector3.Distance(MapPlayerVehicle.currentVehicle.transform.position,transform.position) > actionRadius){
					return;
				}
				Vector3 playerPosition3 = MapPlayerVehicle.currentVehicle.transform.position;
				Vector2 playerPosition = new Vector2 (	playerPosition3.x,playerPosition3.z);

				// The direction is measured from this object's position, while the facing is the
				// lead's.
				Vector2 patrolPos = new Vector2 (transform.position.x, transform.position.z);
				Vector2 directionToPlayer = new Vector2 (playerPosition.x - patrolPos.x,playerPosition.y - patrolPos.y);
				directionToPlayer.Normalize ();
				
				float angleOfView = Vector2.Angle (leadMember.frustumFacing, directionToPlayer);

				if (angleOfView <= leadMember.halfFrustumView) {
					Debug.Log("got it!!! ");
					initPursuit();		
				}
			}
		}
	}
	
	/// <summary>
	/// Sets pursuit state and registers with the player vehicle; resumePatrol undoes the
	/// registration.
	/// </summary>
	void initPursuit(){
		
		if(hookline != null){
			hookline.active = true;
		}
		state = STATE_PURSUIT;
		MapPlayerVehicle.currentVehicle.addAttacker(this);
	}

	void OnDrawGizmos() {
		if(AlwaysDrawOnEditor){
			Draw();
		}
	}
	
	void OnDrawGizmosSelected() {
		Draw();
	}
	
	void Draw() {
		//draw action radius
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, actionRadius);	
		if(leadMember != null){
			leadMember.DrawGizmoFrustum();
		}
	}


	/// <summary>
	/// Keeps a five-point closed wedge (apex, left edge, centre, right edge, apex) matching the
	/// lead's view cone; with no lead it destroys the line instead.
	/// </summary>
	private void drawIngame(bool playerCaught) {
		if(leadMember == null){
			if(hookline != null){
				Vectrosity.VectorLine.Destroy(ref hookline);
			}
			return;
		}
		//		lines to player when on detection
		if (hookline == null) {
			
			// Five placeholder points are needed because the indices 0 to 4 are overwritten below
			// on every call.
			hookLinePoints.Add(leadMember.transform.position);
			hookLinePoints.Add(leadMember.transform.position);
			hookLinePoints.Add(leadMember.transform.position);
			hookLinePoints.Add(leadMember.transform.position);
			hookLinePoints.Add(leadMember.transform.position);
			
			hookline = new Vectrosity.VectorLine("watchline" +name+ "-",hookLinePoints, 2, Vectrosity.LineType.Continuous);
			
			hookline.active = true;
			hookline.color = Color.red;
			hookline.Draw3DAuto();

		}
		Color finalColor = Color.white;
		if(playerCaught){
			// Maps player speed to 0..1 over 25 to 100. Speed 40 gives 0.2, doubled to 0.4,
			// between orange and red; speed 85 gives 0.8, remapped to 0.6, between white and
			// orange; at or below 25 the line is pure orange. Outside pursuit it stays white.
			float lineColorPer = (MapPlayerVehicle.currentVehicle.getSpeed() - minSpeedToStartCombat)/ 75f;
			lineColorPer = Mathf.Clamp01(lineColorPer);
			if(lineColorPer > 0.5f){
				lineColorPer = (lineColorPer-0.5f)*2f;
				finalColor.r = Mathf.Lerp(Color.white.r,RU.orange.r,lineColorPer);
				finalColor.g = Mathf.Lerp(Color.white.g,RU.orange.g,lineColorPer);
				finalColor.b = Mathf.Lerp(Color.white.b,RU.orange.b,lineColorPer);
			}else{
				lineColorPer*=2;
				finalColor.r = Mathf.Lerp(RU.orange.r,Color.red.r,lineColorPer);
				finalColor.g = Mathf.Lerp(RU.orange.g,Color.red.g,lineColorPer);
				finalColor.b = Mathf.Lerp(RU.orange.b,Color.red.b,lineColorPer);
			}
		}
		Gizmos.color = Color.gray;
		hookline.color = finalColor;

		if(leadMember != null){
			frustumFacing = leadMember.frustumFacing;
			frustumFacing.Normalize ();
		}

		// Rotating the facing by plus and minus half the view angle around the vertical axis gives
		// the two cone edges.
		float halfFrustumView = leadMember.viewFrustum*0.5f;
		Vector3 frustDir3 = new Vector3 (frustumFacing.x,0,frustumFacing.y);
		Vector3 lookDir2 = Quaternion.Euler (0f, halfFrustumView, 0f) * frustDir3;
		Vector3 lookDir3 = Quaternion.Euler (0f, -halfFrustumView, 0f) * frustDir3;
		
		Vector3 position = leadMember.transform.position + Vector3.up * 3;

		// Lifted 3 units above the lead so the wedge is drawn above the road.
		hookLinePoints[0]=  position;
		hookLinePoints[1]=  position+ lookDir2 * leadMember.frustumRange;
		hookLinePoints[2]=  position + frustDir3 * leadMember.frustumRange; 
		hookLinePoints[3]=  position +lookDir3 * leadMember.frustumRange; 
		hookLinePoints[4]=  position; 
		
	}


	void OnDestroy(){
		if(hookline != null ){
			Vectrosity.VectorLine.Destroy(ref hookline);
		}

	}

	internal void assignToRoadNode(List<RoadNode> roadNodes) {
		nodeFrom.addPatrol(this);
		receivingProduction = new List<ProductionElement>();
	}

	/// <summary>
	/// Reuses or adds a LocalEnemyHardware, gathers every non-null ItemID from the UpgradePack of
	/// each received slot, loads them as one pack, then arms the lead and each member entry.
	/// </summary>
	internal void closeProductionExportProcess() {
		if(localEnemyHardware == null){
			localEnemyHardware = GetComponent<LocalEnemyHardware>();
			if(localEnemyHardware == null){
				localEnemyHardware = gameObject.AddComponent<LocalEnemyHardware>();
			}
		}
		List<ItemID> hardPack = new List<ItemID>();
		// Slots without an item or without an UpgradePack contribute nothing.
		for(int i = 0;i<receivingProduction.Count;i++){
			if(receivingProduction[i].itemSlot != null){
				UpgradePack up = receivingProduction[i].itemSlot.GetComponent<UpgradePack>();
				if(up == null){
					continue;
				}
				for(int j = 0;j<up.EnemyPack.Count;j++){
					ItemID item = up.EnemyPack[j];
					if(item!= null){
						hardPack.Add(item);
					}
				}
			}
		}
		EnemyHardware.loadEnemyCurrentEquipment(localEnemyHardware,hardPack);
		localEnemyHardware.armPatrolMember(leadMember);
		for(int i = 0;i<members.Count;i++){
			localEnemyHardware.armPatrolMember(members[i]);
		}

	}

	/// <summary>
	/// Received elements only accumulate here; they take effect when closeProductionExportProcess
	/// runs.
	/// </summary>
	internal void getImport(ProductionElement productionElement) {
		receivingProduction.Add(productionElement);
	}
}
