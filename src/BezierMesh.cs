/*
 * Builds a flat strip mesh along the BezierSpline on the same object, sampling the spline evenly
 * in t. Each sample gives a left and a right vertex at the spline's scale as half width, with the
 * first and last cross sections taken from the given world rotations. The Mesh is kept and
 * refilled on each call.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class BezierMesh : MonoBehaviour
{
	public int segmentsPerCurve = 12;
	public float uvLengthPerUnit = 0.25f;

	BezierSpline spline;
	MeshFilter meshFilter;
	Mesh mesh;

	void Awake()
	{
		spline = GetComponent<BezierSpline>();
		meshFilter = GetComponent<MeshFilter>();
	}

	/// <summary>
	/// Rebuilds the road strip along the spline: the spline's scales are the half widths,
	/// the ends take the cross section of the nodes' exits.
	/// </summary>
	public void updateMesh(Quaternion startRotation, Quaternion endRotation, int detail)
	{
		if (spline == null)
		{
			spline = GetComponent<BezierSpline>();
		}
		if (meshFilter == null)
		{
			meshFilter = GetComponent<MeshFilter>();
		}
		// At least four points are needed for one cubic curve; with fewer the current mesh stays
		// as it was.
		if (spline == null || spline.points == null || spline.points.Length < 4 || meshFilter == null)
		{
			return;
		}
		if (mesh == null)
		{
			mesh = new Mesh();
			mesh.name = "Bezier Road";
		}

		// For example 12 segments per curve, 2 curves and detail 1 give 24 segments, 50 vertices
		// and 144 triangle indices; detail below 1 counts as 1.
		int segments = Mathf.Max(1, segmentsPerCurve * spline.CurveCount * Mathf.Max(1, detail));
		Vector3[] vertices = new Vector3[(segments + 1) * 2];
		Vector2[] uv = new Vector2[vertices.Length];
		int[] triangles = new int[segments * 6];

		// The end rotations are in world space; only the object's rotation is undone here, not its
		// scale.
		Quaternion toLocal = Quaternion.Inverse(transform.rotation);
		Vector3 startRight = toLocal * (startRotation * Vector3.right);
		Vector3 endRight = toLocal * (endRotation * Vector3.right);
		Vector3 endForward = toLocal * (endRotation * Vector3.forward);

		float length = 0;
		Vector3 lastCenter = spline.GetLocalPoint(0f);
		for (int i = 0; i <= segments; i++)
		{
			float t = (float)i / segments;
			Vector3 center = spline.GetLocalPoint(t);
			Vector3 right;
			if (i == 0)
			{
				right = startRight;
			}
			else if (i == segments)
			{
				Vector3 tangent = spline.GetOrientation3D(t, Vector3.up) * Vector3.forward;
				// The end's right vector is flipped when the exit faces against the spline's
				// direction, otherwise the two last edges would swap and twist the final segment.
				right = Vector3.Dot(endForward, tangent) < 0 ? -endRight : endRight;
			}
			else
			{
				right = spline.GetOrientation3D(t, Vector3.up) * Vector3.right;
			}
			// Flattening the right vector keeps each cross section level even where the spline
			// climbs or banks.
			right.y = 0;
			right.Normalize();

			float halfWidth = spline.GetScalePoint(t);
			length += Vector3.Distance(lastCenter, center);
			lastCenter = center;

			vertices[i * 2] = center - right * halfWidth;
			vertices[i * 2 + 1] = center + right * halfWidth;
			// V grows with the summed chord length between samples, so the texture repeats once
			// every 4 units with the default 0.25.
			uv[i * 2] = new Vector2(0, length * uvLengthPerUnit);
			uv[i * 2 + 1] = new Vector2(1, length * uvLengthPerUnit);

			if (i < segments)
			{
				int v = i * 2;
				int tr = i * 6;
				// Two triangles join the pairs i and i+1, sharing the edge between vertices v+1
				// and v+2.
				triangles[tr] = v;
				triangles[tr + 1] = v + 2;
				triangles[tr + 2] = v + 1;
				triangles[tr + 3] = v + 1;
				triangles[tr + 4] = v + 2;
				triangles[tr + 5] = v + 3;
			}
		}

		// Clearing first stops the old triangle list from being checked against a new vertex array
		// of a different size.
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		meshFilter.sharedMesh = mesh;
	}
}
