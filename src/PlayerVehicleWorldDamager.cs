using UnityEngine;

public class PlayerVehicleWorldDamager : BaseBullet
{
    private float savedDamage;
    public MapPlayerVehicle playerVehicle;

    public override void Start()
    {
        savedDamage = damageAT;
        base.Start();
    }

    public override void Update()
    {
        float a = playerVehicle.getSpeed() / 100f;
        a = Mathf.Abs(a);
        if (a < -0f)
        {
            a = 0;
        }
        damageAT = damage = a * savedDamage;
    }

   public override void hasHit()
    {
        base.hasHit();
        hitSomething();
    }

    private void hitSomething()
    {
        MapPlayerVehicle.bumpedIntoRunnable();
    }
}
