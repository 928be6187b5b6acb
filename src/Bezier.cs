/*
 * Cubic Bezier helpers on four control points: position, a scalar such as a width, the first
 * derivative and an orientation along it. Each clamps t to 0..1, so values past the ends return
 * the end points.
 */
using UnityEngine;

public static class Bezier
{
	public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			oneMinusT * oneMinusT * oneMinusT * p0 +
			3f * oneMinusT * oneMinusT * t * p1 +
			3f * oneMinusT * t * t * p2 +
			t * t * t * p3;
	}

	public static float GetScalePoint(float s0, float s1, float s2, float s3, float t)
	{
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			oneMinusT * oneMinusT * oneMinusT * s0 +
			3f * oneMinusT * oneMinusT * t * s1 +
			3f * oneMinusT * t * t * s2 +
			t * t * t * s3;
	}

	public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return
			3f * oneMinusT * oneMinusT * (p1 - p0) +
			6f * oneMinusT * t * (p2 - p1) +
			3f * t * t * (p3 - p2);
	}

	public static Quaternion GetOrientation3D(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t, Vector3 up)
	{
		Vector3 tangent = GetFirstDerivative(p0, p1, p2, p3, t);
		// The derivative is zero where a control point coincides with its end, for example p1
		// equal to p0 at t 0, so the chord from p0 to p3 is used as the direction instead.
		if (tangent.sqrMagnitude < 0.000001f)
		{
			tangent = p3 - p0;
		}
		return Quaternion.LookRotation(tangent.normalized, up);
	}
}
