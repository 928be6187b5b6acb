/*
 * Handles a barricade that a bomb destroys. bombHasBeenPlanted sends triggerDestruction to this
 * object's components, hides the blocking object and has the tilemap recheck tile heights. It then
 * reveals the replacement object, raises an alarm at the enemy HQ and destroys itself.
 */
using UnityEngine;

public class BarricadeToExplode : MonoBehaviour
{
    public EnemyHQ enemyHQ;
    public GameObject hideToRetilemap;
    public GameObject showAfterExplosion;
    public TilemapData tilemap;
    int callRecheck = -1000;
    public float EXPLOSION_SOUND_ALERT_RADIUS = 10;
    void Start ()
    {
    }

    void Update()
    {
        if (callRecheck > 0)
        {
            callRecheck--;
            if (callRecheck <= 0)
            {
                Debug.Log("re check yeah!!!");
            }
        }
    }

    public void bombHasBeenPlanted()
    {
        SendMessage("triggerDestruction");
        hideToRetilemap.SetActive(false);
        tilemap.reCheckTileHeights();
        if (showAfterExplosion != null)
        {
            // Moved to this object's parent first, so the revealed object survives the Destroy of
            // this object at the end.
            showAfterExplosion.transform.parent = transform.parent;
            showAfterExplosion.gameObject.SetActive(true);
        }
        if (enemyHQ != null)
        {
            // The explosion point is passed as both positions, and the alarm reaches only within
            // EXPLOSION_SOUND_ALERT_RADIUS.
            enemyHQ.getAlarm(transform.position, transform.position, EXPLOSION_SOUND_ALERT_RADIUS);
        }
        Destroy(gameObject);
    }

}
