/*
 * Static vector helpers: horizontal XZ-plane distance, point-to-line and point-to-segment
 * distance, and unclamped interpolation.
 */
using UnityEngine;
using com.branevia.math;

public class XMath {

	
	#region MATH

	/**
	 * Distancia en el plano.
	 */
	public static float XZDistance(Vector3 p1, Vector3 p2) {
		Vector3 d = p2 - p1;
		d.y = 0;
		return d.magnitude;
	}
	
	/**
	 * Position in the XZ Plane
	 */
	public static Vector3 XZPosition(Vector3 p) {
		return new Vector3(p.x, 0, p.z);
	}
	
	/**
	 * Linear Distance from p to a line defined by lineOrigin and lineDirection.
	 */
	public static float PointLineDistance(Vector3 point, Vector3 lineOrigin, Vector3 lineDirection) {
		Vector3 diff = point - lineOrigin;
		float diffMagnitude = diff.magnitude;
		// Projection of diff onto the unit direction; by Pythagoras the squared distance is
		// |diff|² minus this squared, e.g. point (3,4,0), origin at zero, direction X:
		// sqrt(25-9)=4. Max(0) absorbs tiny negative rounding.
		float dotProd = Vector3.Dot(diff, lineDirection.normalized);
		return Mathf.Sqrt(Mathf.Max(0, diffMagnitude*diffMagnitude - dotProd*dotProd));
	}
	
	public static float PointSegmentDistance(Vector3 point, Vector3 start, Vector3 end) {
		Vector3 diff = point - start;
		Vector3 segment = end - start;
		float length = segment.magnitude;
		segment = segment.normalized;
		float dotProd = Vector3.Dot(diff, segment);
		// A projection before start or past end means the nearest point is an endpoint; a
		// zero-length segment gives dot 0 and returns the distance to start.
		if (dotProd <= 0)
			return diff.magnitude;
		else if (dotProd >= length)
			return (point - end).magnitude;
		else {
			float diffMagnitude = diff.magnitude; 
			return Mathf.Sqrt(Mathf.Max(0, diffMagnitude*diffMagnitude - dotProd*dotProd));
		}

		
	}

	
	/**
	 * Lerp con vector2.
	 */
	public static Vector2 Lerp(Vector2 v0, Vector2 v1, float r) {
		// r is not clamped, so r=2 extrapolates past v1.
		return v0 + (v1 - v0) * r;
	}
	
	/**
	 * Lerp con vector3.
	 */
	public static Vector3  Lerp(Vector3 v0, Vector3 v1, float r) {
		return v0 + (v1 - v0) * r;
	}

	#endregion
}
