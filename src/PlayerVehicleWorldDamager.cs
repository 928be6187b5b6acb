/*
 * Bullet whose damage follows the vehicle's speed: `Start` saves the configured `damageAT`, and
 * each `Update` sets `damage` and `damageAT` to that value times |speed|/100. Example: speed 50
 * with a saved 40 gives 20. Each hit also reports a bump through `MapPlayerVehicle`.
 */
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
        float speedRatio = playerVehicle.getSpeed() / 100f;
        speedRatio = Mathf.Abs(speedRatio);
        if (speedRatio < -0f)
        {
            speedRatio = 0;
        }
        damageAT = damage = speedRatio * savedDamage;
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
