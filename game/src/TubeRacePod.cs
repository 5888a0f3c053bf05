/*
 * Adds race logic to BasePod: lap, place, lap times, a waypoint cursor and a timed special with
 * limited charges. IAUpdate steers toward upcoming waypoints and sets throttle from track
 * curvature. CheckWaypoint reports waypoints passed to the game controller. Update applies the
 * model's special bonus, checks for wrong-way driving and runs the special's timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class TubeRacePod : BasePod {

	public int id;
	public int lap;
	public int place;

    public float specialTime;
    public bool activeSpecial;

    public Vector3 startPosition;
    public Quaternion startRotation;

    public float lapTime;
    public List<float> lapTimeList;
    /// <summary>
    /// After the special ends, specialTime stays at or past the duration, so this reads 1 or
    /// slightly more until UseSpecial resets it.
    /// </summary>
    public float specialRatio {
        // The share of the special's duration used so far, from 0 to 1.
        get { return specialTime / data.specialDuration <= 0 ? 0 : specialTime / data.specialDuration; }
    }

    [SerializeField()]
    protected TrackWayPoint _currentTrackPoint;
    public TrackWayPoint nextTrackPoint;
    public TubeRaceGameController game;
    public bool isWrongWay;

	/// <summary>
	/// Shared counter that gives pods ids 1, 2, 3 in the order their Start runs; it is never reset.
	/// </summary>
	private static int ID = 1;

    public float totalTime {
        get {
            float totalTime = 0;
            foreach (float v in lapTimeList) {
                totalTime += v;
            }
            return totalTime;
        }
    }

    public float lapDistance {
        get {
            // Before the first lap (lap -1) this is the straight-line distance to the current
            // waypoint; after that it is the rounded distance along the track.
            if (lap < 0) { return Vector3.Distance(transform.position, currentTrackPoint.transform.position); }
            TrackWayPoint currentTWP = currentTrackPoint;
            if (currentTWP == null) { return 0; }
            return Mathf.Round(currentTWP.lapDistance - currentTrackPoint.GetIntervalPosition(0, transform.position));
        }
    }

    public TrackWayPoint currentTrackPoint {
        get { return _currentTrackPoint; }
        set { _currentTrackPoint = value; }
    }

    protected float _targetAngle;
    protected float _intervalRatio;
    protected float _decisionSeed;
    protected float _decisionTimer;

	public int special = 3;

    public virtual void OnDebug() {
        GUILayout.Label("AirtTime: " + _airTime);
        GUILayout.Label("Over Track: " + isOverTrack);
        if (currentTrackPoint != null) {
            GUILayout.Label("Curvature: " + currentTrackPoint.GetCurvature(3));
        }
    }

    protected PodAnimation podAnimation;
    protected Material podMaterial;

    protected override void Start() {
        game = TubeRaceGameController.instance;
        podAnimation = GetComponent<PodAnimation>();
        
        // Runs the base setup first, then starts the waypoint cursor at the track path's lap
        // point.
        base.Start();
        currentTrackPoint = game.track.path.lap;

        _targetAngle = 0;
        _intervalRatio = 0;
        _decisionTimer = 0;
        _decisionSeed = Random.value;

        Material[] materials = GetComponentInChildren<MeshRenderer>().sharedMaterials;
        foreach (Material material in materials) {
            // Takes the first material whose name contains one of the three markers; the special's
            // emission colour is set on it.
            if (material != null && material.name.IndexOf("tubeoss_col") < 0 && material.name.IndexOf("zomax_col") < 0 && material.name.IndexOf("tubejet_col") < 0) { continue; }
            podMaterial = material;
            break;
        }

		id = ID++;
		// Every pod gets a "CPU n" name here, player-controlled ones included.
		name = "CPU " + id;
		// -1 means the start line has not been crossed yet.
		lap = -1;
		place = 0;
		special = 3;
		specialTime = 0f;
		activeSpecial = false;
		lapTimeList = new List<float>();
		isWrongWay = false;
    }

    protected void IAUpdate() {
        // The decision seed is redrawn every 3 seconds, which moves the biased aiming point for
        // non-player pods.
        _decisionTimer += Time.deltaTime;
        if (_decisionTimer >= 3) {
            _decisionSeed = Random.value;
            _decisionTimer = 0;
        }

        TrackWayPoint currentTarget = currentTrackPoint.GetTarget(0);

		if (currentTarget != null) {
			TrackWayPoint nextWaypoint = currentTarget.GetTarget(0);
			if(nextWaypoint == null) { nextWaypoint = currentTarget; }
			nextTrackPoint = nextWaypoint;

            // Player-controlled pods aim at the waypoint itself; others aim at a point biased by
            // difficultBias and the seed.
            Vector3 targetBiasTrackPosition = (this is PodPlayerController) ? currentTarget.transform.position :  currentTarget.GetBiasedPosition(data.difficultBias, _decisionSeed);
            Vector3 nextTargetBiasTrackPosition = nextWaypoint.transform.position;

			Vector3 physicTargetPosition = targetBiasTrackPosition - transform.position;
            Vector3 nextTargetDir = nextTargetBiasTrackPosition - transform.position;

            float factorInterval = _intervalRatio = currentTrackPoint.GetRelativeIntervalPosition(0, transform.position);
            // Blends toward the waypoint after next by the fourth power of progress: at 0.5 it
            // weighs 0.0625, at 0.9 about 0.66.
            Vector3 factorDirection = Vector3.Lerp(physicTargetPosition, nextTargetDir, Mathf.Pow(factorInterval, 4));

            Debug.DrawRay(transform.position, factorDirection, Color.white);

            // The dot with transform.right gives which side the target is on. A dead band of ±0.03
            // stops jitter, and the sides swap while reversing.
            float targetAngle = _targetAngle = Vector3.Dot(factorDirection.normalized, transform.right);
            Debug.DrawLine(transform.position, targetBiasTrackPosition, Color.magenta);
            if (targetAngle < -0.03) {
                if (isReverse) { SteerRight(); } else { SteerLeft(); }
            }
            if (targetAngle > 0.03) {
                if (isReverse) { SteerLeft(); } else { SteerRight(); }
            }

            // When nearly facing the target, it accelerates on straight stretches (curvature above
            // 0.95) or while speed is at most speedMax × curvature, so curvature 0.5 at speedMax
            // 70 caps it at 35. A larger angle makes it reverse.
            if (Mathf.Abs(targetAngle) < 0.3f) {
                float curvature = currentTrackPoint.GetCurvature(3);
                if (curvature > 0.95) {
                    Accelerate();
                }else if (speed <= data.speedMax * curvature) {
                    Accelerate();
                }
            }else {
                Reverse();
            }
        }
        CheckWaypoint();
    }

	protected void CheckWaypoint() {
		// Reports at most the first target already passed (positive relative distance) per call;
		// both Update and IAUpdate call this.
		int count = currentTrackPoint.target.Count;
		for (int i = 0; i < count; i ++) {
			TrackWayPoint tgt = currentTrackPoint.GetTarget(i);
			if (tgt.GetRelativeDistance(transform.position) > 0) {
                if (this is PodPlayerController) {
                    Debug.Log("Current " + currentTrackPoint.name);
                }
				game.OnCarWayPointHit(this, tgt);
				return;
			}
		}
	}

    protected override void Update(){
		base.Update ();
        // A TUBE_OSS special gives 1.5× thrust and a ZOMAX special adds 0.3 grip; the TUBE_JET
        // bonus is the wall push in BasePod.
        switch (model) {
            case TubeRacePodModel.TUBE_OSS:
                if (activeSpecial) {
                    extraSpeed = 1.5f;
                } else {
                    extraSpeed = 1;
                }
                break;
            case TubeRacePodModel.ZOMAX:
                if (activeSpecial) {
                    extraGrip = 0.3f;
                } else {
                    extraGrip = 0;
                }
                break;
            case TubeRacePodModel.TUBE_JET:
                break;
        }
        
        if (currentTrackPoint != null) {
            isWrongWay = currentTrackPoint.IsWrongWay(0, accelDirection, 0.05f);
        }

        if (activeSpecial){
            specialTime += Time.deltaTime;
            // Ends the special once its timer reaches specialDuration (3 s by default).
            if (specialTime >= data.specialDuration){
                SpecialEnd();
            }
        }

        CheckWaypoint();
    }

    public void UseSpecial() {
        // One special at a time, and only while charges remain (3 from Start).
        if (activeSpecial) return;
        if (special <= 0) return;

        podAnimation.SpecialAnimation();
        podSound.Special();
        switch (model) {
            case TubeRacePodModel.TUBE_JET:
                // Lerp with t = 1 picks the brighter colour; SpecialEnd sets t = 0 to go back to
                // the dim one.
                podMaterial.SetColor("_Emission", Color.Lerp(new Color(0.2f, 0, 0, 1), new Color(0.6f, 0, 0, 1), 1));
                break;
            case TubeRacePodModel.TUBE_OSS:
                podMaterial.SetColor("_Emission", Color.Lerp(new Color(0f, 0f, 0.1f, 1), new Color(0, 0, 0.5f, 1), 1));
                break;
            case TubeRacePodModel.ZOMAX:
                podMaterial.SetColor("_Emission", Color.Lerp(new Color(0f, 0.2f, 0, 1), new Color(0, 0.5f, 0, 1), 1));
                break;
        }
        activeSpecial = true;
        special--;
        specialTime = 0;
        effects.JetExtraSpecial();
    }

    public void SpecialEnd() {
        activeSpecial = false;
        podAnimation.EndSpecialAnimation();
        effects.JetExtraSpecialEnd();
        switch (model) {
            case TubeRacePodModel.TUBE_JET:
                podMaterial.SetColor("_Emission", Color.Lerp(new Color(0.2f, 0, 0, 1), new Color(0.6f, 0, 0, 1), 0));
                break;
            case TubeRacePodModel.TUBE_OSS:
                podMaterial.SetColor("_Emission", Color.Lerp(new Color(0f, 0f, 0.1f, 1), new Color(0, 0, 0.5f, 1), 0));
                break;
            case TubeRacePodModel.ZOMAX:
                podMaterial.SetColor("_Emission", Color.Lerp(new Color(0f, 0.2f, 0, 1), new Color(0, 0.5f, 0, 1), 0));
                break;
        }
    }
}
