// Stand-in for the engine player's part: level 0, the menu scene that the editor made, built from
// the project's real classes and the data in game/data (UI libraries, font packs, texts, terms).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using com.branevia.ui.core;
using UnityEngine;

namespace Player
{
	public static class Level0
	{
		public static string dataDir = Path.Combine(AppContext.BaseDirectory, "data");

		static readonly Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();

		public static void Register() { Engine.RegisterLevel(0, Build); }

		/// <summary>The scene's objects, as the engine creates them before it wakes them.</summary>
		public static void Build()
		{
			GameObject system = new GameObject("@System Controller");
			system.AddComponent<SystemController>();
			system.AddComponent<TimerBehaviour>();
			InterfaceBehaviour ui = system.AddComponent<InterfaceBehaviour>();
			system.AddComponent<CoreBehaviour>();
			system.AddComponent<CoroutineBehavior>();
			ui.applicationClass = "TubeRaceInterface";
			ui.clearOnLoad = false;

			ui.container = Child(system, "@Interface");
			FontLibrary fonts = ui.container.AddComponent<FontLibrary>();
			fonts.embed = LoadFonts();
			foreach (JsonProperty library in Json("ui.json").EnumerateObject())
			{
				UILibrary lib = Child(ui.container, library.Name).AddComponent<UILibrary>();
				foreach (JsonElement asset in library.Value.EnumerateArray()) lib.asset.Add(LoadAsset(asset));
			}

			foreach (string sfx in new[] { "music", "over", "click" })
			{
				GameObject o = new GameObject("ui.sfx." + sfx);
				AudioSource source = o.AddComponent<AudioSource>();
				source.clip = new AudioClip { name = sfx };
				source.loop = sfx == "music";
				if (source.loop) source.Play();
				UnityEngine.Object.DontDestroyOnLoad(o);
			}

			GameObject app = new GameObject("TubeRaceApplication");
			TubeRaceApplication tra = app.AddComponent<TubeRaceApplication>();
			tra.podModel = TubeRacePodModel.TUBE_JET;
			tra.carSelect = new GameObject("car.select");
			GameObject center = Child(tra.carSelect, "car.center");
			Child(center, "car.platform");
			tra.cameraContainer = Child(center, "camera.container");
			tra.tubejet = Pod(center, "tubejet", "tubejet_col");
			tra.tubeoss = Pod(center, "tubeoss", "tubeoss_col");
			tra.zomax = Pod(center, "zomax", "zomax_body", "zomax_col");
			tra.animation_camera = new GameObject("animation.camera", typeof(Camera));
			tra.animation_stage = new GameObject("animation.stage");

			GameObject track = new GameObject("track.select");
			tra.trackSelect = track.AddComponent<TrackSelectBehaviour>();
			tra.trackSelect.plane = new List<Transform>();
			GameObject planes = Child(track, "plane.container");
			foreach (string plane in new[] { "rio", "saopaulo", "undef" }) Child(planes, plane);
			track.SetActive(false);

			new GameObject("TermBehaviour").AddComponent<TermBehaviour>().regulamento = File.ReadAllText(Path.Combine(dataDir, "terms.txt"));
			new GameObject("TextHelper").AddComponent<TextHelper>().entries =
				Json("texts.json").EnumerateObject().Select(e => new TextEntry { key = e.Name, text = e.Value.GetString() }).ToArray();
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject o = new GameObject(name);
			o.transform.parent = parent.transform;
			return o;
		}

		/// <summary>A pod on the platform: one mesh per material.</summary>
		static GameObject Pod(GameObject parent, string name, params string[] materials)
		{
			GameObject pod = Child(parent, name);
			foreach (string material in materials)
				Child(pod, material + ".mesh").AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(material) };
			return pod;
		}

		static JsonElement Json(string file) { return JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, file))).RootElement; }

		static List<FontPack> LoadFonts()
		{
			var packs = new List<FontPack>();
			foreach (JsonProperty alias in Json("fonts.json").EnumerateObject())
			{
				FontPack pack = ScriptableObject.CreateInstance<FontPack>();
				pack.Build();
				pack.alias = alias.Name;
				foreach (JsonElement item in alias.Value.EnumerateArray())
				{
					int size = item[0].GetInt32();
					FontStyleType style = Enum.Parse<FontStyleType>(item[1].GetString());
					pack.Add(size, style, new Font { name = alias.Name + " " + size + " " + style, size = size });
				}
				packs.Add(pack);
			}
			return packs;
		}

		static UIFile LoadAsset(JsonElement a)
		{
			UIFile file = (UIFile)ScriptableObject.CreateInstance(typeof(UIFile).Assembly.GetType(a.GetProperty("type").GetString()));
			file.alias = file.name = a.GetProperty("alias").GetString();
			DisplayObjectFile display = (DisplayObjectFile)file;
			UITransformData t = display.transform;
			t.position = Vec(a, "position", Vector2.zero);
			t.size = Vec(a, "size", Vector2.zero);
			t.pivot = Vec(a, "pivot", Vector2.zero);
			t.scale = Vec(a, "scale", Vector2.one);
			JsonElement v;
			if (a.TryGetProperty("rotation", out v)) t.rotation = v.GetSingle();
			if (a.TryGetProperty("pivotFlag", out v)) t.pivotFlag = Enum.Parse<ReferenceFlag>(v.GetString());
			if (a.TryGetProperty("positionFlag", out v)) t.positionFlag = Enum.Parse<ReferenceFlag>(v.GetString());
			if (a.TryGetProperty("sizeFlag", out v)) t.sizeFlag = Enum.Parse<ReferenceFlag>(v.GetString());

			if (file is ShapeFile) ((ShapeFile)file).data.texture = Texture(a.GetProperty("texture").GetString(), t.size);
			if (file is InteractiveFile) States(((InteractiveFile)file).data, a.GetProperty("states"), t.size);
			if (file is ToggleFile) States(((ToggleFile)file).data, a.GetProperty("states"), t.size);
			if (file is SliderFile)
			{
				States(((SliderFile)file).track, a.GetProperty("track"), t.size);
				States(((SliderFile)file).drag, a.GetProperty("drag"), t.size);
			}
			if (file is TextFieldFile)
			{
				UILabelData label = ((TextFieldFile)file).label;
				JsonElement l = a.GetProperty("label");
				label.font = l.GetProperty("font").GetString();
				label.size = l.GetProperty("size").GetInt32();
				label.style = Enum.Parse<FontStyleType>(l.GetProperty("style").GetString());
				label.autosize = Enum.Parse<TextFieldAutoSize>(l.GetProperty("autosize").GetString());
				label.aligment = Enum.Parse<TextFieldAligment>(l.GetProperty("aligment").GetString());
				float[] c = l.GetProperty("color").EnumerateArray().Select(x => x.GetSingle()).ToArray();
				label.color = new Color(c[0], c[1], c[2], c[3]);
			}
			return file;
		}

		/// <summary>Each state of the component (NONE, OVER, DOWN, TOGGLE…) gets its texture.</summary>
		static void States(UIStateComponentData data, JsonElement states, Vector2 size)
		{
			foreach (UIStateData state in data.state)
				state.data.texture = Texture(states.GetProperty(((InputState)state.stateId).ToString()).GetString(), size);
		}

		static Vector2 Vec(JsonElement a, string key, Vector2 fallback)
		{
			JsonElement v;
			return a.TryGetProperty(key, out v) ? new Vector2(v[0].GetSingle(), v[1].GetSingle()) : fallback;
		}

		/// <summary>Art is a blank placeholder: a named, opaque white texture of the asset's size.</summary>
		static Texture2D Texture(string name, Vector2 size)
		{
			Texture2D texture;
			if (!_textures.TryGetValue(name, out texture))
				_textures[name] = texture = new Texture2D(Math.Max(1, (int)size.x), Math.Max(1, (int)size.y)) { name = name };
			return texture;
		}
	}
}
