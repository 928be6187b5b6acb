/*
 * Turns a commando's special into a dash toward a vaultable point. While installing, each
 * updateProcedures call casts the camera ray onto terrain, asks the commando's tilemap for a
 * vaultable line and stretches a red preview line to it. A click calls useHookshot, which takes
 * control away from the commando, makes it invulnerable and starts a two-stage run in Update: a
 * short wind-up, then a slowing glide from start to end. On arrival, initToJump hands control back
 * and destroys this object. forceInstallAt, applyEquipment and cancelInstall end installation
 * without the dash.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

public class Special_OttosTrample : SpecialWeapon
{
	public bool plantOnTerrain = true;
	public GameObject spawnObj;

	public float hookShotRange = 50;
	public float hookShotTargetDeficit = 6;

	/// <summary>
	/// Starts at -1, which matches none of the three stage values, so Update does nothing until
	/// useHookshot sets ST_SHOOTING.
	/// </summary>
	int state = -1;
	int ST_SHOOTING = 1;
	int ST_GO = 2;
	int ST_JUMP = 3;

	bool ready;

	public float vaultMaxDistance = 15;

	public bool fromTo;
	VectorLine previewLine;

	public GameObject damager;

	VectorLine hookline;
	List<Vector3> hookLinePoints = new List<Vector3>();

	float timeShooting = 0.025f;


	float interval;

	float movRatio;
	Vector3 startPos;
	Vector3 endPos;
	/// <summary>
	/// Glide speed factor; it starts at 1 and is lowered on each glide frame down to a floor of
	/// 0.15.
	/// </summary>
	float speed = 1;

	internal override void prepareToInstall(DutyCommando dutyCommando)
	{
		base.prepareToInstall(dutyCommando);
		previewLine = DrawOps.getVectorLine("otto preview line");
		// Both points start at the commando, so the line has zero length until a valid target is
		// found.
		previewLine.points3.Add(dutyCommando.transform.position);
		previewLine.points3.Add(dutyCommando.transform.position);
		previewLine.color = Color.red;
		previewLine.SetWidth(4);
	}

	internal override void updateProcedures()
	{
		base.updateProcedures();
		bool previewOn = false;

		Camera cam = Camera.main;
		RaycastHit hit;
		Ray ray = ZLInput.getCameraRay(cam);

		// Only the terrain layer is hit, up to 400 units from the camera.
		if (plantOnTerrain && Physics.Raycast(ray, out hit, 400, 1<<LayerData.layerTerrain))
		{
			RaycastHit hitDummy;
			Vector3 from = installer.transform.position + Vector3.up * 1;
			Vector3 to = hit.point + Vector3.up * 1;
			Vector3 dir = (to - from).normalized;
			Vector3 intersection = new Vector3();

			RU.drawColumn(hit.point, Color.black, 2);

			// The intersection returned here, not the raw hit point, becomes both the preview end
			// and the dash destination.
			if (installer.tilemapData.checkVaultableLine(installer.transform.localPosition, installer.tilemapData.transform.InverseTransformPoint(hit.point), vaultMaxDistance, out intersection))
			{
				if (ZLInput.clickDown())
				{
					useHookshot(intersection);
				}
				else
				{
					if (previewLine != null)
					{
						previewLine.points3[0] = installer.transform.position + Vector3.up * 1;
						previewLine.points3[1] = intersection + Vector3.up * 1;
					}
					previewOn = true;
				}
			}
		}

		// Without a valid target, the line is collapsed to a point one unit above the commando
		// instead of being hidden.
		if (!previewOn)
		{
			if (previewLine != null)
			{
				previewLine.points3[0] = installer.transform.position + Vector3.up * 1;
				previewLine.points3[1] = installer.transform.position + Vector3.up * 1;
			}
		}
	}

	private void useHookshot(Vector3 endPoint)
	{

		// The preview is destroyed first; the null checks in updateProcedures cover any frames
		// that run after this.
		VectorLine.Destroy(ref previewLine);

		installer.boid.enableDieDestiny();
		installer.prepareForSpecialAttack();
		CommandoControl.instance.removeSpecialToInstall();
		CommandoControl.instance.disableSpecialPreMode();
		standaloneInstallMode = false;
		ready = true;
		installer.initNoControlMode();

		hookshotTriggered = true;
		installer.clearEdc();
		state = ST_SHOOTING;
		interval = timeShooting;
		installer.setInvencible(true);

		startPos = installer.transform.position;
		endPos = endPoint;
		movRatio = 0;
		installer.playAni("setToOttoDash");
		installer.updateSpriteDirection(endPos - transform.position);
	}

	bool hookshotTriggered;

	void Update()
	{

		if (hookshotTriggered)
		{
			if (state == ST_SHOOTING)
			{
				interval -= Time.deltaTime;

				Vector3 pos = Vector3.Lerp(startPos, endPos, 1 - interval / timeShooting);

				if (interval < 0)
				{
					initGoMovement();
				}
			}
			else if (state == ST_GO)
			{

				// At 60 frames per second, the first glide frame adds about 0.083 to movRatio and
				// drops speed to 0.95. Speed reaches its 0.15 floor after about 0.28 seconds, with
				// movRatio near 0.82. The rest takes about 0.25 seconds more at 0.75 per second,
				// so the glide lasts roughly half a second.
				movRatio += Time.deltaTime * speed * 5;

				speed -= Time.deltaTime * 3;
				if (speed < 0.15f) speed = 0.15f;

				// Clamping before initToJump lets the lines below place the commando exactly on
				// endPos. Destroy inside initToJump only takes effect at the end of the frame, so
				// those lines still run.
				if (movRatio > 1)
				{
					movRatio = 1;
					initToJump();
				}

				installer.updateSpriteDirection(endPos - startPos);

				Vector3 pos = Vector3.Lerp(startPos, endPos, movRatio);
				installer.transform.position = pos;
			}
			else if (state == ST_JUMP)
			{

			}
		}
	}

	private void initToJump()
	{
		damager.SetActive(false);
		installer.setInvencible(false);
		installer.boid.working = true;
		installer.boid.setStandard();
		installer.boid.disableDieDestiny();
		Destroy(gameObject);

		VectorLine.Destroy(ref hookline);

		installer.setStopAni();
	}

	private void initGoMovement()
	{

		state = ST_GO;
		movRatio = 0;
		// Parenting this object to the commando carries the damager along with it during the
		// glide.
		transform.SetParent(installer.transform);
		transform.localPosition = Vector3.zero;
		damager.SetActive(true);
	}

	internal override void forceInstallAt(Vector3 point)
	{
		// The spawned copy receives forceInstallAt before it is tagged as a player bullet, and
		// this object is destroyed in the same call.
		GameObject spawned = Instantiate(spawnObj, transform.position, Quaternion.identity);
		spawned.GetComponent<SpecialWeapon>().forceInstallAt(point);
		standaloneInstallMode = false;
		ready = true;
		Destroy(gameObject);
		if (spawned.GetComponent<Damageable>() != null)
		{
			spawned.GetComponent<Damageable>().initBullet(LayerData.layerBulletsPlayer);
		}
	}

	public void applyEquipment(GameObject target)
	{
		standaloneInstallMode = false;
		ready = true;
		Destroy(gameObject);

		if (previewLine != null)
		{
			VectorLine.Destroy(ref previewLine);
		}
	}

	internal override void cancelInstall()
	{
		base.cancelInstall();

		if (previewLine != null)
		{
			VectorLine.Destroy(ref previewLine);
		}
	}
}
