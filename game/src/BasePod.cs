/*
 * Drives a hovering pod through a Rigidbody. Start adds the rigidbody, a mesh child, a body sphere
 * and a hull collider. Input methods only set flags, which FixedUpdate turns into rotation and
 * thrust and then clears, so input must be repeated for every physics step. Update removes
 * sideways slip and eases trackNormal toward the ground normal that OnCollisionStay averages from
 * raycasts. Hull contacts with walls damp the velocity and fire PodSound and PodEffect, which
 * Start looks up on the same object.
 */
using UnityEngine;

public class BasePod : MonoBehaviour {
    public PodData data;
    public bool analogicSteer;

    /// <summary>
    /// Steering angle built up per step and clamped to ±steerAngleMax × SlipRatio(forwardSpeed);
    /// applied as a rotation about transform.up.
    /// </summary>
    protected float _steer;
    protected Rigidbody _physic;
    protected SphereCollider _body;
    protected Collider _hull;   
    public TubeRacePodModel model;
    public Transform mesh;
    
    /// <summary>
    /// Seconds of turbo left: set to 1 on a turbo trigger and counted down in FixedUpdate.
    /// </summary>
    protected float _turboTime;
    /// <summary>
    /// Smoothed track up vector, eased each frame toward _currentTrackNormal.
    /// </summary>
    public Vector3 trackNormal;
    protected Vector3 _currentTrackNormal;
    public Quaternion podOrientation;

    /// <summary>
    /// Seconds since the pod last had ground under it; FixedUpdate resets it while isOverTrack is
    /// set.
    /// </summary>
    protected float _airTime;
    public float speed
    {
        get { return _physic == null ? 0 : _physic.velocity.magnitude; }
    }
    public Vector3 velocity
    {
        get { return _physic.velocity; }
        set { _physic.velocity = value; }
    }

    public Vector3 forwardVelocity
    {
        get
        {
            // Velocity with the sideways part removed, so it lies along accelDirection and
            // trackNormal.
            return velocity - slipVector;
        }
    }

    public float forwardSpeed
    {
        get
        {
            return forwardVelocity.magnitude;
        }
    }

    public float speedRatio
    {
        // Example: speed 35 with speedMax 70 gives 0.5; turbo can push it above 1.
        get { return data == null ? 0 : speed / data.speedMax; }
    }

    public Vector3 slipVector
    {
        // Velocity component along the axis across the track, perpendicular to both accelDirection
        // and trackNormal.
        get { return Vector3.Project(velocity, Vector3.Cross(accelDirection, trackNormal)); }
    }

    public bool isOverTrack;

    public bool isReverse
    {
        get { return Vector3.Dot(transform.forward, velocity) < 0; }
    }

    public bool isTurbo
    {
        get { return _turboTime > 0; }
    }

    public Vector3 accelDirection
    {
        get {
            // Two cross products remove from transform.forward its component along a unit
            // trackNormal, giving forward flattened onto the track plane; its length shrinks as
            // forward tilts toward the normal.
            Vector3 left = Vector3.Cross(trackNormal, transform.forward);
            return Vector3.Cross(left, trackNormal);
        }
    }

    public bool isMidAir
    {
        // Half a second off the ground must pass before the pod counts as airborne, so short bumps
        // do not block throttle or add the downward pull.
        get { return _airTime > 0.5f; }
    }

    /// <summary>
    /// +1 steers left and -1 right; _accelFlag is 1 forward or -0.6 reverse. Both are zeroed at the
    /// end of every FixedUpdate.
    /// </summary>
    protected float _steerFlag;
    protected float _accelFlag;
    
    /// <summary>
    /// Smoothed up vector for the mesh, also used by meshViewOrientation.
    /// </summary>
    protected Vector3 _meshLookNormal;
    protected Vector3 _meshLookForward;
    
    public bool isSteering
    {
        get { return Mathf.Abs(_steerFlag) > 0; }
    }

    protected PodSound podSound;
    protected PodEffect effects;

    protected virtual void Start() {
        // Must start at 1, since it multiplies the thrust in FixedUpdate and 0 would stop all
        // acceleration.
        extraSpeed = 1;
        podSound = GetComponent<PodSound>();
        effects = GetComponent<PodEffect>();

        // Falls back to a default data asset so every later read of data has an object.
        if (data == null) { data = ScriptableObject.CreateInstance<PodData>(); }

        _physic = GetComponent<Rigidbody>();
        if (_physic == null) { _physic = gameObject.AddComponent<Rigidbody>(); }
        _physic.drag = data.airDrag;
        // Physics never rotates the pod; only the steering code's transform.Rotate turns it.
        _physic.constraints = RigidbodyConstraints.FreezeRotation;
        _physic.mass = 20;
        _physic.collisionDetectionMode = CollisionDetectionMode.Continuous;

        GameObject go = null;
        // Reuses an existing car.mesh child, otherwise adds an empty one so mesh is never null
        // below.
        if (transform.FindChild("car.mesh") == null) {
            go = new GameObject("car.mesh");
            go.transform.parent = transform;
        }
        mesh = transform.FindChild("car.mesh");

        // Body sphere on BODY_LAYER; its contacts with ground are what OnCollisionStay uses to
        // find the track normal.
        go = new GameObject("car.body");
        go.transform.parent = transform;
        go.layer = TubeRaceApplication.BODY_LAYER;
        go.transform.localPosition = Vector3.zero;
        _body = go.AddComponent<SphereCollider>();
        _body.material = new PhysicMaterial("CarBodyPhysMaterial");
        _body.material.staticFriction = 0;
        _body.material.dynamicFriction = 0.3f;
        _body.material.bounciness = 0;
        _body.radius = 0.6f;
        _body.center = new Vector3(0, 0, 0);

        // Hull on HULL_LAYER: the mesh's own collider if it has one, otherwise a sphere on
        // car.hull. Only hull-to-wall contacts get wall handling.
        go = new GameObject("car.hull");
        go.transform.parent = transform;
        go.layer = TubeRaceApplication.HULL_LAYER;
        go.transform.localPosition = Vector3.zero;
        if (mesh.GetComponent<Collider>() != null) {
            _hull = mesh.GetComponent<Collider>();
            _hull.gameObject.layer = TubeRaceApplication.HULL_LAYER;
        } else {
            _hull = go.AddComponent<SphereCollider>();
        }
        // Zero friction and bounce so wall contact does not grab or throw the pod; Update also
        // zeroes the friction again every frame.
        _hull.material = new PhysicMaterial("CarHullPhysMaterial");
        _hull.material.staticFriction = 0;
        _hull.material.dynamicFriction = 0;
        _hull.material.bounciness = 0;
        if (_hull is SphereCollider) {
            ((SphereCollider)_hull).radius = 0.6f;
            ((SphereCollider)_hull).center = new Vector3(0, 0, 0);
        }
        
        _steer = 0;
        _airTime = 0f;
        _steerFlag = 0;
        _accelFlag = 0;
        _turboTime = 0;
        _meshLookNormal = Vector3.up;
        _meshLookForward = mesh.position + accelDirection;

        isOverTrack = false;
        // Starts off the track with a flat up normal until ground contacts report one.
        _currentTrackNormal = trackNormal = Vector3.up;
    }

    public void SteerLeft() {
        // A SteerRight call already made since the last physics step resets the angle, so the
        // opposite angle is not carried over.
        if (_steerFlag < 0) { _steer = 0; }
        _steerFlag = 1f;
    }

    /// <summary>
    /// Analog steering acts on each call, not per physics step. A ratio within ±0.02 resets the
    /// angle. Example: ratio 1 with steerResponse 15 moves _steer by -0.6 per call before clamping,
    /// and reversing flips the sign.
    /// </summary>
    public void Steer(float p_ratio) {
        if (Mathf.Abs(p_ratio) <= 0.02f) { _steer = 0; }        
        _steer += data.steerResponse * (-p_ratio * 0.04f) * (isReverse ? -1f : 1f);
        _steer = Mathf.Clamp(_steer, -data.steerAngleMax * data.SlipRatio(forwardSpeed), data.steerAngleMax * data.SlipRatio(forwardSpeed));
        transform.Rotate(transform.up, -_steer * data.SlipRatio(forwardSpeed));
    }

    public void SteerRight() {
        if (_steerFlag > 0) { _steer = 0; }
        _steerFlag = -1f;
    }

    public void Accelerate() {
        // No throttle while airborne or above the cap: speedMax, times turboBoost during turbo (70
        // × 1.1 = 77 with the defaults).
        if (isMidAir) { return; }
        if (speed > data.speedMax * (isTurbo ? data.turboBoost : 1)) { return; }
        _accelFlag = 1f;
    }
    
    public void Reverse() {
        if (isMidAir) { return; }
        // The rear speed cap applies only when the pod already moves backward.
        if (isReverse && speed > data.speedRearMax) { return; }
        _accelFlag = -0.6f;
    }

    public Quaternion meshViewOrientation {
        // Looks along the track forward tilted toward the smoothed normal by cameraAngle.
        get { return Quaternion.LookRotation(accelDirection + _meshLookNormal * data.cameraAngle, _meshLookNormal); }
    }

    protected virtual void FixedUpdate() {
        if (!isOverTrack) {
            _airTime += Time.fixedDeltaTime;
        } else {
            _airTime = 0;
        }

        // Sideways slip mapped to a bank angle: 1 m/s across the track at speedMax 70 gives 800 /
        // 70 ≈ 11.4 degrees, clamped to ±maxCameraTilt.
        float forwardSlipAngle = Vector3.Dot(slipVector, transform.right) / data.speedMax * 800;
        forwardSlipAngle = Mathf.Clamp(forwardSlipAngle, -data.maxCameraTilt, data.maxCameraTilt);

        Quaternion roll = Quaternion.AngleAxis(forwardSlipAngle, transform.forward);
        // Rolls the track normal about forward by that angle to bank the mesh.
        Vector3 trackTargetNormal = Matrix4x4.TRS(Vector3.zero, roll, Vector3.one).MultiplyPoint3x4(trackNormal);
        // Factor 5 × fixedDeltaTime moves 10% of the way per step at a 0.02 s step.
        _meshLookNormal = Vector3.Lerp(_meshLookNormal, trackTargetNormal, Time.fixedDeltaTime * 5.0f);
        _meshLookForward = Vector3.Lerp(_meshLookForward, accelDirection, Time.fixedDeltaTime * 5.0f);

        //Pan
        Quaternion pan = Quaternion.AngleAxis(-forwardSlipAngle * data.cameraPan, _meshLookNormal);
        // Yaws the mesh's view direction against the slip by cameraPan of the bank angle.
        Vector3 meshViewDirection = Matrix4x4.TRS(Vector3.zero, pan, Vector3.one).MultiplyPoint(accelDirection);

        mesh.rotation = Quaternion.Slerp(mesh.rotation, Quaternion.LookRotation(meshViewDirection, _meshLookNormal), 5.0f * Time.fixedDeltaTime);
        
        mesh.transform.localPosition = data.meshOffset;

        // Digital steering goes before thrust, so the force uses this step's heading.
        UpdateSteer();

        if (isTurbo) { _turboTime -= Time.fixedDeltaTime; }

        // Extra pull against the track normal only after the airborne delay, to bring the pod back
        // to the track.
        if (isMidAir) {
            _physic.AddForce(-trackNormal, ForceMode.VelocityChange);
        }
        // Thrust along accelDirection. With the default VelocityChange mode, mass is ignored:
        // torque 0.6 adds 0.6 m/s per step at full throttle without turbo. extraForce is added
        // even with no input.
        _physic.AddForce(accelDirection * data.torque * _accelFlag * extraSpeed * (isTurbo ? data.turboBoost : 1) + extraForce, data.forceType);
        // Clearing both flags makes each input call last one physics step.
        _accelFlag = 0;
        _steerFlag = 0;
    }
    
    protected void UpdateSteer() {
        // Analog mode steers in Steer instead.
        if (analogicSteer) { return; }
        if (Mathf.Abs(_steerFlag) <= float.Epsilon) { _steer = 0; }
        // Ramps by steerResponse per second: 15 × 0.02 = 0.3 per step, and the sign is flipped
        // while reversing.
        _steer += data.steerResponse * Time.fixedDeltaTime * _steerFlag * (isReverse ? -1f : 1f);
        _steer = Mathf.Clamp(_steer, -data.steerAngleMax * data.SlipRatio(forwardSpeed), data.steerAngleMax * data.SlipRatio(forwardSpeed));

        if (isSteering) {
            transform.Rotate(transform.up, -_steer * data.SlipRatio(forwardSpeed));
        }
    }

    protected virtual void Update() {
        // Mass and drag are copied from data every frame, which replaces the mass of 20 set in
        // Start.
        _physic.mass = data.mass;
        _physic.drag = data.airDrag;
        
        _hull.material.staticFriction = _hull.material.dynamicFriction = 0 ;

        // Removes a share of sideways slip per physics step, compounded over the frame's length;
        // grip plus extraGrip is clamped to 0..1, where 1 removes all slip.
        velocity -= slipVector * (1 - Mathf.Pow(1 - Mathf.Clamp(data.grip + extraGrip, 0, 1), Time.deltaTime / Time.fixedDeltaTime));

        // Renormalized because lerping between unit vectors shortens them.
        trackNormal = Vector3.Lerp(trackNormal, _currentTrackNormal, Time.deltaTime * 5).normalized;
        MeshRenderer meshRenderer = mesh.transform.GetComponentInChildren<MeshRenderer>();

        if (meshRenderer != null) {
            meshRenderer.material.color = data.meshTint;
        }
        
        Debug.DrawRay(transform.position, trackNormal * 1, Color.red);
        Debug.DrawRay(transform.position, accelDirection * 1, Color.blue);
        Debug.DrawRay(transform.position, Vector3.Project(velocity, transform.right), Color.yellow);
    }
    
    protected void OnTriggerEnter(Collider p_data) {
        if (p_data.gameObject.layer == TubeRaceApplication.TURBO_LAYER) {
            // A turbo pad gives one second, restarted on every entry.
            _turboTime = 1.0f;
            podSound.Boost();
            effects.TurboEffect();
        }
    }
    protected void OnTriggerExit(Collider p_data) {
        if (p_data.gameObject.layer == TubeRaceApplication.TURBO_LAYER) {
        }
    }
    
    protected float extraSpeed;
    protected float extraGrip;
    protected Vector3 extraForce;

    protected void OnCollisionEnter(Collision p_data) {
        if (p_data.collider == _body) { return; }
        foreach (ContactPoint e in p_data.contacts) {
            // Handles only hull-against-wall contacts, once per contact point, so two contacts at
            // hullFriction 0.6 leave 0.36 of the velocity.
            if (e.thisCollider.gameObject.layer == TubeRaceApplication.HULL_LAYER && e.otherCollider.gameObject.layer == TubeRaceApplication.WALL_LAYER) {
                // A TUBE_JET with its special active is pushed along the horizontal part of the
                // contact normal, 20 times over. The push is kept in extraForce until
                // OnCollisionExit clears it. The cast relies on the pod being a TubeRacePod.
                if (model == TubeRacePodModel.TUBE_JET && (this as TubeRacePod).activeSpecial) {
                    Vector3 force = e.normal;
                    force.y = 0;
                    extraForce = force * 20;
                }
                
                Vector3 slipNormal = Vector3.Project(velocity, e.normal);
                _physic.velocity *= data.hullFriction;
                // Relative impact speed picks the short, medium or long hit sound.
                podSound.HitElectricWall(p_data.relativeVelocity.magnitude);
                effects.HitElectricWall(e.point);
            } else {
            
            }
        }
    }


    /// <summary>
    /// Any contact ending clears extraForce, so the wall push lasts only while touching. An ending
    /// collision carries no contact points, so leaving the ground is told by the other collider.
    /// </summary>
    protected void OnCollisionExit(Collision p_data) {
        extraForce = Vector3.zero;
        if (p_data.collider.gameObject.layer == TubeRaceApplication.GROUND_LAYER) {
            isOverTrack = false;
        }
    }

    protected void OnCollisionStay(Collision p_data) {
        // Raycasts from the pod centre against each body-ground contact normal, up to 100 units,
        // and averages the hit normals. Example: hits with normals (0,1,0) and (1,0,0) average to
        // (0.5,0.5,0), which normalizes to about (0.707,0.707,0).
        Vector3 normal = Vector3.zero;
        float normalCount = 0;
        foreach (ContactPoint e in p_data.contacts) {
            if (e.thisCollider.gameObject.layer == TubeRaceApplication.BODY_LAYER && e.otherCollider.gameObject.layer == TubeRaceApplication.GROUND_LAYER) {
                RaycastHit hit;
                if (Physics.Raycast(transform.position, -e.normal, out hit, 100, TubeRaceApplication.GROUND_LAYER_BIT)) {
                    normal += hit.normal;
                    normalCount++;
                }
            } else if (e.thisCollider.gameObject.layer == TubeRaceApplication.HULL_LAYER && e.otherCollider.gameObject.layer == TubeRaceApplication.WALL_LAYER) {
                // Scraping a wall removes all sideways slip so the pod slides along it.
                velocity -= slipVector;
            } else {
                // Called once per other contact, so it can fire several times for one collision.
                OnCarCollision(p_data);
            }
        }
        // Only a raycast hit marks the pod as over the track; leaving a ground collider clears it
        // in OnCollisionExit.
        if (normalCount > 0) {
            isOverTrack = true;
            _currentTrackNormal = normal / normalCount;
            _currentTrackNormal.Normalize();
        }

        // Fires whenever the pod is still flagged over the track, even if this collision gave no
        // ground hit.
        if (isOverTrack) {
            OnBodyCollision(p_data);
        }
    }

    /// <summary>
    /// Hooks for subclasses; they do nothing here.
    /// </summary>
    protected virtual void OnBodyCollision(Collision p_data) {
        
    }

    protected virtual void OnCarCollision(Collision p_data) {
    
    }
}
