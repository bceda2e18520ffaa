// Stand-in for the Unity engine (UnityEngine), which is not rebuilt: the calls that src/ and the start make, and a plain player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T FindObjectOfType<T>() where T : Object
		{
			return PlayerLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string _name)
		{
			name = _name;
			transform = AddComponent<Transform>();
			PlayerLoop.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string _name)
		{
			return PlayerLoop.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == _name);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type _type)
		{
			foreach (RequireComponent required in _type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(required.type.IsInstanceOfType))
				{
					AddComponent(required.type);
				}
			}
			var component = (Component)Activator.CreateInstance(_type);
			component.gameObject = this;
			components.Add(component);
			var behaviour = component as MonoBehaviour;
			if (behaviour != null && activeInHierarchy)
			{
				// Awake is never sent in this stub, unlike Unity, which calls Awake before
				// OnEnable when a component is added.
				behaviour.send("OnEnable");
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool _value)
		{
			if (activeSelf == _value)
			{
				return;
			}
			activeSelf = _value;
			foreach (var behaviour in components.OfType<MonoBehaviour>())
			{
				// Only this object's own behaviours are notified here; Unity also sends OnEnable
				// or OnDisable to the active children's behaviours.
				behaviour.send(_value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }
		public Vector3 localScale = Vector3.one;

		public void SetParent(Transform _parent)
		{
			if (parent != null)
			{
				parent.children.Remove(this);
			}
			parent = _parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator _routine)
		{
			PlayerLoop.step(_routine);
		}

		// Unity's messages are found by name, private ones included.
		internal object send(string _message)
		{
			var method = GetType().GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(this, null);
		}
	}

	// The player's frame loop, run by the host: a frame, quitting, and unloading the scene.
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static List<KeyValuePair<IEnumerator, float>> routines = new List<KeyValuePair<IEnumerator, float>>();
		private static List<Action> nextFrame = new List<Action>();

		public static void RunFrame()
		{
			var calls = nextFrame;
			nextFrame = new List<Action>();
			foreach (var behaviour in behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				var routine = behaviour.send("Start") as IEnumerator;
				if (routine != null)
				{
					step(routine);
				}
			}
			foreach (var behaviour in behaviours())
			{
				behaviour.send("Update");
			}
			var waiting = routines;
			routines = new List<KeyValuePair<IEnumerator, float>>();
			foreach (var routine in waiting)
			{
				if (routine.Value <= Time.time)
				{
					step(routine.Key);
				}
				else
				{
					routines.Add(routine);
				}
			}
			calls.ForEach(c => c());
		}

		public static void NextFrame(Action _call)
		{
			nextFrame.Add(_call);
		}

		public static void Quit()
		{
			foreach (var behaviour in behaviours())
			{
				behaviour.send("OnApplicationQuit");
			}
		}

		public static void Unload()
		{
			foreach (var behaviour in behaviours())
			{
				behaviour.send("OnDisable");
			}
			objects.Clear();
			routines.Clear();
			nextFrame.Clear();
		}

		// null waits a frame, WaitForSeconds waits on Time.time.
		internal static void step(IEnumerator _routine)
		{
			if (_routine.MoveNext())
			{
				var wait = _routine.Current as WaitForSeconds;
				// Any yielded value other than WaitForSeconds waits one frame, a nested
				// IEnumerator included, and a routine keeps running when its object is
				// deactivated; Unity runs nested routines and stops an object's coroutines when it
				// is deactivated.
				routines.Add(new KeyValuePair<IEnumerator, float>(_routine, Time.time + (wait == null ? 0 : wait.seconds)));
			}
		}

		private static List<MonoBehaviour> behaviours()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public static readonly Vector3 one = new Vector3 { x = 1, y = 1, z = 1 };
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float _seconds)
		{
			seconds = _seconds;
		}
	}

	public static class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		/// <summary>
		/// Wall-clock time that moves during a frame, whereas Unity's Time.time stays fixed for the
		/// whole of a frame.
		/// </summary>
		public static float time { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Mathf
	{
		public static int Clamp(int _value, int _min, int _max)
		{
			return _value < _min ? _min : _value > _max ? _max : _value;
		}
	}

	public static class Debug
	{
		public static void Log(object _message)
		{
			Console.Error.WriteLine(_message);
		}

		public static void LogWarning(object _message)
		{
			Console.Error.WriteLine("Warning: " + _message);
		}

		public static void LogError(object _message)
		{
			Console.Error.WriteLine("Error: " + _message);
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string _text)
		{
			text = _text;
		}

		public string text { get; private set; }
	}

	public static class Application
	{
		// Set by the host: where PlayerPrefs and the game's files are kept.
		public static string persistentDataPath;
	}

	// Kept in a file, as Unity keeps them, so that a restart gives nothing back.
	public static class PlayerPrefs
	{
		private static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		public static int GetInt(string _key, int _default)
		{
			string value;
			return read().TryGetValue(_key, out value) ? int.Parse(value) : _default;
		}

		public static void SetInt(string _key, int _value)
		{
			var prefs = read();
			prefs[_key] = _value.ToString();
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}

		private static Dictionary<string, string> read()
		{
			if (!File.Exists(file))
			{
				return new Dictionary<string, string>();
			}
			return File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type _type)
		{
			type = _type;
		}
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		private Action listeners;

		public void AddListener(Action _call)
		{
			listeners += _call;
		}

		// As Unity does, a listener's exception is logged and the player goes on.
		public void Invoke()
		{
			try
			{
				if (listeners != null)
				{
					listeners();
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}
}
