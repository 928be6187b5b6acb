/*
 * Special item that a commando installs on a turret or on another controlled commando. During
 * selection, updateProcedures highlights commandos and shows turret icons. On a click, it paths
 * the installer to the clicked turret or commando and attaches the item there through
 * confirmTarget. activateAtOnce then either cools the turret down and mounts the installer on it,
 * or gives the commando 999 edc, and then removes the item.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialTurretCooldown : SpecialWeapon {

	public GameObject smokeEffect;

	void Start () {
	
	}

	internal override void updateProcedures() {
		base.updateProcedures();
		CommandoControl.instance.highLightCommandos(installer);
		ScreenOp.showIcons(true, ScreenOp.Kind.turret);
		if (ZLInput.clickDown()) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Turrets are checked first, so a click whose ray reaches any turret picks the turret
			// over a soldier.
			if (Physics.Raycast(ray, out hit, 400, 1 << LayerData.layerTurret)) {
				List<Tiledata> path = TilemapUtilities.getPath(installer.gameObject, hit.collider.transform.position);
				if (path != null) {
					installer.goToPath(path);
					confirmTarget(hit.collider.gameObject);
				}
			} else if (Physics.Raycast(ray, out hit, 400, 1 << LayerData.layerSquadPlayer)) {
				DutyCommando dc = hit.collider.GetComponent<DutyCommando>();
				if (dc == installer) {
					return;
				}
				List<Tiledata> path = TilemapUtilities.getPath(installer.gameObject, hit.collider.transform.position);
				// A commando is taken as the target only if it is under control and a path to it
				// exists.
				if (dc != null && dc.underControl && path != null) {
					installer.goToPath(path);
					confirmTarget(hit.collider.gameObject);
				}
			}
		}
	}

	void confirmTarget(GameObject finalTarget) {
		// Parenting to the target keeps the item on it while it moves. Clearing the install
		// registers ends the selection mode.
		transform.parent = finalTarget.transform;
		transform.localPosition = Vector3.zero;
		this.finalTarget = finalTarget;
		installer.prepareDeviceToInstall(this);
		CommandoControl.instance.removeSpecialToInstall();
		CommandoControl.instance.removeSoldierToInstallRegister();
		CommandoControl.instance.disableSpecialPreMode();
	}

	internal override void activateAtOnce() {
		BaseTurret bt = finalTarget.GetComponent<BaseTurret>();
		Instantiate(smokeEffect, finalTarget.transform.position, smokeEffect.transform.rotation);
		if (bt != null) {
			finalTarget.GetComponent<BaseTurret>().instantCoolDown();
			installer.mountOnGivenTurret(finalTarget.GetComponent<BaseTurret>());
		} else {
			DutyCommando dc = finalTarget.GetComponent<DutyCommando>();
			dc.receiveEdc(999);
		}
		standaloneInstallMode = false;
		installer.edc = 0;
		removeEquipment();
	}

	public override void removeEquipment ()
	{
		base.removeEquipment ();
		ScreenOp.showIcons(false, ScreenOp.Kind.turret);
	}

	internal override void cancelInstall() {
		ScreenOp.showIcons(false, ScreenOp.Kind.turret);
		base.cancelInstall();
	}
}
