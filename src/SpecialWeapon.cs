/*
 * A special weapon item that is either thrown or installed. When thrown, initBullet sets its
 * target and ArcMovement or plantOnHitTerrain moves it. When installed, prepareToInstall puts it
 * at the commando, updateProcedures keeps it there until a target is set, and activateAtOnce hands
 * it as equipment to the target's BaseDuty or to the installer. cancelInstall and removeEquipment
 * destroy it.
 */
using UnityEngine;

public class SpecialWeapon : MonoBehaviour {

	public Sprite iconForHud;
	public string instructionText = "Choose the target area";
	public float price = 100;
	public int count = 1;

	public bool gameTerrainOnly;//refuses the road
	public bool attachToTarget;//a thrown one sticks to what it hits
	public bool standaloneInstallMode;//placed from the hud, without a commando

	public GameObject grenadeEffect;

	public float throwStrength = 45f;
	public float throwSeconds = 2f;

	/// <summary>
	/// owner is set by initBullet or prepareToInstall, installer by prepareToInstall, and soldier
	/// by applyEquipment.
	/// </summary>
	internal BaseSoldier owner;
	internal DutyCommando installer;
	internal BaseDuty soldier;
	internal GameObject finalTarget;
	internal int layert;

	/// <summary>
	/// The fallback order is the set icon, then the ItemID icon, then the first child
	/// SpriteRenderer's sprite. The result is kept in iconForHud so later calls skip the lookups,
	/// and it can still be null.
	/// </summary>
	public Sprite forceIconForHud () {
		if (iconForHud == null) {
			ItemID itemID = GetComponent<ItemID>();
			if (itemID != null) {
				iconForHud = itemID.icon;
			}
		}
		if (iconForHud == null) {
			SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			if (spriteRenderer != null) {
				iconForHud = spriteRenderer.sprite;
			}
		}
		return iconForHud;
	}

	public void initBullet (int layer, BaseDuty target, DutyCommando thrower, GameObject targetObject) {
		layert = layer;
		// A null thrower leaves the previous owner in place; ThrowableGrenade passes null here.
		if (thrower != null) {
			owner = thrower;
		}
		// An explicit targetObject wins over the target's own GameObject.
		if (targetObject != null) {
			finalTarget = targetObject;
		} else if (target != null) {
			finalTarget = target.gameObject;
		}
	}

	public void plantOnHitTerrain (RaycastHit hit) {
		ArcMovement arcMovement = GetComponent<ArcMovement>();
		if (arcMovement != null) {
			arcMovement.halt();
		}
		transform.position = hit.point;
		if (hit.transform != null) {
			// Parenting with worldPositionStays true keeps the hit point, and the weapon then
			// moves with the object it hit.
			transform.SetParent(hit.transform, true);
		}
	}

	internal virtual void forceInstallAt (Vector3 point) {
		standaloneInstallMode = false;
		ArcMovement arcMovement = GetComponent<ArcMovement>();
		if (arcMovement != null) {
			// The destination is given in the parent's local space when the weapon has a parent,
			// and in world space otherwise.
			Vector3 localPoint = transform.parent != null ? transform.parent.InverseTransformPoint(point) : point;
			arcMovement.initArcMovement(localPoint, throwStrength, throwSeconds);
		} else {
			transform.position = point;
			// Without ArcMovement the weapon jumps to the point, and ArcComplete is sent at once
			// to any receiver on this object.
			SendMessage("ArcComplete", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void initDeviceInstallProcedure (DutyCommando dutyCommando) {
		prepareToInstall(dutyCommando);
	}

	internal virtual void prepareToInstall (DutyCommando dutyCommando) {
		installer = dutyCommando;
		owner = dutyCommando;
		finalTarget = null;
		standaloneInstallMode = false;
		transform.position = dutyCommando.transform.position;
	}

	internal virtual void updateProcedures () {
		// The weapon follows the installer only while no target is set.
		if (installer != null && finalTarget == null) {
			transform.position = installer.transform.position;
		}
	}

	internal virtual void activateAtOnce () {
		BaseDuty receiver = null;
		if (finalTarget != null) {
			receiver = finalTarget.GetComponent<BaseDuty>();
		}
		// The fallback is the installer. If both are null, nothing is applied and the object stays
		// alive.
		if (receiver == null) {
			receiver = installer;
		}
		standaloneInstallMode = false;
		if (receiver != null) {
			applyEquipment(receiver);
		}
	}

	public virtual void applyEquipment (BaseDuty bd) {
		standaloneInstallMode = false;
		soldier = bd;
		bd.addEquiptmentToList(this);
	}

	public virtual void removeEquipment () {
		soldier = null;
		Destroy(gameObject);
	}

	internal virtual void cancelInstall () {
		standaloneInstallMode = false;
		installer = null;
		Destroy(gameObject);
	}

	public void remove () {
		cancelInstall();
	}
}
