/*
 * A lightning shot that links a first target to nearby enemies in a tree, which feedOverlaps
 * builds once when an init method runs; each frame it redraws jagged rays along every live link.
 * Each time the cadence timer runs out, every live link takes one damage tick and, unless it is a
 * tank, is frozen. All rays share one Vectrosity line whose point list is rewritten from the start
 * each frame, and the bullet destroys itself once bulletLife runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
public class TeslaBullet:BaseBullet {
    bool usesVectrosity=true;
    float teslaCadence;
    bool firstDraw=true;
    int currpoint=0;
    int numPoints=8;
	Color c1=Color.blue;
	Color c2=Color.white;
	Color c3=Color.cyan;
	VectorLine vectorLine;
	List<Vector3> points;
    public Texture tex;
	/// <summary>
	/// Nine points per ray: the two ends at 0 and 8 and seven jittered points between them.
	/// </summary>
	Vector3[] drawPs=new Vector3[9];
	TeslaTargetData firstTarget;
	int loops=0;
	int seeklayer;
	public FreezeEffect freezeEffect;
	private Color[] cc=new Color[]{Color.red,Color.green,Color.blue,Color.black,Color.white,Color.cyan,Color.magenta,Color.yellow,Color.gray};
	
	
	float spikeH=0.75f;//height of spikes off the main line
	
	public int numTurns=3;
	public int numChains=2;
	public float chainRadius=5f;
	public float chainTurnReduction=0.8f;
	
	/// <summary>
	/// Targets already linked; feedOverlaps skips them so no target enters the tree twice, and
	/// addToIgnoreList adds others to skip.
	/// </summary>
	List<BaseDuty> acquiredTargets=new List<BaseDuty>();
	
	void Start(){
		c1.a=0.85f;
		c2.a=0.85f;
		c3.a=0.85f;
	}
	void Update() {
		// Resetting currpoint makes addPoint overwrite the point list from index 0.
		currpoint=0;
		drawShock();
		bulletLife-=Time.deltaTime;
		if(bulletLife<0){
			Destroy(this.gameObject);
		}
	}
	void drawShock(){
		loops=0;
		teslaCadence-=Time.deltaTime;
		// The timer is reset only after the walk, so the walk in the frame where it went negative
		// applies the damage tick.
		drawTesla(firstTarget);
		if(teslaCadence<0)
			teslaCadence=continousCadence;
		if(usesVectrosity){
			// Removes points above currpoint that were left from a frame that drew more rays.
			for(int pi=points.Count-1;pi>=0;pi--){
				if(currpoint<pi){
					points.RemoveAt(pi);
				}
			}
			
			vectorLine.Draw ();
		}
	}
	
	
	void drawTesla(TeslaTargetData targetData){
		loops++;
		// A null target ends this branch, so the links below it are neither drawn nor damaged.
		if(targetData.target!=null){
			if(teslaCadence<0){
				targetData.target.getDamage(this);
				if(!targetData.target.isTank){
					targetData.target.getFreeze(freezeEffect);
				}
			}
			generateRay(targetData.previous.transform.position, targetData.target.transform.position);
			drawTeslaRay(new Vector3(0,0,0),c1);
				if(targetData.chain!=null)	
				for(int i=0; i<targetData.chain.Count; i++){
					if(targetData.chain[i]!=null)
						drawTesla(targetData.chain[i]);
				}
		}
	}
	void OnDestroy(){
		if(vectorLine!=null)
			VectorLine.Destroy(ref vectorLine);
	}
	void generateRay(Vector3 p1, Vector3 p2){
		drawPs[0]=p1;
		drawPs[8]=p2;
		
		// getMid returns an offset from its first point, so that point is added back; the middle
		// point is lifted by 1.5, which bends the ray, and the quarter points hang off it.
		drawPs[4]=randomSparkPos(getMid(drawPs[0],drawPs[8]),1.5f) + drawPs[0];
		
		drawPs[2]=randomSparkPos(getMid(drawPs[0],drawPs[4]),0.5f) + drawPs[0];
		drawPs[1]=randomSparkPos(getMid(drawPs[0],drawPs[2])) + drawPs[0];
		drawPs[3]=randomSparkPos(getMid(drawPs[2],drawPs[4]),1) + drawPs[2];
		
		drawPs[6]=randomSparkPos(getMid(drawPs[4],drawPs[8]),0.5f) + drawPs[4];
		drawPs[5]=randomSparkPos(getMid(drawPs[4],drawPs[6]),1) + drawPs[4];
		drawPs[7]=randomSparkPos(getMid(drawPs[6],drawPs[8])) + drawPs[6];
	}
	void drawTeslaRay(Vector3 offset,Color c){
		if(firstDraw){
			firstDraw=false;
			points=new List<Vector3>();
			vectorLine = new VectorLine("Line", points, 8);
			vectorLine.texture = tex;
			vectorLine.continuousTexture = true;
	        vectorLine.joins = Joins.Weld;
	        vectorLine.layer=LayerMask.NameToLayer("PixelLayer");
	        vectorLine.textureScale = 2f;
		}
		// Each of the eight segments adds both its ends, so one ray adds 16 points; the line
		// itself is created on the first call.
		for(int i=1;i<drawPs.Length;i++){
			addPoint(drawPs[i-1]);
			addPoint(drawPs[i]);
			if(i>0)
				GLCamera.drawLine(drawPs[i-1]+offset,drawPs[i]+offset,c);
		}
	}
	/// <summary>
	/// Reuses a slot left from an earlier frame when there is one, and appends otherwise.
	/// </summary>
	void addPoint(Vector3 p){
		if(currpoint<points.Count){
			points[currpoint]=p;
		}else{
			points.Add(p);
		}
		currpoint++;
	}
	Vector3 randomSparkPos(Vector3 pos) {
		return randomSparkPos(pos,0);
	}
	Vector3 randomSparkPos(Vector3 pos, float yadd) {
		pos.x+=Random.Range(-spikeH,spikeH);
		pos.y+=Random.Range(-spikeH,spikeH)+yadd;
		pos.z+=Random.Range(-spikeH,spikeH);
		return pos;
	}
	Vector3 getMid(Vector3 p1,Vector3 p2){
		Vector3 e=p2-p1;
		e.Normalize();
		// For example, p1 at the origin and p2 at (10,0,0) give an offset between (3.5,0,0) and
		// (6.5,0,0).
		e*= Vector3.Distance(p1,p2)*Random.Range(0.35f,0.65f);
		return e;
	}
	
	void feedOverlaps(TeslaTargetData ttd){
		Collider[] colliders=Physics.OverlapSphere(ttd.target.transform.position,chainRadius,(1<<seeklayer));
		int aux=0;//chains to spark forth
		if(colliders.Length>0){
			ttd.chain=new List<TeslaTargetData>();
			for(int i=0;i<colliders.Length;i++){
				// aux<=count lets a node take up to count+1 links; with numTurns 3, the first
				// target takes up to four, each child has count 2, and nodes that reach count 0
				// are not expanded.
				if(aux<=ttd.count){
					BaseDuty bd=colliders[i].GetComponent<BaseDuty>();
					if(!acquiredTargets.Contains(bd)){
						loops++;
						TeslaTargetData nDuty=new TeslaTargetData();
						nDuty.target=bd;
						nDuty.count=ttd.count-1;
						// The child's ray starts from the parent's first target point.
						nDuty.previous=ttd.target.targetPoints[0];
						ttd.chain.Add(nDuty);
						acquiredTargets.Add(bd);
						aux++;
					}
				}
			}
		}
		if(ttd.chain!=null){
	        for (int i = 0; i < ttd.chain.Count; i++)
	        {
				if(ttd.chain[i]!=null && ttd.chain[i].count > 0)
					feedOverlaps(ttd.chain[i]);
	        }
		}
	}
	internal override void initBullet(int currentBulletLayer,BaseDuty target, GameObject targetPoint, BaseSoldier owner,float criticalBonus,float damage,float damageAT){
		transform.parent=owner.transform.parent;
		base.initBullet(currentBulletLayer,target,targetPoint,owner,criticalBonus,damage,damageAT);
		// Reads the layer left by base.initBullet: player bullets seek the enemy squad and other
		// bullets the player squad; the layer is set to 0 only after this check.
		if(gameObject.layer==LayerData.layerBulletsPlayer){
			seeklayer=LayerData.layerSquadEnemy;
		}else{
			seeklayer=LayerData.layerSquadPlayer;	
		}
		acquiredTargets.Add(target);
		firstTarget=new TeslaTargetData();
		firstTarget.target=target;
		firstTarget.count=numTurns;
		// The first ray starts at the weapon's heatPoint.
		firstTarget.previous=owner.baseShooter.currentWeapon.heatPoint;
		feedOverlaps(firstTarget);
		gameObject.layer=0;
	}
	internal override void initBullet(GameObject owner,int currentBulletLayer, BaseDuty target, GameObject targetPoint, float criticalBonus,float damage, float damageAT)
	{
		transform.parent=owner.transform;
		base.initBullet(currentBulletLayer,target,targetPoint,null,criticalBonus,damage,damageAT);
		if(gameObject.layer==LayerData.layerBulletsPlayer){
			seeklayer=LayerData.layerSquadEnemy;
		}else{
			seeklayer=LayerData.layerSquadPlayer;	
		}
		acquiredTargets.Add(target);
		firstTarget=new TeslaTargetData();
		firstTarget.target=target;
		firstTarget.count=numTurns;
		firstTarget.previous=owner;
		feedOverlaps(firstTarget);
		gameObject.layer=0;
	}
	internal void initBlast(float radius, float cadence, float burstAmmount, BaseDuty target)
	{
		// For example, cadence 0.2 and burst 5 give a one-second life.
		bulletLife=cadence*burstAmmount;
		continousCadence=cadence;
		
		if(gameObject.layer==LayerData.layerBulletsPlayer){
			seeklayer=LayerData.layerSquadEnemy;
		}else if(gameObject.layer==LayerData.layerBulletsEnemy){
			seeklayer=LayerData.layerSquadPlayer;	
		}
		
		firstTarget=new TeslaTargetData();
		firstTarget.target=target;
		firstTarget.count=numTurns;
		firstTarget.previous=gameObject;
		feedOverlaps(firstTarget);
		
		gameObject.layer=0;
	}
	internal void sparkAttack(float radius, float cadence, float burstAmmount, BaseDuty target,int targetLayer)
	{
		bulletLife=cadence*burstAmmount;
		continousCadence=cadence;
		
		seeklayer=targetLayer;
		
		firstTarget=new TeslaTargetData();
		firstTarget.target=target;
		firstTarget.count=numTurns;
		firstTarget.previous=gameObject;
		feedOverlaps(firstTarget);
		
		gameObject.layer=0;
	}

	internal void addToIgnoreList(BaseDuty bombBarrier)
	{
		acquiredTargets.Add(bombBarrier);
	}
}
