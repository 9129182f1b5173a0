// Stand-in for Unity (the host engine, not rebuilt): the player's frame loop, time, screen and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// The host's side, shared by the start program and the tests: the live objects, one frame,
	/// frames in real time, the one-frame input, and a new world.
	/// </summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Coroutine> routines = new List<Coroutine>();
		private static readonly List<GameObject> doomed = new List<GameObject>();
		private static bool quitRequested;

		public static IEnumerable<GameObject> Objects => objects.ToArray();

		public static bool HasQuit { get; private set; }

		/// <summary>The components of the objects that are active in the hierarchy.</summary>
		internal static IEnumerable<Component> Live => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);

		public static void Reset()
		{
			foreach (var gameObject in objects.ToArray())
			{
				Forget(gameObject, false);
			}
			routines.Clear();
			doomed.Clear();
			HasQuit = quitRequested = false;
			Time.time = 0;
			Time.frameCount = 0;
			Application.targetFrameRate = -1;
			AudioListener.volume = 1;
			PlayerPrefs.values = null;
			Input.Clear();
		}

		/// <summary>Mouse down at a screen position for one frame, on a UI object or not.</summary>
		public static void Press(Vector3 position, GameObject uiObject = null)
		{
			Input.mousePosition = position;
			Input.mouseDown = true;
			Input.pressed = uiObject;
		}

		public static void Key(KeyCode key) => Input.key = key;

		public static void Run(float seconds)
		{
			var clock = Stopwatch.StartNew();
			for (var frames = 1; !HasQuit && clock.Elapsed.TotalSeconds < seconds; frames++)
			{
				Frame();
				var ahead = frames * Time.deltaTime - clock.Elapsed.TotalSeconds;
				if (ahead > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
			}
		}

		public static void Frame()
		{
			Time.frameCount++;
			// Time advances by a fixed deltaTime, 1/60 s unless targetFrameRate is set, unlike
			// Unity, which measures each frame's real length.
			Time.time += Time.deltaTime;
			var live = Live.ToArray();
			foreach (var component in live.Where(c => c.enabledNow && !c.started))
			{
				component.started = true;
				if (component.Send("Start") is IEnumerator routine)
				{
					StartRoutine(component, routine);
				}
			}
			foreach (var message in new[] { "FixedUpdate", "Update" })
			{
				// FixedUpdate is sent exactly once per frame before Update, unlike Unity, which
				// runs it zero or more times per fixed step.
				foreach (var component in live.Where(c => c.enabledNow))
				{
					component.Send(message);
				}
			}
			Resume(false);
			Resume(true);
			if (quitRequested && !HasQuit)
			{
				foreach (var component in Live.Where(c => c.enabledNow).ToArray())
				{
					component.Send("OnApplicationQuit");
				}
				HasQuit = true;
			}
			foreach (var gameObject in doomed.ToArray())
			{
				Kill(gameObject);
			}
			doomed.Clear();
			Input.Clear();
		}

		internal static void Quit() => quitRequested = true;

		internal static void Doom(GameObject gameObject) => doomed.Add(gameObject);

		private static void Kill(GameObject gameObject)
		{
			if (gameObject.destroyed) return;
			if (gameObject.activeInHierarchy)
			{
				gameObject.Propagate(false);
			}
			gameObject.transform.parent?.children.Remove(gameObject.transform);
			Forget(gameObject, true);
		}

		private static void Forget(GameObject gameObject, bool notify)
		{
			foreach (var child in gameObject.transform.children)
			{
				Forget(child.gameObject, notify);
			}
			foreach (var component in gameObject.components)
			{
				if (notify && component.awoken) component.Send("OnDestroy");
				component.destroyed = true;
			}
			gameObject.destroyed = true;
			objects.Remove(gameObject);
		}

		internal static Coroutine StartRoutine(Component owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = owner, routine = routine };
			if (Step(coroutine))
			{
				routines.Add(coroutine);
			}
			return coroutine;
		}

		internal static void StopRoutines(Component owner) => routines.RemoveAll(c => ReferenceEquals(c.owner, owner));

		private static bool Step(Coroutine coroutine)
		{
			try
			{
				if (!coroutine.routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
			coroutine.wait = coroutine.routine.Current;
			coroutine.frame = Time.frameCount;
			if (coroutine.wait is WaitForSeconds wait)
			{
				coroutine.until = Time.time + wait.seconds;
			}
			return true;
		}

		// A coroutine resumes in a later frame (null, WaitForSeconds, WaitUntil) or at the end of this one.
		private static void Resume(bool endOfFrame)
		{
			foreach (var coroutine in routines.ToArray())
			{
				if (!routines.Contains(coroutine) || coroutine.wait is WaitForEndOfFrame != endOfFrame) continue;
				if (!endOfFrame && (coroutine.frame == Time.frameCount
					|| coroutine.wait is WaitForSeconds && Time.time < coroutine.until
					|| coroutine.wait is WaitUntil until && !until.predicate())) continue;
				if (!Step(coroutine))
				{
					routines.Remove(coroutine);
				}
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
		public static float fixedDeltaTime => 0.02f;
		/// <summary>
		/// timeScale is fixed at 1 and cannot be set, unlike Unity.
		/// </summary>
		public static float timeScale => 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// Screen size is settable here; in Unity these properties are read-only.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began }

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
	}

	/// <summary>This host's mouse and keyboard; it has no touch screen.</summary>
	public static class Input
	{
		internal static bool mouseDown;
		internal static KeyCode key;
		internal static GameObject pressed;

		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount => 0;

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		/// <summary>
		/// True only in the press frame, unlike Unity, where it stays true while the button is
		/// held.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseDown;
		public static bool GetKeyDown(KeyCode key) => key == Input.key;
		public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

		internal static void Clear()
		{
			mouseDown = false;
			key = KeyCode.None;
			pressed = null;
		}
	}
}
