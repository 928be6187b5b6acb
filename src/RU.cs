/*
 * Provides static helpers used across the game: named colours built from 0–255 components, random
 * ranges, one-decimal rounding, and nearest-point and closest-point searches. It also gives
 * rectangle corner offsets on the x–z plane, a clamped step toward a limit, and Debug.DrawLine
 * shapes for the scene view.
 */
using UnityEngine;

public class RU : MonoBehaviour
{
	internal static Color orange = getColor(255, 165, 0);
	internal static Color navy = getColor(0, 0, 128);
	internal static Color lightSeaGreen = getColor(32, 178, 170);
	internal static Color purple = getColor(128, 0, 128);
	internal static Color sienna = getColor(160, 82, 45);
	internal static Color oliveGreen = getColor(85, 107, 47);
	internal static Color darkSeaGreen = getColor(143, 188, 143);
	internal static Color darkSlateBlue = getColor(72, 61, 139);


	/// <summary>
	/// Projects vPoint onto segment AB and clamps the result to the segment's ends. For example,
	/// with A=(0,0,0), B=(10,0,0) and P=(3,5,0), t is 3 and the result is (3,0,0). A point with
	/// x=-2 gives t&lt;=0 and returns A. If A equals B, the direction is zero, t is 0 and A is
	/// returned.
	/// </summary>
	public static Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
	{
		var vVector1 = vPoint - vA;
		var vVector2 = (vB - vA).normalized;
		
		var d = Vector3.Distance(vA, vB);

		var t = Vector3.Dot(vVector2, vVector1);
        if (t <= 0) return vA;
        if (t >= d) return vB;
        
        var vVector3 = vVector2 * t;
        var vClosestPoint = vA + vVector3;

        return vClosestPoint;
    }

	

    /// <summary>
    /// The int overload excludes en, so Range(0,3) yields 0, 1 or 2; the float overload below can
    /// return either end.
    /// </summary>
    public static int Range(int st, int en)
    {
        return UnityEngine.Random.Range(st, en);
    }
    public static float Range(float st, float en)
    {
        return UnityEngine.Random.Range(st, en);
    }

    internal static void Log(string v)
    {
        Debug.Log(v);
    }

    internal static Vector3 vec3roudDec1(Vector3 position)
    {
        Vector3 newPosition = position;
        newPosition.x = floatRoundDec1(newPosition.x);
        newPosition.y = floatRoundDec1(newPosition.y);
        newPosition.z = floatRoundDec1(newPosition.z);
        return newPosition;
    }
    /// <summary>
    /// Rounds by formatting with "0.0" and parsing the text back, both with the current culture.
    /// For example, 2.46 becomes "2.5" and then 2.5.
    /// </summary>
    internal static float floatRoundDec1(float f) {
        string st = f.ToString("0.0");
        return float.Parse(st);
    }

    internal static Color red(float v)
    {
        Color r = Color.red; 
		r.a = v; 
        return r;
    }
    
    internal static Color cyan(float v)
    {
        Color r = Color.cyan; 
		r.a = v; 
        return r;        
    }

    /// <summary>
    /// Does a linear scan and keeps the first closest node. An empty array throws
    /// IndexOutOfRangeException when index 0 is read.
    /// </summary>
    internal static Vector3 GetNearest(Vector3 position, GameObject[] patrolNodes)
    {
        int index = 0;
        float minimalDis = 9999999f;

        for (int i = 0; i < patrolNodes.Length; i++)
        {
            float dis = Vector3.Distance(position, patrolNodes[i].transform.position);
            if (dis < minimalDis)
            {
                minimalDis = dis;
                index = i;
            }
        }
        return patrolNodes[index].transform.position;
    }

    internal static void drawCross(Vector3 hitPoint)
    {
        drawCross(hitPoint, Color.white);
    }

    internal static void drawCross(Vector3 hitPoint, Color c)
    {
        // Draws three arms, each 2 units long, along y, x and z around the point.
        Debug.DrawLine(hitPoint + Vector3.up, hitPoint - Vector3.up, c);
        Debug.DrawLine(hitPoint + Vector3.right, hitPoint - Vector3.right, c);
        Debug.DrawLine(hitPoint + Vector3.back, hitPoint - Vector3.back, c);
    }

    internal static void drawLine(Vector3 p, Color color)
    {
        drawLine(p, color, 0);
    }

    internal static void drawLine(Vector3 p, Color color, float extra)
    {
        Debug.DrawLine (p, p + Vector3.up * (7 + extra), color);
    }

    /// <summary>
    /// Measures distance on the x–z plane only, ignoring height.
    /// </summary>
    internal static float Dis2d(Vector3 v1, Vector3 v2)
    {
        
        return Vector2.Distance(new Vector2(v1.x, v1.z), new Vector2(v2.x, v2.z));
        
    }

	/// <summary>
	/// Returns a corner offset of a rectangle centred on the origin, on the x–z plane. Index 0
	/// gives (-w/2, +h/2), 1 gives (+w/2, +h/2), 2 gives (+w/2, -h/2) and 3 gives (-w/2, -h/2). Any
	/// other index gives zero. The rect's x and y are not used.
	/// </summary>
	internal static Vector3 getRectPoint (int i, Rect rect)
	{
		Vector3 v;
		v = new Vector3 ();
		if (i == 0) {
			v.x -= rect.width*0.5f;
			v.z += rect.height*0.5f;
		} else if (i == 1) {
			v.x += rect.width*0.5f;
			v.z += rect.height*0.5f;
		} else if (i == 2) {
			v.x += rect.width*0.5f;
			v.z -= rect.height*0.5f;
		} else if (i == 3) {
			v.x -= rect.width*0.5f;
			v.z -= rect.height*0.5f;
		} 

		
		return v;
	}

	/// <summary>
	/// Moves current toward limit by deltaTime × acceleration without overshooting. For example,
	/// current 0, limit 1, acceleration 10 and deltaTime 0.05 give 0.5, and the next such frame
	/// clamps to exactly 1.
	/// </summary>
	internal static float updateToLimit(float current, float limit, float acceleration)
    {
        if (current < limit)
        {
            current += Time.deltaTime * acceleration;
            if (current > limit)
            {
                current = limit;
            }
        }
        else if (current > limit)
        {
            current -= Time.deltaTime * acceleration;
            if (current < limit)
            {
                current = limit;
            }
        }

        return current;
    }

	/// <summary>
	/// Works like getRectPoint but anchors the rectangle at the origin: index 3 is zero, 0 is
	/// (0,h), 1 is (w,h) and 2 is (w,0).
	/// </summary>
	internal static Vector3 getRectPointAlt (int i, Rect rect)
	{
		Vector3 v;
		v = new Vector3 ();
		if (i == 0) {
			v.z += rect.height;
		} else if (i == 1) {
			v.x += rect.width;
			v.z += rect.height;
		} else if (i == 2) {
			v.x += rect.width;
		} else if (i == 3) {
		} 

		
		return v;
	}

	internal static float Dis(Vector3 position1, Vector3 position2)
	{
		return Vector3.Distance (position1, position2);
	}

    /// <summary>
    /// Scales 0–255 inputs into Color's 0–1 range, and alpha stays 1; for example, 255 becomes 1.
    /// </summary>
    public static Color getColor(float r, float g, float b)
    {
        return new Color(r /255, g / 255, b / 255);
    }

    internal static void drawColumn(Vector3 origin, Color c)
    {
        drawColumn (origin, c, 5);
    }

    /// <summary>
    /// Stacks count crosses upward from origin, one unit apart.
    /// </summary>
    internal static void drawColumn(Vector3 origin, Color c, int count)
    {
        for (int i = 0; i < count; i++) {
            drawCross(origin + Vector3.up*i, c);
        }
    }
}

public class ZColor {

	
}
