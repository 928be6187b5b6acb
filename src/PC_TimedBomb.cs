/*
 * Extends ArcThrow into a timed bomb. When the arc ends, the bomb is planted in place, made
 * kinematic and shows a sonar ring and a countdown. Each Update then lowers timeLeftToBlow; below
 * zero it spawns the explosion on the enemy bullet layer and removes itself. destroyOnEnemyHands
 * instead detonates it at once on the player bullet layer with the enlarged radius.
 */
using UnityEngine;
[SelectionBase]
public class PC_TimedBomb : ArcThrow
{
    //Distance Variation
    public float distVar;
    private float arcDuration = 2f;
    private float currentDuration;
    public GameObject explosion;
    public int numExplosions = 1;
    private Vector3 targetPos;
    private Vector3 startPos;
    public GameObject grenadeMeshHolder;
    public float defuseTimeLeft = 5;
    public float timeLeftToBlow = 15f;
    public GameObject redGameObject;
    public bool released = false;
    private float timeMax;
    public GameObject timer;
    public TextMesh timerText;
    private float rad;
    private Vector3 cp;

   
    private bool biping = false;

    private float timeForNextBip = 1.0f;
    private float timeRedOn = 0.1f;

    public Animator animator;
    public GameObject sonar;
    private Rigidbody rigid;

    private void Awake()
    {
    }

    void Start()
    {
        // The sonar ring is scaled to 2.5 times the explosion's blast radius, and
        // destroyOnEnemyHands uses the same value as its blast radius.
        rad = explosion.GetComponent<Explosion>().blastRadius*2.5f;
        sonar.transform.localScale = new Vector3(rad, rad, rad);
        // timeMax keeps the starting time, so the animator ratio falls from 1 to 0 over the
        // countdown.
        timeMax = timeLeftToBlow;
    }

    private void updateBip()
    {
        if (!biping) {
			sonar.SetActive(false);
		timer.SetActive(false);
        return; } else
		{
			sonar.SetActive(true);
			timer.SetActive(true);
		}
		
		animator.SetFloat("ratio",timeLeftToBlow/timeMax);
        // FloorToInt shows whole seconds, e.g. 14.7 displays as 14.
        timerText.text = "" + Mathf.FloorToInt(timeLeftToBlow);
    }

   
    public  override void endArc() {
        base.endArc();
        plantBomb();
        // The countdown starts only after the bomb has landed, not while it is in flight.
        bipOn = true;
        
    }
    private bool bipOn = false;
    public override void Update()
    {
        base.Update();
        updateBip();
        if (bipOn) {
            timeLeftToBlow -= Time.deltaTime;
            if (timeLeftToBlow < 0)
            {
                GameObject g = Instantiate(explosion);
                g.layer = LayerData.layerBulletsEnemy;
                g.transform.position = transform.position;
                Destroy(gameObject);
            }
        }
    }

    private void plantBomb()
    {
        released = true;
        gameObject.layer = LayerData.layerStageElement;

        biping = true;
        
        
		transform.localScale = transform.lossyScale;
		sonar.SetActive(true);
        // FIXA
        rigid = GetComponent<Rigidbody>(); 
		
        GetComponent<Collider>().enabled = true;
        // This needs a Rigidbody on the object; PC_BikeBomb adds one to the bomb it throws.
        rigid.isKinematic = true;
        transform.rotation = Quaternion.identity;
    }
    int layert;

    internal void initBullet(int currentBulletLayer, BaseDuty target, BaseSoldier owner)
    {
        // Only the layer is stored; target and owner are not kept.
        layert = currentBulletLayer;
    }

    private void CommandoWorkingOn(DutyCommando dc)
    {
        // Adds one frame's time back, so calling it every frame holds the countdown still.
        timeLeftToBlow += Time.deltaTime;
    }
	
	public override void destroyOnEnemyHands(GameObject bombBarrier)
	{
		base.destroyOnEnemyHands(bombBarrier);
		GameObject g = Instantiate(explosion);
                g.transform.position = transform.position+Vector3.up*2;
				g.GetComponent<Explosion>().blastRadius = rad;
                g.layer = LayerData.layerBulletsPlayer;
                Destroy(gameObject);
	}
}
