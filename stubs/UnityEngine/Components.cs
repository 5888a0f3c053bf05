// Stand-in for the Unity 4 engine (UnityEngine.dll): renderers, materials, physics components,
// cameras, audio, animation and particles. Nothing is rendered, heard or simulated: state is kept,
// and Rigidbody.AddForce changes the velocity by its ForceMode.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Material() { }
		public Material(string name) { this.name = name; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string property) { Color c; return _colors.TryGetValue(property, out c) ? c : Color.white; }
		public void SetColor(string property, Color c) { _colors[property] = c; }
		public Vector2 GetTextureOffset(string property) { Vector2 v; return _offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string property, Vector2 offset) { _offsets[property] = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = { new Material() };
		/// <summary>
		/// Unity copies the materials for this renderer when materials or material is read; here
		/// both give the shared array and its first entry, so edits reach every renderer sharing
		/// them.
		/// </summary>
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
		public Material material { get { return sharedMaterials[0]; } set { sharedMaterials[0] = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class PhysicMaterial : Object
	{
		public float bounciness, dynamicFriction, staticFriction;
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;
		public int direction = 1;
	}

	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }
	public enum CollisionDetectionMode { Discrete, Continuous }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>A body that keeps its velocity; forces change it by their mode.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;

		/// <summary>
		/// Velocity changes at once, unlike Unity, which applies added forces at the next physics
		/// step; drag and gravity are never applied here.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	/// <summary>There is no physics scene: rays hit nothing.</summary>
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { hit = new RaycastHit(); return false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
	}

	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>Keeps what plays: the clip, whether it plays, and the clips played.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>Every Play and PlayOneShot, by clip name, for the host to list.</summary>
		public readonly List<string> played = new List<string>();

		/// <summary>
		/// isPlaying stays true until Stop even for an unlooped clip, unlike Unity, where it turns
		/// false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; played.Add(clip != null ? clip.name : name); }
		public void PlayOneShot(AudioClip c) { played.Add(c != null ? c.name : name); }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationClip : Object { }

	public class Animation : Behaviour
	{
		string _playing;
		public void CrossFade(string name) { _playing = name; }
		public void CrossFade(string name, float fadeLength) { _playing = name; }
		public bool IsPlaying(string name) { return _playing == name; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class MovieTexture : Texture { }

	public class AssetBundle : Object { }
}
