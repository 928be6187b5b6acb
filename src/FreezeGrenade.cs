/*
 * Throws a freeze grenade on the same two-second parabolic arc as the explosive grenade.
 * initArcBullet starts it and Update moves it while jumpSeconds is positive. ArcComplete spawns
 * numExplosions explosion objects that carry grenadeEffect with damage set to 0, then destroys the
 * grenade without shaking the screen.
 */
using UnityEngine;

public class FreezeGrenade : SpecialWeapon {

    private float currentDuration;  //1-1.5 sec
    private Vector3 targetPos;
    private Vector3 startPos;

    public int numExplosions = 1;
    public float distVar;

    public GameObject explosion;
    public GameObject grenadeMeshHolder;


    /// <summary>
    /// arcMovement
    /// </summary>
    /// 

    private float arcDuration = 2;

    public float grenadeSizeRatio = 0.15f;
    Vector3 cp;
    private float jumpA;
    private float jumpB;
    private float jumpC;
    private Vector3 jumpDirection;
    private float jumpRatio;
    private float jumpSeconds;

    private Vector3 aboardInOrigin;
    private Vector3 aboardInTarget;
    private Vector3 aboardTarget;

    private Vector3 startPoint;
    private Vector3 endPoint;
    // Use this for initialization
    void Start () {
	
	}

    public void ArcComplete()
    {
        if (explosion != null)
        {
            for (int i = 0; i < numExplosions; i++)
            {
                // Blasts spread up to distVar on x and z and sit one unit above the grenade.
                Vector3 newPos = new Vector3(Random.Range(-distVar, distVar) + transform.position.x, transform.position.y + 1,
                    Random.Range(-distVar, distVar) + transform.position.z);

                GameObject ex = Instantiate(explosion, newPos, Quaternion.identity);
                ex.GetComponent<AudioSource>().playOnAwake = false;
                Damageable exdmg = ex.GetComponent<Damageable>();
                exdmg.initBullet(layert);
                // Damage is zeroed after initBullet, so the blast only delivers grenadeEffect on
                // behalf of the grenade's owner.
                exdmg.damage = 0;
                exdmg.getEffect(grenadeEffect);
                exdmg.owner = this.owner;
            }
        }

    
        Destroy(this.gameObject);
    }
    // Update is called once per frame
    void Update () {
        if (jumpSeconds > 0)
        {
            updateArcMovement();
        }
	}


    public void initArcBullet(Vector3 destiny)
    {
        initArcMovement(destiny, 45f, 2f);
    }



    private void initArcMovement(Vector3 targetPos, float str, float seconds)
    {

        // By implementing an arc movement of forces A and B, I managed to avoid using a cos / sin wave function;

        this.startPoint = transform.position;

        this.endPoint = targetPos;
        this.jumpRatio = 0;
        float jumpForce = str;
        this.jumpSeconds = seconds;

        // Height follows str * r * (1 - r): zero at launch and landing, and peaking at str / 4,
        // which is 11.25 for the 45 that initArcBullet uses.
        jumpA = jumpForce * -1;
        jumpB = jumpForce;
        jumpC = 0;

    }


    private void updateArcMovement()

    {
        // At 60 frames per second over 2 seconds, r gains about 0.0083 per frame, and clamping to
        // 1 makes the final position exactly endPoint.
        jumpRatio += Time.deltaTime / jumpSeconds;
        if (jumpRatio > 1)
        {
            jumpRatio = 1;
        }

        //MovingPosition
        Vector3 tempVector = Vector3.Lerp(startPoint, endPoint, jumpRatio);
        float g = jumpRatio * jumpRatio * jumpA + jumpB * jumpRatio;
        float grenadeSize = g * grenadeSizeRatio;


        // The scale grows with height, reaching 1 + 11.25 * 0.15 = 2.6875 at the peak.
        transform.localScale = new Vector3(1 + grenadeSize, 1 + grenadeSize, 1 + grenadeSize);
        tempVector.y += g;
        transform.position = tempVector;
        if (jumpRatio >= 1)
        {
            ArcComplete();
        }


    }

}
