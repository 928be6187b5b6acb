/*
 * While the left mouse button is held, casts the cursor onto a horizontal plane at the object's
 * height, then turns and moves the object toward that point; isDriving reports whether it moved
 * this frame.
 */
using UnityEngine;

/// <summary>
/// Drives its object across a map toward the point under the mouse while the left button is held.
/// </summary>
public class MouseCarControl : MonoBehaviour
{
	public Camera cam;
	public float speed = 5f;
	public float turnSpeed = 360f;
	public float stopDistance = 0.25f;

	bool driving;

	void Start()
	{
		if (cam == null)
		{
			cam = Camera.main;
		}
	}

	void Update()
	{
		driving = false;
		if (cam == null || !Input.GetMouseButton(0))
		{
			return;
		}

		Plane plane = new Plane(Vector3.up, transform.position);
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		float hitDist;
		if (!plane.Raycast(ray, out hitDist))
		{
			return;
		}

		Vector3 toTarget = ray.GetPoint(hitDist) - transform.position;
		toTarget.y = 0;
		if (toTarget.magnitude <= stopDistance)
		{
			return;
		}

		driving = true;
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toTarget), turnSpeed * Time.deltaTime);
		// The step is speed × deltaTime capped at the gap: speed 5 over 0.1 s steps 0.5, but only
		// 0.3 when the point is 0.3 away.
		transform.position += toTarget.normalized * Mathf.Min(toTarget.magnitude, speed * Time.deltaTime);
	}

	public bool isDriving()
	{
		return driving;
	}
}
