/*
 * Describes one node of the race track: each waypoint links to its next waypoints, and the other
 * race code walks these links to measure progress, direction and the shape of the track. Links are
 * read only through index `0`, which every chain walk (curvature, lap length) follows. At start-up
 * the waypoint casts rays sideways to find the walls on each side. It then builds a trigger
 * capsule spanning that width on the path layer. `p0` and `p1` hold those wall points, and the
 * biased-position helper aims toward them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackWayPoint : MonoBehaviour {
	
	/****************
	 * P U B L I C  *
	 ****************/
	public TrackWayPointType type;
	/// <summary>
	/// Successor waypoints. Index 0 is the main line that every chain walk follows; entries without
	/// a `TrackWayPoint` are skipped or yield null.
	/// </summary>
	public List<GameObject> target;
	public bool executeGizmo = true;
	public TubeRaceGameController game;
	
	/**************
	 * P R O T E C*
	 **************/
	
	protected Vector3 p0;
	/// <summary>
	/// Wall hit points to the right (`p0`) and left (`p1`), set in `Start`. They keep their default
	/// value when a ray misses.
	/// </summary>
	protected Vector3 p1;
	
	
	/***************
	 * M E T O D S *
	 ***************/
	public bool Contains( TrackWayPoint p_target ) {
		
		// True only when `p_target` is one of this waypoint's direct successors.
		foreach( GameObject obj in target ) {
			
			TrackWayPoint wp = obj.GetComponent<TrackWayPoint>();
			
			if (wp == null) continue;
			
			if (wp == p_target) return true;
		}
		
		return false;
	}
	public float GetRelativeDistance( Vector3 p_target ) {
		
		Vector3 dist = p_target - this.transform.position;
		
		// Signed distance along this waypoint's forward axis: positive when `p_target` lies ahead
		// of the waypoint's plane, negative when behind.
		return Vector3.Dot( dist, this.transform.forward );
	}
	public float GetIntervalLength ( int p_target ) {
		
		// An index outside `target` gives a length of 0 rather than an exception. `lapDistance`
		// relies on this when a waypoint has no successor.
		if ( p_target < 0 ) return 0;
		if ( p_target >= target.Count ) return 0;
		
		return Vector3.Distance( transform.position, target[ p_target ].transform.position);
	}
	public TrackWayPoint GetTarget( int p_index ) {
		
		if( p_index < 0 ) return null;
		if( p_index >= target.Count ) return null;
		
		return target[ p_index ].GetComponent<TrackWayPoint>();
	}
	public Vector3 GetNextDirection (int p_index) {

		if( p_index < 0 ) return Vector3.zero;
		if( p_index >= target.Count ) return Vector3.zero;
		
		Vector3 a = this.transform.position;
		Vector3 b = target[ p_index ].transform.position;
		
		return (b - a).normalized;
	}
	
	public bool IsWrongWay( int p_index, Vector3 p_forward, float p_bias ) {
		
		// The bias is negated, so the check is "dot < -bias". With a bias of 0.5, a heading more
		// than 120 degrees away from the segment direction counts as wrong way.
		p_bias = -p_bias;
		
		float d = Vector3.Dot(p_forward.normalized, GetNextDirection(p_index));
		
		return d < p_bias;
	}
	
	/// <summary>
	/// Projects the position onto the segment toward the chosen target and clamps it to the
	/// segment. For a 10-unit segment, a point 4 units along returns 4, and a point behind the
	/// waypoint returns 0.
	/// </summary>
	public float GetIntervalPosition(int p_target, Vector3 p_position) {
		
		TrackWayPoint wp = GetTarget( p_target );
		
		if (wp == null) return 0;
		
		Vector3 v = p_position - transform.position;
		
		Vector3 t = wp.transform.position - transform.position;
		
		float d = t.magnitude;
		
		t.Normalize();
		
		float s = Vector3.Dot(v, t);
		
		return Mathf.Clamp(s,0, d);
	}
	
	public float GetRelativeIntervalPosition(int p_target, Vector3 p_position) {
		
		TrackWayPoint wp = GetTarget( p_target );
		
		if (wp == null) return 0;
		
		Vector3 v = p_position - transform.position;
		
		Vector3 t = wp.transform.position - transform.position;
		
		float d = t.magnitude;
		
		t.Normalize();
		
		float s = Vector3.Dot(v, t);
		
		// Same projection as `GetIntervalPosition`, scaled to a 0..1 fraction of the segment
		// length.
		return Mathf.Clamp01( s / d );
	}
	
	/// <summary>
	/// Averages the dot products of successive forward vectors along the main chain, so straight
	/// track gives values near 1. The sum is divided by `p_steps` even when the chain ends early,
	/// which lowers the result.
	/// </summary>
	public float GetCurvature(int p_steps) {
		
		if (p_steps <= 0) return 0;
		
		TrackWayPoint a = this;
		TrackWayPoint b = this.GetTarget( 0 );
		if (b == null) return 0;
		
		float c = 0;
		float st = p_steps;
		
		for( int si = 0 ; si < p_steps ; si ++ ) {
			
			c += Vector3.Dot(a.transform.forward, b.transform.forward) / st;
			
			a = b;
			b = a.GetTarget(0);
			
			if (b == null) break;
		}
		
		c = Mathf.Clamp01(c);
		// Eases the average: 0.5 becomes 1 - 0.5^0.8, about 0.43, while 0 and 1 stay unchanged.
		c = 1 - Mathf.Pow((1-c), 0.8f);
		
		return c;
		
	}
	
	
	public Vector3 GetBiasedPosition( float p_bias, float p_seed ) {
	
		float d0 = Vector3.Distance( transform.position, p0 );
		float d1 = Vector3.Distance( transform.position, p1 );
		
		// Starts from whichever wall hit is farther from the waypoint. `Lerp` clamps `p_seed *
		// p_bias` to 0..1, so 0 gives that wall point and 1 gives the waypoint itself.
		if( d0 > d1 ) {
			return Vector3.Lerp( p0, transform.position, p_seed * p_bias );
		}
		
		return Vector3.Lerp( p1, transform.position, p_seed * p_bias );
	}
	
	public TrackWayPoint GetBiasedTarget( float p_bias, float p_seed ) {
		
		// Maps the seed onto the target indices. With 3 targets and a product of 0.6, the lerp
		// gives 1.2, which rounds to index 1. An empty list clamps to 0, and `GetTarget` then
		// returns null.
		float lerp = Mathf.Lerp( 0, target.Count - 1, p_seed * p_bias );
		
		int t = (int)Mathf.Clamp( Mathf.Round( lerp ), 0, target.Count - 1 );
		
		return GetTarget( t );
	}
	
	public float lapDistance {
		
		get {
			TrackWayPoint wp = this;
			
			float r = 0;
			int limit = 0;
			
			// Follows the main chain, adding segment lengths, until it reaches a null successor or
			// a `LAP` waypoint. The counter caps the walk at 299 steps, so a looped chain without
			// a `LAP` node still ends. The starting node is not tested, so starting on a `LAP`
			// waypoint measures a full lap.
			while ( ++limit < 300 ) {
				r += wp.GetIntervalLength(0);
				wp = wp.GetTarget(0);
				
				if ( wp == null ) break;
				if ( wp.type == TrackWayPointType.LAP ) break;
			}
			
			return r;
		}
	}
	
	protected void	Start () {
		
		game = TubeRaceGameController.instance;
		
		
		RaycastHit 	hit;
		Vector3		org;
		Vector3		dir;
		
		org = transform.position;
		dir = transform.right;
		
		// Rays reach 20 units to each side and only hit the wall layer.
		if ( Physics.Raycast( org, dir, out hit, 20, TubeRaceApplication.WALL_LAYER_BIT ) ) {
			p0 = hit.point;
		}
		
		if ( Physics.Raycast( org, -dir, out hit, 20, TubeRaceApplication.WALL_LAYER_BIT ) ) {
			p1 = hit.point;
		}
		
		// `DestroyImmediate` removes any existing capsule before a new one is added.
		if (GetComponent<CapsuleCollider>() != null ) {
			DestroyImmediate(GetComponent<CapsuleCollider>());
		}
		CapsuleCollider cc = gameObject.AddComponent<CapsuleCollider>();
		cc.isTrigger = true;
		cc.radius = 5;
		// Direction 0 lays the capsule along local X, across the track from wall to wall. The
		// centre is first set to the left wall point in local space, then moved half the height
		// toward the right.
		cc.direction = 0;
		cc.height = Vector3.Distance (p0, p1);
		cc.center = transform.worldToLocalMatrix.MultiplyPoint3x4(p1);
		cc.center += Vector3.right *( cc.height * 0.5f);
		cc.gameObject.layer = TubeRaceApplication.PATH_LAYER;
	}
	
	protected void OnTriggerEnter( Collider p_data ) {
		
	}
	
	protected void	Update () {
		
	}
	
	protected void	OnDrawGizmos() {
		
		if (!executeGizmo) return;
		
		Color c = Color.white;
		
		switch( type ) {
			case TrackWayPointType.DEFAULT :
				c = Color.yellow;
				break;
			case TrackWayPointType.LAP :
				c = Color.green;
				break;
			case TrackWayPointType.CHECK_POINT :
				c = Color.magenta;
				break;
		}
		
		Gizmos.color = c;
		Gizmos.DrawSphere( this.transform.position, 1 );
		
		RaycastHit 	hit;
		Vector3		org;
		Vector3		dir;
		
		org = this.transform.position;
		dir = transform.right;
		
		if ( Physics.Raycast( org, dir, out hit, 20, TubeRaceApplication.WALL_LAYER_BIT ) ) {
			Gizmos.DrawLine( org, hit.point );
		}
		
		if ( Physics.Raycast( org, -dir, out hit, 20, TubeRaceApplication.WALL_LAYER_BIT ) ) {
			Gizmos.DrawLine( org, hit.point );
		}

		
		if( target != null ) {
			org = this.transform.position;
			
			Gizmos.color = Color.red;
			
			for( int i = 0 ; i < target.Count ; i ++ ) {
				
				GameObject wp = target[ i ];
				
				// Null entries are removed from `target` in place. `i` steps back so the element
				// that shifts into that slot is still visited.
				if (wp == null) {
					target.Remove( wp );
					i --;
				} else {
					
					TrackWayPoint twp = wp.GetComponent< TrackWayPoint >();
					
					if (twp == null) continue;
					
					Gizmos.DrawLine( org, wp.transform.position );
				}
			}
		}
	}
}
