/*
 * An enemy vehicle that acts only while its CarBoidController target is within
 * minimunDistanceToFire. In range, it runs the base soldier update and every shootInterval seconds
 * lobs a ParaBomb at a commando. Each shot turns the turret, spawns a half-scale muzzle effect and
 * sends the bomb toward a point 20 units above that commando.
 */
using UnityEngine;

public class EnemyCar_AttackBoat : BaseSoldier {

    public GameObject paraBomb;
    public GameObject WeaponTurret;
    public GameObject gunMuzzle;
    public float minimunDistanceToFire = 21;
    public float shootInterval = 3.5f;
    CarBoidController carBoid;
    float shootTimer = 2;
    void Start() {
        carBoid = GetComponent<CarBoidController>();
        base.Start();
    }

    void Update() {
        // Out of range, neither the base update nor the countdown runs, so the timer pauses. The
        // first shot comes 2 seconds after the target is in range.
        if (carBoid.currentTargetDistance <= minimunDistanceToFire) {
            base.Update();
            shootTimer -= Time.deltaTime;
            if (shootTimer < 0) {
                shootTimer = shootInterval;
                attack();
            }
        }
    }

    void attack() {
        // Integer Random.Range excludes 4, so the pick is among indices 0 to 3. An empty slot
        // skips this shot after the timer was already reset.
        DutyCommando dc = CommandoControl.getComando(Random.Range(0, 4));
        if (dc == null) return;
        GameObject go = Instantiate(paraBomb);
        
        Vector3 t = dc.transform.position;
        t.y += 20;
        go.transform.position = WeaponTurret.transform.position;
        
        Vector3 di = t - WeaponTurret.transform.position;
        di.Normalize();
        // Negating the direction makes the turret look away from the target and mostly upward: 2
        // units back and 5 up.
        di *= -1;
        
        WeaponTurret.transform.LookAt(WeaponTurret.transform.position + ((di * 2) + Vector3.up * 5));
        GameObject gun = Instantiate(gunMuzzle, WeaponTurret.transform.position+Vector3.up*2, WeaponTurret.transform.rotation);
        gun.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        go.GetComponent<ParaBomb>().init(t);
    }
}
