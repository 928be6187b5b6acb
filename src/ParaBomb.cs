/*
 * Moves a shell in two phases. init sets a target, and the shell arcs from its start to 10 units
 * above that target over two seconds. It then snaps there and drops straight down until a short
 * terrain raycast hits. At that point detonateShell spawns an enemy-layer explosion and removes
 * the shell.
 */
using UnityEngine;
public class ParaBomb : MonoBehaviour
{

    public GameObject explosion;
    private float fY;
    internal bool blewUp = false;
	public GameObject sprite;
	public GameObject bulletBall;
	private Vector3 targetPos;
	public float speed=2;
	private GameObject targetParent;
	private int state;
	private int STATE_UP = 1,STATE_DOWN = 2;
	private Vector3 upDir;
	private float jumpRatio;
	private Vector3 startPos;
	
	 private float jumpA, jumpB, jumpC;
	
	public void init(Vector3 targetPos)
	{
		this.targetPos = targetPos;
		this.startPos = transform.position;
		float h = 50;
		jumpA = h*-1f;
		jumpB = h;
		
		// The arc ends 10 units above the target so the downward phase has room to fall.
		this.targetPos.y +=10;
		state = STATE_UP;
		upDir = targetPos - transform.position;
		upDir.Normalize();
		upDir.y+=6;
	}
	private void initFall()
	{
		state = STATE_DOWN;
		transform.position = targetPos;
		sprite.SetActive(true);
		bulletBall.SetActive(false);
		// The terrain mask is set only here, so the raycast checks terrain only during the fall.
		layer =1 << LayerData.layerTerrain;
	}
	
	int layer;
	void Start () 
	{
		sprite.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        // blewUp stops all movement once the shell has detonated.
        if (blewUp) return;
		if (state == STATE_UP)
		{
			// At 0.5 per second the rise lasts two seconds.
			jumpRatio+=Time.deltaTime*0.5f;
			if (jumpRatio > 1f) {
				initFall();
			} else {
				Vector3 v = Vector3.Lerp(startPos,targetPos,jumpRatio);
				// With jumpA -50 and jumpB 50 the added height is 50r - 50r². It is zero at both
				// ends and peaks at 12.5 when r is 0.5.
				v.y += jumpRatio*jumpRatio*jumpA + jumpB*jumpRatio;
				transform.localPosition = v;
			}
		} else 
		if (state == STATE_DOWN)
		{
			transform.Translate(0,-Time.deltaTime*speed,0);
			
			
			if(Physics.Raycast(transform.position,Vector3.down,0.5f,layer))
			{
				detonateShell();
			}
								
		}
	}

    public virtual void detonateShell()
    {
        blewUp = true;
        GameObject g = Instantiate(explosion, transform.position, Quaternion.identity);
        Damageable d = g.GetComponent<Damageable>();
        d.initBullet(LayerData.layerBulletsEnemy);
        Destroy(gameObject);
    }
}
