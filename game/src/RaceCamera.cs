/*
 * Chase camera for the player's pod. Start wraps the camera in a new container object. On the
 * first fixed step that container is attached to the player's pod. Each later step eases the
 * container toward the pod's view orientation, places the camera behind and above it, and widens
 * the field of view with speed.
 */
using UnityEngine;

public class RaceCamera : MonoBehaviour
{
	public int target;
	public TubeRaceGameController game;
	
	protected TubeRacePod _vehicle;
	protected GameObject _container;
	protected RadialBlur _blur;
	
	protected void Start()
	{
		target = 0;
		game = TubeRaceGameController.instance;
		_blur = GetComponent<RadialBlur>();
		
		_container = new GameObject("game.camera.container");
		_container.transform.parent = transform.parent;
		
		// The container carries the rotation, while the camera's local position is only its offset
		// from the container.
		transform.parent = _container.transform;
	}
	protected void OnGUI()
	{
	}
	protected void FixedUpdate()
	{
		// The player pod is looked up lazily here, on the first fixed step, not in Start.
		if(_vehicle == null)
		{
			_vehicle = game.vehicle.player;
			_container.transform.parent = _vehicle.transform;
			_container.transform.localPosition = Vector3.zero;
		}
		
		Transform mesh = _vehicle.mesh;
		if(mesh == null) return;
		
		float ratio = _vehicle.speedRatio;
		float z = 1.0f;
		
		// The blend factor is fixedDeltaTime*20, so a 0.02 s step closes 40% of the remaining
		// rotation per step. Quaternion.Lerp clamps the factor at 1 for steps of 0.05 s or longer.
		_container.transform.rotation = Quaternion.Lerp(_container.transform.rotation, _vehicle.meshViewOrientation, Time.fixedDeltaTime * 20.0f);
		
		Vector3 p = (-Vector3.forward * _vehicle.data.cameraDistance * z);
		p.y += _vehicle.data.cameraHeight;
		
		transform.localPosition = p;
		
		Camera c = GetComponent<Camera>();
		// The field of view follows the square of speedRatio, so a ratio of 0.5 lands a quarter of
		// the way from minFOV to maxFOV.
		c.fieldOfView = Mathf.Lerp(_vehicle.data.minFOV, _vehicle.data.maxFOV, ratio*ratio);
	}
}
