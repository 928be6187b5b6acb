/*
 * Runs a stage through one scene-wide instance reached by static methods. It counts live enemies
 * and opens the rewards screen when the count reaches zero, and removes dead enemy bodies when
 * their timers run out. It also spawns pickups, critical-hit effects and chat balloons, and steers
 * the orthographic camera. Static calls made before Awake, or after this object is destroyed, do
 * nothing or fall back to plain behaviour. The camera either follows a target with an offset or
 * holds a fixed point, and its size and position are eased each LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainGame : MonoBehaviour
{
	public static MainGame instance;

	public static int aliveEnemies;

	public Camera cam;
	public float camDistance = 40f;
	public float camFollowSpeed = 3f;
	public float camSizeSpeed = 2f;

	public GameObject pickupRef;
	public GameObject criticalEffect;
	public AudioClip criticalSound;
	public RewardsScreen rewardsScreen;
	public Shop_Hely shopHely;

	GameObject camTarget;
	Vector3 camOffset;
	Vector3 camPoint;
	bool camHasPoint;
	float camSize;

	List<BaseSoldier> deadBodies = new List<BaseSoldier>();
	AudioSource audioSource;

	void Awake()
	{
		instance = this;
		// aliveEnemies is static and keeps its value across scene loads, so each stage starts
		// counting from zero here.
		aliveEnemies = 0;
		audioSource = GetComponent<AudioSource>();

		if (cam == null)
		{
			cam = Camera.main;
		}
		if (cam != null)
		{
			camSize = cam.orthographicSize;
		}
		//the shop helicopter waits off screen until it is called in
		if (shopHely != null)
		{
			shopHely.init(this);
		}
	}

	void OnDestroy()
	{
		// Only the registered instance clears the reference, so a newer MainGame that set itself
		// in its own Awake is left in place.
		if (instance == this)
		{
			instance = null;
		}
	}

	public static TilemapData getBaseTilemapData()
	{
		if (PlayerBase.instance == null)
		{
			return null;
		}
		return PlayerBase.instance.getMainTilemap();
	}

	public static int getAliveEnemies()
	{
		return aliveEnemies;
	}

	public static void enemyAdded()
	{
		aliveEnemies++;
	}

	//the last enemy is down: the body count is paid on the rewards screen
	public static void enemyKilled()
	{
		aliveEnemies--;
		// The count is clamped so an extra kill report can't drive it below zero. The report then
		// opens each time the count lands on zero: with 1 enemy left, one kill takes it to 0 and
		// the screen shows.
		if (aliveEnemies < 0)
		{
			aliveEnemies = 0;
		}
		if (aliveEnemies == 0 && instance != null && instance.rewardsScreen != null)
		{
			instance.rewardsScreen.gameObject.SetActive(true);
			instance.rewardsScreen.showReport(instance);
		}
	}

	public static void registerEnemyDeath(BaseSoldier soldier)
	{
		enemyKilled();

		//enemy commandos remove their own bodies, simple soldiers are taken away here
		if (instance != null && soldier != null && !(soldier is DutyCommando) && !instance.deadBodies.Contains(soldier))
		{
			// The Contains check stops a body reported twice from having its timer counted down
			// twice per frame in Update.
			instance.deadBodies.Add(soldier);
		}
	}

	public static void criticalHappenedAt(Vector3 position)
	{
		if (instance == null)
		{
			return;
		}
		if (instance.criticalEffect != null)
		{
			Instantiate(instance.criticalEffect, position, Quaternion.identity);
		}
		if (instance.criticalSound != null && instance.audioSource != null)
		{
			instance.audioSource.PlayOneShot(instance.criticalSound);
		}
	}

	public static void dropItem(Vector3 position, TilemapData tilemap)
	{
		// Without a tilemap or a player base the pickup is placed as is. Otherwise it comes down
		// by parachute, which needs a Pickup component on pickupRef.
		if (tilemap == null || PlayerBase.instance == null)
		{
			dropItemAt(position);
			return;
		}
		GameObject pickup = newPickup(position);
		if (pickup != null)
		{
			pickup.GetComponent<Pickup>().initParachute();
		}
	}

	public static void dropItemAt(Vector3 position)
	{
		newPickup(position);
	}

	static GameObject newPickup(Vector3 position)
	{
		if (instance == null || instance.pickupRef == null)
		{
			return null;
		}
		return Instantiate(instance.pickupRef, position, Quaternion.identity);
	}

	public static GameObject callNewBalloon(string spriteName, string text, bool moveLips, Vector3 screenPos)
	{
		GameObject balloon = newBalloon(screenPos);
		balloon.GetComponent<ChatBaloon>().showText(spriteName, text, moveLips);
		balloon.SetActive(true);
		return balloon;
	}

	public static void callNewChatBalloon(Sprite[] faces, string text, bool moveLips, Vector3 screenPos, string charName)
	{
		GameObject balloon = newBalloon(screenPos);
		balloon.GetComponent<ChatBaloon>().showText(faces, text, moveLips, charName);
		balloon.SetActive(true);
	}

	static GameObject newBalloon(Vector3 screenPos)
	{
		GameObject balloon = (GameObject)Instantiate(Resources.Load("HUD/chat/chat_balloon"));
		// Kept inactive until showText has filled it; the callers activate it afterwards.
		balloon.SetActive(false);
		//add to hud layer
		GameHud.getChat(balloon);
		balloon.transform.localPosition = screenPos;
		return balloon;
	}

	public static void askCamFollow(GameObject target, Vector3 offset, float size)
	{
		if (instance == null)
		{
			return;
		}
		instance.camTarget = target;
		instance.camOffset = offset;
		// Clearing the fixed point means that if the target is later destroyed, LateUpdate stops
		// moving the camera instead of going back to an old point.
		instance.camHasPoint = false;
		instance.camSize = size;
	}

	public static void setCamPos(Vector3 position)
	{
		if (instance == null)
		{
			return;
		}
		instance.camTarget = null;
		instance.camPoint = position;
		instance.camHasPoint = true;
	}

	public static void setCamSize(float size)
	{
		if (instance == null)
		{
			return;
		}
		instance.camSize = size;
	}

	public void closeRewards()
	{
		MainManager.exitStage();
	}

	void Update()
	{
		// Walks backwards so RemoveAt doesn't shift entries not yet visited.
		for (int i = deadBodies.Count - 1; i >= 0; i--)
		{
			if (deadBodies[i] == null)
			{
				deadBodies.RemoveAt(i);
				continue;
			}
			// deadCount is counted down here, so a body stays for whatever time it held when it
			// was registered.
			deadBodies[i].deadCount -= Time.deltaTime;
			if (deadBodies[i].deadCount <= 0)
			{
				Destroy(deadBodies[i].gameObject);
				deadBodies.RemoveAt(i);
			}
		}
	}

	void LateUpdate()
	{
		if (cam == null)
		{
			return;
		}

		// Eases the size toward camSize every frame, even when there is no target or point to
		// follow.
		cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, camSize, Mathf.Clamp01(Time.deltaTime * camSizeSpeed));

		Vector3 focus;
		if (camTarget != null)
		{
			focus = camTarget.transform.position + camOffset;
		}
		else if (camHasPoint)
		{
			focus = camPoint;
		}
		else
		{
			return;
		}

		// Places the camera camDistance back along its own view direction, so the focus lies on
		// its view axis.
		Vector3 camPos = focus - cam.transform.forward * camDistance;
		// With deltaTime 0.02 and camFollowSpeed 3, t is 0.06, so the camera covers 6% of the
		// remaining gap this frame. The clamp keeps a long frame from overshooting.
		float t = Mathf.Clamp01(Time.deltaTime * camFollowSpeed);
		cam.transform.position = Vector3.Lerp(cam.transform.position, camPos, t);
	}
}
