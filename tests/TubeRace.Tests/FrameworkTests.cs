using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using com.branevia.net;
using com.branevia.system;
using com.branevia.ui.component;
using com.branevia.ui.core;
using Player;
using UnityEngine;
using Xunit;

namespace TubeRace.Tests
{
	/// <summary>The branevia calls as a caller uses them, through the engine stand-in.</summary>
	public class FrameworkTests
	{
		/// <summary>A loopback HTTP server answering each request with its method, path, query and body.</summary>
		static HttpListener Echo(out string url)
		{
			// The upper bound of Next is exclusive, so the port falls between 20000 and 39999.
			int port = new System.Random().Next(20000, 40000);
			url = "http://127.0.0.1:" + port + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext c;
					// GetContext throws once the using block in the test stops the listener, and
					// the catch then ends this background thread.
					try { c = listener.GetContext(); } catch { return; }
					string body = new System.IO.StreamReader(c.Request.InputStream).ReadToEnd();
					// The reply is the method, the path with its query and the body, joined by
					// single spaces, so an empty body leaves a trailing space, as in "GET /first
					// ".
					byte[] reply = Encoding.UTF8.GetBytes(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " " + body);
					c.Response.OutputStream.Write(reply, 0, reply.Length);
					c.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		[Fact]
		public void NetSendGetAndPostHearCompleteAndARefusedConnectionHearsError()
		{
			Game.Start();
			string url;
			using (HttpListener server = Echo(out url))
			{
				var heard = new List<string>();
				// PROGRESS events are dropped, so each request adds only its final COMPLETE or
				// ERROR line.
				NetSendListener listener = e => { if (e.type != NetSendEventType.PROGRESS) heard.Add(e.type + " " + e.text); };
				WWWFormContainer query = new WWWFormContainer();
				query.AddField("a", 1);
				query.AddField("c", "Rio & São Paulo");
				CultureInfo culture = CultureInfo.CurrentCulture;
				// The float is added under pt-BR, whose decimal separator is a comma; the expected
				// f=1.5 in the query shows that the container writes it with a dot whatever the
				// culture.
				CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
				query.AddField("f", 1.5f);
				CultureInfo.CurrentCulture = culture;
				NetSend.GET(url + "get", query, listener);
				Host.Wait();
				WWWFormContainer form = new WWWFormContainer();
				form.AddField("b", "dois");
				// With ConnectionDefault set, the POST overloads can take a path relative to it,
				// or no path at all.
				NetSend.ConnectionDefault = url;
				NetSend.POST(listener, form, "post");
				Host.Wait();
				NetSend.POST(listener);
				Host.Wait();
				NetSend.GET("http://127.0.0.1:1/", listener);
				Host.Wait();
				// The query is percent-encoded as UTF-8, so & becomes %26, a space %20 and ã
				// %C3%A3; the POST with no form still sends a body, which the echo reads back as
				// one NUL character.
				Assert.Equal(new[] { "COMPLETE GET /get?a=1&c=Rio%20%26%20S%C3%A3o%20Paulo&f=1.5 ", "COMPLETE POST /post b=dois", "COMPLETE POST / \0" }, heard.Take(3));
				// Nothing listens on port 1 of the loopback address, so the connection is refused
				// and the fourth event is an ERROR.
				Assert.StartsWith("ERROR", heard[3]);
			}
		}

		[Fact]
		public void QueueLoaderRunsItsNodesInOrderThenCompletes()
		{
			Game.Start();
			string url;
			using (HttpListener server = Echo(out url))
			{
				var heard = new List<string>();
				NetSendListener complete = e => { if (e.type == NetSendEventType.COMPLETE) heard.Add(e.text); };
				QueueLoader queue = new QueueLoader();
				queue.Add(new ConnectionNode(url + "first", complete, NetSendRequestType.GET));
				queue.Add(new ConnectionNode(url + "second", complete, NetSendRequestType.GET));
				// The first completion reuses the loader for one more node.
				queue.OnComplete = () =>
				{
					heard.Add("done");
					// On the first call heard holds three entries, the two replies and this done,
					// so a third node is added and the loader restarts; on the second call it
					// holds five and nothing more is run.
					if (heard.Count > 3) return;
					queue.Add(new ConnectionNode(url + "third", complete, NetSendRequestType.GET));
					queue.Start();
				};
				queue.Start();
				for (int i = 0; i < 4; i++) Host.Wait();
				Assert.Equal(new[] { "GET /first ", "GET /second ", "done", "GET /third ", "done" }, heard);
			}
		}

		/// <summary>
		/// Counts how many times Core calls Update on it.
		/// </summary>
		class Counter : IUpdateable
		{
			public int count;
			public void Update() { count++; }
		}

		static IEnumerator Wait(List<float> marks)
		{
			marks.Add(Time.time);
			yield return new WaitForSeconds(0.5f);
			marks.Add(Time.time);
		}

		[Fact]
		public void CoreUpdatesItsUpdateablesEachFrameAndRunsCoroutines()
		{
			Game.Start();
			Counter counter = new Counter();
			Core.Add<IUpdateable>(counter);
			// The second Add of the same object still gives one update per frame, as the count of
			// 3 after 3 frames shows.
			Core.Add<IUpdateable>(counter);
			Assert.True(Core.Contains<IUpdateable>(counter));
			Host.Frames(3);
			Assert.Equal(3, counter.count);
			Core.Remove<IUpdateable>(counter);
			// After Remove, a further frame leaves the count at 3.
			Host.Frames(1);
			Assert.Equal(3, counter.count);

			var marks = new List<float>();
			Core.RunCoroutine(Wait(marks));
			Host.Frames(40);
			Assert.Equal(2, marks.Count);
			// The gap is at least the 0.5 s wait and, because the coroutine is only resumed on a
			// frame, at most two frame steps longer.
			Assert.InRange(marks[1] - marks[0], 0.5f, 0.5f + 2 * Engine.step);
		}

		/// <summary>
		/// Private members, reachable only through the Reflection helpers.
		/// </summary>
		class Secret
		{
			private int _hidden = 4;
			private int Twice(int p) { return p * 2; }
		}

		[Fact]
		public void ReflectionReadsWritesAndInvokesPrivateMembers()
		{
			Secret secret = new Secret();
			Assert.Equal(4, Reflection.GetValue<int>(secret, "_hidden"));
			Assert.True(Reflection.SetValue(secret, "_hidden", 9));
			Assert.Equal(9, Reflection.GetValue(secret, "_hidden"));
			Assert.Equal(18, Reflection.Invoke(secret, "Twice", 9));
			Assert.False(Reflection.Contains(secret, "missing"));
		}

		[Fact]
		public void XQueueKeepsOrderAndXMathMeasuresDistances()
		{
			XQueue<int> queue = new XQueue<int>();
			queue.Enqueue(1); queue.Enqueue(2); queue.Enqueue(3);
			Assert.Equal(1, queue.Dequeue());
			Assert.Equal("[2,3]", queue.ToString());

			// XZDistance ignores y: the points differ by 9 in y, but 3 in x and 4 in z give 5.
			Assert.Equal(5, XMath.XZDistance(new Vector3(0, 7, 0), new Vector3(3, -2, 4)), 4);
			// The line runs along the x axis through the origin, so the point (5,2,0) lies at its
			// y of 2.
			Assert.Equal(2, XMath.PointLineDistance(new Vector3(5, 2, 0), Vector3.zero, Vector3.right), 4);
			// (26,39,0) is 13 times (2,3,0), so it lies on the line and the distance is exactly 0.
			Assert.Equal(0, XMath.PointLineDistance(new Vector3(26, 39, 0), Vector3.zero, new Vector3(2, 3, 0)));
			// The segment ends at (9,0,0) and the point lies past that end, so the distance is
			// measured to the end point: (4,0,3) gives 5, where the infinite line would give 3.
			Assert.Equal(5, XMath.PointSegmentDistance(new Vector3(13, 0, 3), Vector3.zero, new Vector3(9, 0, 0)), 4);
		}

		[Fact]
		public void ProjectileShotReachesItsTargetAndSideGravityBendsIt()
		{
			Engine.Reset();
			GameObject ball = new GameObject("ball");
			Projectile projectile = ball.AddComponent<Projectile>();
			Vector3 target = new Vector3(10, 0, 20);
			// With the last two arguments at zero, the position predicted 2 time units ahead, the
			// same 2 passed to Shoot, matches the target to three decimals.
			projectile.Shoot(target, 2, 0, 0);
			Vector3 predicted = projectile.PredictedPosition(2);
			Assert.Equal(0, (predicted - target).magnitude, 3);

			projectile.Shoot(target, 2, 3, 0);
			float vx = ball.GetComponent<Rigidbody>().velocity.x;
			Host.Frames(10);
			// Over 10 frames the x velocity grows by 3 per unit of time, so the third argument to
			// Shoot acts as a sideways acceleration along x.
			Assert.Equal(vx + 3 * 10 * Engine.step, ball.GetComponent<Rigidbody>().velocity.x, 3);
		}

		[Fact]
		public void AudioGeneratorPlaysTheClipsOfTheRaisedEventAndUVScrollerMovesTheOffset()
		{
			Engine.Reset();
			AudioGenerator generator = null;
			MeshRenderer quad = null;
			// The scene is built inside the level's action, so it exists only once LoadLevel(0)
			// runs it.
			Engine.RegisterLevel(0, () =>
			{
				GameObject o = new GameObject("audio");
				o.AddComponent<AudioProto>();
				generator = o.AddComponent<AudioGenerator>();
				generator.events = new List<AudioEvent> { new AudioEvent { eventName = "StartGame", actions = new List<AudioAction> {
					new AudioAction { action = AudioAction.Actions.PLAY_NEW_AUDIO, clip = new AudioClip { name = "start" } },
					new AudioAction { action = AudioAction.Actions.PLAY_NEW_AUDIO, clip = new AudioClip { name = "loop" }, loop = true } } } };
				GameObject water = new GameObject("water");
				quad = water.AddComponent<MeshRenderer>();
				water.AddComponent<UVScroller>().uv = new[] { new UVScrollerUVData { propertyName = "_MainTex", direction = new Vector2(0.5f, -1) } };
			});
			Engine.LoadLevel(0);
			Host.Frames(10);

			// Of the event's two clips, only the non-looping start clip appears in the played
			// list.
			Assert.Equal(new[] { "start" }, generator.GetComponent<AudioSource>().played);
			Vector2 offset = quad.material.GetTextureOffset("_MainTex");
			// The offset moves at the scroll direction times the elapsed time: 0.5 × 10 steps on x
			// and -1 × 10 steps on y.
			Assert.Equal(0.5f * 10 * Engine.step, offset.x, 4);
			Assert.Equal(-10 * Engine.step, offset.y, 4);
		}

		/// <summary>A library of component styles, made with the framework's own asset types.</summary>
		static void StyleLibrary()
		{
			// The name of the game object, test.ui, becomes the prefix of the style names that
			// components use, such as test.ui.button.
			UILibrary library = new GameObject("test.ui").AddComponent<UILibrary>();
			// Gives every state of a style a texture sized like the element and named style_state,
			// such as toggle_TOGGLE_OVER, the name that Game.Shows later looks for.
			Func<string, Vector2, UIStateComponentData, UIStateComponentData> states = (name, size, data) =>
			{
				foreach (UIStateData s in data.state) s.data.texture = new Texture2D((int)size.x, (int)size.y) { name = name + "_" + (InputState)s.stateId };
				return data;
			};
			ButtonFile button = ScriptableObject.CreateInstance<ButtonFile>();
			button.alias = "button"; button.transform.size = new Vector2(100, 40); button.transform.position = new Vector2(100, 100);
			states("button", button.transform.size, button.data);
			ToggleFile toggle = ScriptableObject.CreateInstance<ToggleFile>();
			toggle.alias = "toggle"; toggle.transform.size = new Vector2(30, 30); toggle.transform.position = new Vector2(300, 100);
			states("toggle", toggle.transform.size, toggle.data);
			SliderFile slider = ScriptableObject.CreateInstance<SliderFile>();
			slider.alias = "slider"; slider.transform.size = new Vector2(20, 200);
			states("track", slider.transform.size, slider.track);
			states("drag", slider.transform.size, slider.drag);
			InteractiveFile arrow = ScriptableObject.CreateInstance<InteractiveFile>();
			arrow.alias = "arrow"; arrow.transform.size = new Vector2(20, 25);
			states("arrow", arrow.transform.size, arrow.data);
			library.asset.AddRange(new UIFile[] { button, toggle, slider, arrow });
			library.Build();
		}

		[Fact]
		public void ButtonLabelToggleSliderAndScrollWorkThroughTheStage()
		{
			TubeRaceInterface gui = Game.Start();
			StyleLibrary();
			CButton button = new CButton { style = "test.ui.button", label = "Jogar" };
			CToggle toggle = new CToggle { style = "test.ui.toggle" };
			CScroll scroll = new CScroll { x = 600, y = 100, width = 20, height = 250, step = 10 };
			scroll.slider.style = "test.ui.slider";
			scroll.up.style = scroll.down.style = "test.ui.arrow";
			var clicks = new List<string>();
			foreach (InteractiveObject o in new InteractiveObject[] { button, toggle })
			{
				o.AddListener(InterfaceEventType.MOUSE_CLICK, e => clicks.Add(((InterfaceEvent)e).target.name));
				gui.AddChild(o);
			}
			gui.AddChild(scroll);
			// The toggle flips itself on each click, so the single click below leaves it on.
			toggle.AddListener(InterfaceEventType.MOUSE_CLICK, e => toggle.toggle = !toggle.toggle);
			Host.Frames(2);

			Assert.True(Game.Shows("Jogar"));
			// The clicks fall inside the button's box from 100,100 to 200,140 and the toggle's box
			// from 300,100 to 330,130, the positions and sizes given in the style library.
			Host.Click(150, 120);
			Host.Click(315, 115);
			Assert.Equal(2, clicks.Count);
			Assert.True(toggle.toggle);
			Host.Move(315, 115);
			Assert.True(Game.Shows("toggle_TOGGLE_OVER"));

			var changes = new List<float>();
			scroll.slider.AddListener(InterfaceEventType.CHANGE, e => changes.Add(scroll.slider.offset));
			// One press here moves the slider offset by the scroll's step of 10, and the change of
			// offset raises CHANGE.
			Host.Click(610, 340);
			Host.Frames(60);
			Assert.Equal(10, scroll.slider.offset, 1);
			Assert.NotEmpty(changes);

			// A drag of 100 pixels down the track must leave the ratio at 0.4 or more.
			Host.Drag(610, 145, 610, 245);
			Host.Frames(60);
			Assert.InRange(scroll.slider.ratio, 0.4f, 1);

			// A press on the lowest part of the track, below the drag's travel, eases the drag to the bottom, where it rests.
			Host.Click(610, 322);
			Host.Frames(120);
			// After 120 frames the drag should be at rest, so five more frames must raise no
			// CHANGE.
			changes.Clear();
			Host.Frames(5);
			Assert.Empty(changes);
			Assert.Equal(1, scroll.slider.ratio, 3);

			// A tab index outlives a frame in which its element is hidden.
			button.tabIndex = 2;
			button.visible = false;
			Host.Frames(1);
			button.visible = true;
			Host.Frames(1);
			Assert.Equal(2, button.tabIndex);
		}

		enum Icon { First, Second }

		[Fact]
		public void IconShowsTheChildOfItsIdAgain()
		{
			CIcon icon = new CIcon();
			ContainerObject first = new ContainerObject(), second = new ContainerObject();
			icon.AddChild(first);
			icon.AddChild(second);
			// Switching away and back must show the first child again and hide the second.
			icon.id = Icon.First;
			icon.id = Icon.Second;
			icon.id = Icon.First;
			Assert.True(first.visible);
			Assert.False(second.visible);
		}

		[Fact]
		public void WindowContainerFocusesTheOpenedWindowAndReturnsOnClose()
		{
			TubeRaceInterface gui = Game.Start();
			WindowContainer windows = new WindowContainer();
			CWindow first = new CWindow { name = "first" }, second = new CWindow { name = "second", destroyOnClose = true };
			windows.AddWindow(first);
			windows.AddWindow(second);
			gui.AddChild(windows);

			windows.CallWindow("first");
			Assert.Same(first, windows.current);
			windows.CallWindow(second);
			Assert.Same(second, windows.current);
			Assert.Equal(1, windows.GetChildIndex(second));

			windows.CloseWindow(second);
			// HideComplete is invoked directly to finish the close without running frames; because
			// second has destroyOnClose, it is then removed, leaving one window with first current
			// again.
			Reflection.Invoke(second, "HideComplete");
			Assert.Equal(1, windows.windowCount);
			Assert.Same(first, windows.current);
		}

		[Fact]
		public void HashAndEncryptionRoundTrip()
		{
			// The expected value is the lower-case hex MD5 of abc.
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashTools.CalculateMD5Hash("abc"));
			// The text holds a non-ASCII character, so the round trip also checks that the text is
			// encoded and decoded the same way.
			string secret = Crypto.Encrypt("corrida de São Paulo");
			Assert.NotEqual("corrida de São Paulo", secret);
			Assert.Equal("corrida de São Paulo", Crypto.Decrypt(secret));
		}
	}
}
