/*
 * Stores a chain of cubic Bézier curves that share their endpoints. points holds 3n+1 control
 * points, scales holds one scale per control point, and modes holds one continuity mode per joint.
 * Every evaluation call first turns a global t in 0..1 into a segment start index and a local t
 * through getPointFromRatio, then passes that segment's four values to Bezier. Edits go through
 * SetControlPoint and SetControlPointMode, which move the neighbouring handles and then call
 * EnforceMode so the handle opposite the edited one follows the joint's mode. While loop is set,
 * these edits keep the first and last point and mode equal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BezierSpline : MonoBehaviour
{
    public enum BezierControlPointMode
    {
        Free,
        Aligned,
        Mirrored
    }

    /// <summary>
    /// Indices divisible by 3 are curve endpoints (joints) and the two points between them are
    /// handles, so Reset and AddCurve always leave 3 × CurveCount + 1 entries.
    /// </summary>
    [SerializeField]
    public Vector3[] points;

    /// <summary>
    /// Reset and AddCurve keep this the same length as points.
    /// </summary>
    [SerializeField]
    public float[] scales;

    /// <summary>
    /// Point index i uses modes[(i + 1) / 3], so a joint and both of its handles share one entry;
    /// Reset creates two entries for the single curve and AddCurve adds one per curve.
    /// </summary>
    [SerializeField]
    private BezierControlPointMode[] modes;

    [SerializeField]
    private bool loop;


    public bool Loop
    {
        get
        {
            return loop;
        }
        set
        {
            loop = value;
            // Turning loop on copies the first mode to the last joint. Setting point 0 to itself
            // is a zero move, which copies point 0 onto the last point and applies the mode.
            if (value)
            {
                modes[modes.Length - 1] = modes[0];
                SetControlPoint(0, points[0]);
            }
        }
    }

    /// <summary>
    /// Rebuilds one straight curve along x from 1 to 4, with unit scales and two Free modes. Unity
    /// also calls Reset when the component is added or reset in the editor, and initLine relies on
    /// it to get exactly four points.
    /// </summary>
    public void Reset()
    {
        Debug.Log("reset...");

        points = new Vector3[] {
            new Vector3(1f, 0f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(4f, 0f, 0f)
        };

        scales = new float[]{
            1f,
            1f,
            1f,
            1f
        };

        modes = new BezierControlPointMode[] {
            BezierControlPointMode.Free,
            BezierControlPointMode.Free
        };
    }

    /// <summary>
    /// Adds a curve by resampling the current shape. The spline is sampled at points.Length + 3
    /// evenly spaced t values, and those samples become every control point of the longer array, so
    /// a 4-point spline becomes 7 points taken at t = 0, 1/6, ..., 1. The new scales and the new
    /// mode copy the old last values.
    /// </summary>
    public void AddCurve()
    {
        int nSegments = points.Length + 3;
        List<Vector3> pointList = new List<Vector3>();
        for (int n = 0; n < nSegments; n++)
        {
            float t = (float)n / (nSegments - 1);
            pointList.Add(GetLocalPoint(t));
        }

        Vector3 point = points[points.Length - 1];

        Array.Resize(ref points, points.Length + 3);
        point.x++;
        points[points.Length - 3] = point;
        point.x++;
        points[points.Length - 2] = point;
        point.x++;
        points[points.Length - 1] = point;

        Array.Resize(ref modes, modes.Length + 1);
        modes[modes.Length - 1] = modes[modes.Length - 2];
        Array.Resize(ref scales, scales.Length + 3);
        scales[scales.Length - 1] = scales[scales.Length - 4];
        scales[scales.Length - 2] = scales[scales.Length - 4];
        scales[scales.Length - 3] = scales[scales.Length - 4];

        // pointList has exactly the new length, so every point is overwritten by a sample taken
        // before the resize, including the three just appended.
        for (int n = 0; n < points.Length; n++)
        {
            points[n] = pointList[n];
        }

        // The old last endpoint is now an inner joint, so its mode is applied to its handles.
        EnforceMode(points.Length - 4);

        // In a loop, the last point snaps back to the first and the end modes match.
        if (loop)
        {
            points[points.Length - 1] = points[0];
            modes[modes.Length - 1] = modes[0];
            EnforceMode(0);
        }
    }

    /// <summary>
    /// Draws the spline in world space as about 100 red segments, shifted one unit along world
    /// forward. The step is capped at 1 so the last segment ends exactly at the spline's end.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        float step = 0;
        Vector3 point = GetPoint(0f) + Vector3.forward;
        while (step < 1f)
        {
            step += 0.01f;
            if (step > 1f)
            {
                step = 1f;
            }

            Vector3 newPoint = GetPoint(step) + Vector3.forward;
            Gizmos.DrawLine(point, newPoint);
            point = newPoint;
        }
    }

    /// <summary>
    /// Reset runs first so points has four entries. The handles sit at 30% and 70% of the way from
    /// p1 to p2, so the curve is a straight line.
    /// </summary>
    internal void initLine(Vector3 p1, Vector3 p2)
    {
        Reset();

        Vector3 dir = p2 - p1;
        float length = dir.magnitude;
        dir.Normalize();
        points[0] = p1;
        points[3] = p2;
        points[1] = p1 + dir * length * 0.3f;
        points[2] = p1 + dir * length * 0.7f;
    }

    /// <summary>
    /// Writes half of each size into the four scales, the start size into the first two and the end
    /// size into the last two; a tile size of 2 gives a scale of 1. It expects the four-entry array
    /// left by Reset.
    /// </summary>
    internal void fixScales(float startSize, float endSize)
    {
        startSize *= 0.5f;
        endSize *= 0.5f;

        scales[0] = startSize;
        scales[3] = endSize;

        scales[1] = startSize;
        scales[2] = endSize;
    }

    /// <summary>
    /// Moves only the two end points; the handles keep their positions.
    /// </summary>
    internal void moveLine(Vector3 p1, Vector3 p2)
    {
        points[0] = p1;
        points[points.Length - 1] = p2;
    }

    /// <summary>
    /// Turns a global t into the index of a segment's first point plus a local t. With 7 points (2
    /// curves), t = 0.75 scales to 1.5, giving segment 1, local t 0.5 and returned index 3. Any t
    /// at or above 1 gives the last segment with local t 1, and a negative t clamps to the start.
    /// </summary>
    private int getPointFromRatio(float t, out float ratio)
    {
        int i;
        if (t >= 1f)
        {
            t = 1f;
            i = points.Length - 4;
        }

        else
        {
            t = Mathf.Clamp01(t) * CurveCount;
            i = (int)t;
            t -= i;
            i *= 3;
        }

        ratio = t;
        return i;
    }

    public float GetSplineScalePoint(int selectedIndex)
    {
        return scales[selectedIndex];
    }

    /// <summary>
    /// Interpolates the segment's four scales with the same local t used for the position.
    /// </summary>
    internal float GetScalePoint(float ratio)
    {
        float t;
        int i = getPointFromRatio(ratio, out t);

        return
            Bezier.GetScalePoint(
                scales[i], scales[i + 1], scales[i + 2], scales[i + 3], t);
    }

    internal Vector3 GetLocalPoint(float t)
    {
        float realt;
        int i = getPointFromRatio(t, out realt);

        return
            Bezier.GetPoint(
                points[i], points[i + 1], points[i + 2], points[i + 3], realt);
    }

    /// <summary>
    /// Returns the position in world space, while GetLocalPoint stays in the spline's local space.
    /// </summary>
    public Vector3 GetPoint(float t)
    {
        return transform.TransformPoint(GetLocalPoint(t));
    }

    public Vector3 GetPoint(float t, Transform transform)
    {
        return GetLocalPoint(t);
    }

    /// <summary>
    /// The derivative is transformed as a point and the object's position is then subtracted. This
    /// removes the translation and leaves the vector rotated and scaled into world space.
    /// </summary>
    public Vector3 GetVelocity(float t)
    {
        float realt;
        int i = getPointFromRatio(t, out realt);

        return
            transform.TransformPoint(
                Bezier.GetFirstDerivative(
                    points[i], points[i + 1], points[i + 2], points[i + 3], realt)) -
            transform.position;
    }

    /// <summary>
    /// Uses integer division: 4 points give 1 curve and 7 give 2.
    /// </summary>
    public int CurveCount
    {
        get
        {
            return (points.Length - 1) / 3;
        }
    }

    public void SetControlScalePoint(int selectedIndex, float value)
    {
        scales[selectedIndex] = value;
    }

    public int ControlPointCount
    {
        get
        {
            return points.Length;
        }
    }

    public Vector3 GetControlPoint(int index)
    {
        return points[index];
    }

    /// <summary>
    /// For example, points 2, 3 and 4 all read modes[1].
    /// </summary>
    public BezierControlPointMode GetControlPointMode(int index)
    {
        return modes[(index + 1) / 3];
    }

    /// <summary>
    /// Moving a joint (an index divisible by 3) carries its neighbouring handles by the same delta,
    /// so their tangents keep their shape. In a loop, index 0 and the last index are the same
    /// joint, so moving either one updates both. Moving a handle moves only that handle, and
    /// EnforceMode then adjusts the opposite one.
    /// </summary>
    public void SetControlPoint(int index, Vector3 point)
    {
        if (index % 3 == 0)
        {
            Vector3 delta = point - points[index];
            if (loop)
            {
                if (index == 0)
                {
                    points[1] += delta;
                    points[points.Length - 2] += delta;
                    points[points.Length - 1] = point;
                }
                else if (index == points.Length - 1)
                {
                    points[0] = point;
                    points[1] += delta;
                    points[index - 1] += delta;
                }
                else
                {
                    points[index - 1] += delta;
                    points[index + 1] += delta;
                }
            }
            else
            {
                // On an open spline the first and last joints each have only one neighbouring
                // handle.
                if (index > 0)
                {
                    points[index - 1] += delta;
                }
                if (index + 1 < points.Length)
                {
                    points[index + 1] += delta;
                }
            }
        }
        points[index] = point;
        EnforceMode(index);
    }

    internal Quaternion GetOrientation3D(float ratio, Vector3 up)
    {
        float t;

        int i = getPointFromRatio(ratio, out t);

        return
            Bezier.GetOrientation3D(
                points[i], points[i + 1], points[i + 2], points[i + 3], t, up);
    }

    /// <summary>
    /// In a loop, the first and last mode entries describe the same joint, so they are kept equal.
    /// </summary>
    public void SetControlPointMode(int index, BezierControlPointMode mode)
    {
        int modeIndex = (index + 1) / 3;
        modes[modeIndex] = mode;
        if (loop)
        {
            if (modeIndex == 0)
            {
                modes[modes.Length - 1] = mode;
            }
            else if (modeIndex == modes.Length - 1)
            {
                modes[0] = mode;
            }
        }
        EnforceMode(index);
    }

    /// <summary>
    /// Keeps the handle pair around a joint consistent: the handle on the edited side stays fixed
    /// and the other is rewritten. Mirrored reflects the fixed handle through the joint; Aligned
    /// points the other handle opposite but keeps its own length. With the joint at (0,0,0), the
    /// fixed handle at (-1,0,0) and the other at (0,2,0), Mirrored gives (1,0,0) and Aligned gives
    /// (2,0,0). Free joints and the ends of an open spline are left alone.
    /// </summary>
    private void EnforceMode(int index)
    {
        int modeIndex = (index + 1) / 3;
        BezierControlPointMode mode = modes[modeIndex];
        if (mode == BezierControlPointMode.Free || !loop && (modeIndex == 0 || modeIndex == modes.Length - 1))
        {
            return;
        }

        int middleIndex = modeIndex * 3;
        int fixedIndex, enforcedIndex;
        // An edit of the joint itself counts as the before side.
        if (index <= middleIndex)
        {
            fixedIndex = middleIndex - 1;
            // In a loop, the index before 0 wraps to points.Length - 2, the handle before the
            // shared last point, and the index after the last point wraps to 1.
            if (fixedIndex < 0)
            {
                fixedIndex = points.Length - 2;
            }
            enforcedIndex = middleIndex + 1;
            if (enforcedIndex >= points.Length)
            {
                enforcedIndex = 1;
            }
        }
        else
        {
            fixedIndex = middleIndex + 1;
            if (fixedIndex >= points.Length)
            {
                fixedIndex = 1;
            }
            enforcedIndex = middleIndex - 1;
            if (enforcedIndex < 0)
            {
                enforcedIndex = points.Length - 2;
            }
        }

        Vector3 middle = points[middleIndex];
        Vector3 enforcedTangent = middle - points[fixedIndex];
        if (mode == BezierControlPointMode.Aligned)
        {
            enforcedTangent = enforcedTangent.normalized * Vector3.Distance(middle, points[enforcedIndex]);
        }
        points[enforcedIndex] = middle + enforcedTangent;
    }

    /// <summary>
    /// Sums world-space chord lengths over 50 steps. A chord is never longer than its arc, so the
    /// result can only fall short of the true length, more so on tight bends.
    /// </summary>
    public float getEstimatedSplineLength()
    {
        float length = 0;
        Vector3 point = GetPoint(0f);
        float step = 0;
        while (step < 1f)
        {
            step += 0.02f;
            if (step > 1f)
            {
                step = 1f;
            }

            Vector3 newPoint = GetPoint(step);
            length += Vector3.Distance(point, newPoint);
            point = newPoint;
        }

        return length;
    }
    
}
