/*
 * Static helpers that map positions onto the Bezier spline between two RoadNodes.
 * nodeFrom.getRoadSplineTo returns the spline and reports whether it runs the other way. Ratios
 * come from straight-line distances, not arc length. The seek helpers shift the ratio by 0.1 or
 * 0.2 before sampling. forceToStayOnRoad pulls an object back within the spline's scale width
 * around its matching point.
 */
using UnityEngine;

public class RoadNodeUtils : MonoBehaviour 
{
	void	Start					( )	{}
	void	Update					( )	{}

	internal static Vector3 GetSeekPoint( RoadNode nodeFrom, RoadNode nodeTo, Vector3 position )
	{
		bool shouldBeReverted		= false;
		BezierSpline bezier			= nodeFrom.getRoadSplineTo(nodeTo, out shouldBeReverted );

		float roadLength					= Vector3.Distance( nodeFrom.transform.position, nodeTo.transform.position );
		float distanceToEnd					= Vector3.Distance( position, nodeTo.transform.position );

		// The ratio is the distance to nodeTo over the node-to-node distance, clamped to 0..1.
		// E.g. 30 from the end of a 100-long road gives 0.3, then 0.1 after the shift, or 0.9 if
		// reversed. The shift can take it down to -0.2.
		float ratio					= distanceToEnd / roadLength;
		float display				= ratio;
		ratio						= Mathf.Clamp01(ratio);

		ratio -= 0.2f;

		if ( shouldBeReverted )	{
			ratio 					= 1 - ratio;
		}

		return bezier.GetPoint(ratio, nodeTo.transform);
	
	}

	internal static	Vector3 GetPointFromRatio( RoadNode nodeFrom, RoadNode nodeTo, float ratio )
	{
		bool shouldBeReverted		= false;
		BezierSpline bezier			= nodeFrom.getRoadSplineTo(nodeTo, out shouldBeReverted );

		return bezier.GetPoint(ratio);
	}


	internal static	Vector3	GetSeekPointFromRatio( RoadNode nodeFrom, RoadNode nodeTo, Vector3 position, float ratio )
	{
		bool		shouldBeReverted= false;
		BezierSpline bezier			= nodeFrom.getRoadSplineTo( nodeTo, out shouldBeReverted );

		// The shift comes before the flip, so 0.5 becomes 0.4 forward or 0.6 reversed.
		if ( shouldBeReverted )										{
			ratio -= 0.1f;
			ratio = 1 - ratio;
		}															else	{
			ratio -= 0.1f;
		}
		return bezier.GetPoint(ratio);
	}

    internal static	Vector3	GetNearest( Vector3 position, RoadNode nodeFrom, RoadNode nodeTo )
	{
		// Returns the closer node's position, and nodeFrom on a tie.
		RoadNode	winner		= nodeFrom;
		float		near		= 9999999;
		float		dis			;
		dis						= Vector3.Distance( position, nodeFrom.transform.position );
		if ( dis < near )										{
			near				= dis;
			winner				= nodeFrom;
		}

		dis						= Vector3.Distance( position, nodeTo.transform.position );
		if ( dis < near )										{
			near				= dis;
			winner				= nodeTo;
		}

		return winner.transform.position;
	}

    /// <summary>
    /// Takes nodeTo first. Nudges the ratio 0.1 toward the middle (0.3 to 0.4, 0.7 to 0.6, 0.5 to
    /// 0.4), and does not flip it for a reversed spline.
    /// </summary>
    internal static	Vector3 GetSeekPointToRatio( RoadNode nodeTo, RoadNode nodeFrom, Vector3 position, float ratio )
	{
		bool shouldBeReverted= false;
		BezierSpline bezier			= nodeFrom.getRoadSplineTo(nodeTo, out shouldBeReverted );
		if ( ratio < 0.5f )		{
			ratio += 0.1f;
		}						else	{
			ratio -= 0.1f;
		}
		return bezier.GetPoint(ratio);
	}

	internal static void forceToStayOnRoad								( GameObject element, RoadNode nodeFrom, RoadNode nodeTo )	{
		bool shouldBeReverted		= false;
		BezierSpline bezier			= nodeFrom.getRoadSplineTo(nodeTo, out shouldBeReverted );

		// Here the length is the chord between the spline's end points, and the ratio is measured
		// from its start rather than from nodeTo.
		float roadLength					= Vector3.Distance( bezier.GetPoint(0,nodeTo.transform), bezier.GetPoint(1,nodeTo.transform) );
		float distanceFromStart					= Vector3.Distance( element.transform.position, bezier.GetPoint(0,nodeTo.transform) );

		float ratio					= distanceFromStart / roadLength;
		ratio						= Mathf.Clamp01(ratio);

		float scaleFactor			= bezier.GetScalePoint(ratio);				// first and last more scaled

		Vector3 p					= bezier.GetPoint(ratio, nodeTo.transform);
		float d						= RU.Dis( p, element.transform.position );

		// An object farther than the scale value is moved onto a circle of that radius around the
		// spline point; e.g. with scale 2, an object 5 away ends 2 away in the same direction.
		if ( d > scaleFactor	)	{
			Vector3 dir				= element.transform.position - p;
			dir.Normalize();
			dir							*= scaleFactor;
			element.transform.position = p + dir;
		}
	}

    internal static float GetSeekPointRatio												( RoadNode nodeFrom, RoadNode nodeTo, Vector3 position )	{
		bool shouldBeReverted		= false;
		BezierSpline bezier			= nodeFrom.getRoadSplineTo(nodeTo, out shouldBeReverted );

		float roadLength					= Vector3.Distance( nodeFrom.transform.position, nodeTo.transform.position );
		float distanceToEnd					= Vector3.Distance( position, nodeTo.transform.position );

		// Unclamped: a position beyond nodeFrom gives more than 1, and coincident nodes give an
		// infinite or NaN result.
		float ratio					= distanceToEnd / roadLength;
		return						ratio;
	}
}
