// Stand-in for the game engine (not the engine itself): the frame, coroutines, delayed destroys, time,
// input, screen, cursor, saved settings and the log. The host plays frames and sets what a player gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
		static readonly List<Routine> routines = new List<Routine>();
		static int frameCount;

		sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public bool realtime;
			public float until;
		}

		/// <summary>
		/// A prefab: an object that is not in the scene, for Instantiate to clone.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.asset = true;
			return go;
		}

		/// <summary>
		/// Plays one frame: pending Start, FixedUpdate, the physics step, Update, coroutines and the
		/// destroys that are due.
		/// </summary>
		public static void PlayFrame(float deltaTime = 1f / 60f)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			foreach (var b in Behaviours())
			{
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					if (b.Send("Start") is IEnumerator routine)
					{
						b.StartCoroutine(routine);
					}
				}
			}
			Send("FixedUpdate");
			Physics.Step(deltaTime);
			Send("Update");
			foreach (var r in routines.ToArray())
			{
				if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
				{
					routines.Remove(r);
				}
				else if (r.frame < frameCount && (r.realtime ? Time.realtimeSinceStartup : Time.time) >= r.until)
				{
					Resume(r);
				}
			}
			foreach (var d in destroys.ToArray())
			{
				if (Time.time >= d.time)
				{
					destroys.Remove(d);
					Object.DestroyImmediate(d.obj);
				}
			}
		}

		/// <summary>
		/// Destroys every object and forgets input, for a new scene.
		/// </summary>
		public static void NewScene()
		{
			foreach (var go in objects.ToArray())
			{
				Object.DestroyImmediate(go);
			}
			destroys.Clear();
			routines.Clear();
			Input.Clear();
		}

		internal static IEnumerable<GameObject> scene => objects.ToArray().Where(go => go.activeInHierarchy);

		static MonoBehaviour[] Behaviours() => scene.SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();

		static void Send(string message)
		{
			foreach (var b in Behaviours())
			{
				if (b.started && b.isActiveAndEnabled)
				{
					b.Send(message);
				}
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Resume(r);
		}

		static void Resume(Routine r)
		{
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.frame = frameCount;
			r.realtime = r.body.Current is WaitForSecondsRealtime;
			r.until = r.body.Current switch
			{
				WaitForSeconds wait => Time.time + wait.seconds,
				WaitForSecondsRealtime wait => Time.realtimeSinceStartup + wait.seconds,
				_ => 0f
			};
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Application
	{
		public static bool isPlaying => true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<int> mouseButtons = new HashSet<int>();

		/// <summary>
		/// Set by the host, as the player moves the mouse.
		/// </summary>
		public static Vector3 mousePosition { get; set; }

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
		public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
		public static bool GetMouseButton(int button) => mouseButtons.Contains(button);

		/// <summary>
		/// Set by the host, as the player gives them; a button is an axis that is 1 while held.
		/// </summary>
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static void SetButton(string buttonName, bool held) => SetAxis(buttonName, held ? 1 : 0);

		public static void SetMouseButton(int button, bool held)
		{
			if (held)
			{
				mouseButtons.Add(button);
			}
			else
			{
				mouseButtons.Remove(button);
			}
		}

		internal static void Clear()
		{
			axes.Clear();
			mouseButtons.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum CursorLockMode
	{
		None,
		Locked
	}

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	/// <summary>
	/// The screen's size in pixels, set by the host.
	/// </summary>
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	/// <summary>
	/// Keeps its keys for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> keys = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) => keys.TryGetValue(key, out var value) ? (int)value : defaultValue;
		public static void SetInt(string key, int value) => keys[key] = value;
		public static string GetString(string key) => keys.TryGetValue(key, out var value) ? (string)value : "";
		public static void SetString(string key, string value) => keys[key] = value;

		public static void Save()
		{
		}
	}
}
