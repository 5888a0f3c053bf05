/*
 * Tuning asset read by BasePod and its subclasses for speed caps, steering, grip, camera feel,
 * thrust, hull damping, special duration and tint. SlipRatio turns forward speed into a steering
 * scale through a curve.
 */
using UnityEngine;

[System.Serializable]
public class PodData : ScriptableObject {
    

    public float speedMax = 70.0f;
    public float speedRearMax = 10.0f;
    public float steerAngleMax = 3.5f;
    public float steerResponse = 15f;
    public AnimationCurve slipTransfer;

    public float airDrag = 0.5f;
    public float grip = 0.1f;
    public float mass = 20;

    public float cameraHeight = 0.6f;
    public float cameraDistance = 26.0f;	
    public float cameraAngle = 0;

    public float cameraPan = 0.2f;

    public float maxCameraTilt = 30;
    
    public float minFOV = 90;
    public float maxFOV = 120;
    public float torque = 0.6f;
    public ForceMode forceType = ForceMode.VelocityChange;

    public float hullStrength = 1;
    public float hullFriction = 0.6f;
    public Vector3 meshOffset = new Vector3(0, -0.6f, 0);

    public float difficultBias = 1;

    public float specialDuration = 3;
    public float turboBoost = 1.1f;
    public Color meshTint = Color.white;
    public PodData() {
        
        // Starts as an empty curve; its keys have to come from the asset.
        slipTransfer = new AnimationCurve();
    }

    /// <summary>
    /// Evaluates the curve at forward speed over speedMax: 35 at speedMax 70 reads the curve at
    /// 0.5. BasePod scales both the steering clamp and the rotation by this value.
    /// </summary>
    public float SlipRatio(float p_forward_speed) {
        float ratio = p_forward_speed / speedMax;
        return slipTransfer.Evaluate(ratio);
    }
}
