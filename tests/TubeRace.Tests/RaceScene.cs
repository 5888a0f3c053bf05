/*
 * Builds the race scene in code when the engine loads level 1. It wires the game controller to its
 * sound, to a four-waypoint track and to a vehicle controller with two pods, and gives tests a
 * helper that drives a pod round the loop. Register must run before level 1 loads. The waypoints
 * field holds the last built loop, so tests can set a pod's current track point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TubeRace.Tests
{
	/// <summary>
	/// The objects that the race scene (level 1) holds, made in code: a square loop of waypoints with
	/// the lap line at the origin, the game controller, a vehicle controller with a player pod and a CPU pod.
	/// </summary>
	public static class RaceScene
	{
		public static TrackWayPoint[] waypoints;

		/// <summary>
		/// The lambda captures maxLaps, so the lap count is fixed at registration, not when the
		/// level loads.
		/// </summary>
		public static void Register(int maxLaps) { Engine.RegisterLevel(1, () => Build(maxLaps)); }

		static GameObject Child(GameObject parent, string name)
		{
			GameObject o = new GameObject(name);
			// Parenting through the transform puts every part under the race root, as a scene file
			// would.
			o.transform.parent = parent.transform;
			return o;
		}

		static void Build(int maxLaps)
		{
			GameObject root = new GameObject("race");
			root.AddComponent<AudioSource>();
			TubeRaceGameController game = root.AddComponent<TubeRaceGameController>();
			game.maxLaps = maxLaps;
			game.superlatives = Enumerable.Range(0, 7).Select(i => new Texture2D(1, 1) { name = "superlative" + i }).ToArray();
			game.beeps = Enumerable.Range(0, 5).Select(i => new AudioClip { name = "beep" + i }).ToArray();

			GameObject sound = Child(root, "sound");
			sound.AddComponent<AudioSource>();
			game.gameSound = sound.AddComponent<TubeGameSound>();
			game.gameSound.soundTrack = Child(sound, "soundtrack").AddComponent<AudioSource>();
			game.gameSound.endTrack = Child(sound, "endtrack").AddComponent<AudioSource>();
			game.gameSound.lap = new AudioClip { name = "lap" };

			GameObject path = Child(Child(root, "track"), "path");
			path.transform.parent.gameObject.AddComponent<TrackController>();
			path.AddComponent<TrackPathController>();
			// Each waypoint faces the way the pods arrive at it.
			var corners = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 100), new Vector3(100, 0, 100), new Vector3(100, 0, 0) };
			// Pods run from corner 0 to 1 to 2 to 3 and back. Waypoint 1 at (0,0,100) is reached
			// moving along +z and faces forward, and waypoint 0 is reached from (100,0,0) moving
			// along -x.
			var facing = new[] { -Vector3.right, Vector3.forward, Vector3.right, -Vector3.forward };
			waypoints = new TrackWayPoint[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject wp = Child(path, "waypoint" + i);
				wp.transform.position = corners[i];
				wp.transform.rotation = Quaternion.LookRotation(facing[i]);
				waypoints[i] = wp.AddComponent<TrackWayPoint>();
				// Only the origin corner counts laps.
				waypoints[i].type = i == 0 ? TrackWayPointType.LAP : TrackWayPointType.DEFAULT;
			}
			// Each waypoint targets the next; index 3 wraps to 0 through the modulo, which closes
			// the loop.
			for (int i = 0; i < 4; i++) waypoints[i].target = new List<GameObject> { waypoints[(i + 1) % 4].gameObject };

			GameObject vehicles = Child(root, "vehicles");
			VehicleController vehicle = vehicles.AddComponent<VehicleController>();
			vehicle.cars1 = Enumerable.Range(0, 3).Select(i => Child(vehicles, "cars1." + i)).ToArray();
			vehicle.cars2 = Enumerable.Range(0, 3).Select(i => Child(vehicles, "cars2." + i)).ToArray();
			vehicle.cars3 = Enumerable.Range(0, 3).Select(i => Child(vehicles, "cars3." + i)).ToArray();
			// Both pods start on the first leg, 10 units past the lap line and 5 apart.
			Pod(vehicles, PodControllerType.PLAYER, new Vector3(0, 0, 10));
			Pod(vehicles, PodControllerType.CPU, new Vector3(5, 0, 10));

			GameObject camera = new GameObject("camera", typeof(Camera), typeof(RadialBlur));
			camera.AddComponent<RaceCamera>();
		}

		static void Pod(GameObject parent, PodControllerType type, Vector3 position)
		{
			GameObject pod = Child(parent, "pod." + type);
			pod.transform.position = position;
			pod.AddComponent<AudioSource>();
			TubeRacePodTemplate template = pod.AddComponent<TubeRacePodTemplate>();
			template.data = ScriptableObject.CreateInstance<PodData>();
			template.model = TubeRacePodModel.TUBE_JET;
			template.type = type;
			PodSound sound = pod.AddComponent<PodSound>();
			sound.engine = Child(pod, "engine").AddComponent<AudioSource>();
			PodEffect effect = pod.AddComponent<PodEffect>();
			effect.turboEffect = new GameObject("turbo");
			effect.hitPaticles = new GameObject[0];
			// The effect component gets empty arrays here, not nulls.
			effect.jetExtraSpecial = new ParticleEmitter[0];
			effect.turboParticles = new ParticleEmitter[0];
			pod.AddComponent<PodAnimation>();
			Child(pod, "body").AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("tubejet_col") };
		}

		/// <summary>Moves a pod past each waypoint of one loop, a frame at each, as driving would.</summary>
		public static void Loop(TubeRacePod pod)
		{
			// Each point lies one unit past a waypoint in the direction of travel: past 1 along
			// +z, past 2 along +x, past 3 along -z, and past the lap waypoint along -x. A frame
			// runs after each move.
			foreach (Vector3 p in new[] { new Vector3(0, 0, 101), new Vector3(101, 0, 100), new Vector3(100, 0, -1), new Vector3(-1, 0, 0) })
			{
				pod.transform.position = p;
				Engine.Frame();
			}
			// Returns the pod to its start on the first leg, so every loop begins from the same
			// place.
			pod.transform.position = new Vector3(0, 0, 10);
		}
	}
}
