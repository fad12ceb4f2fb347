// Stand-in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour: components hosted in memory, lifecycle run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of every engine object.</summary>
	public class Object
	{
		internal bool mDestroyed;

		public string name { get; set; }

		public static void Destroy(Object obj)
		{
			EngineLoop.DestroyObject(obj);
		}

		public static void Destroy(Object obj, float delay)
		{
			EngineLoop.DestroyObject(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}

		/// <summary>Every live behaviour of type T.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var result = new List<T>();
			foreach (var b in EngineLoop.LiveBehaviours())
			{
				if (b is T t) result.Add(t);
			}
			return result.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var result = new List<Object>();
			foreach (var b in EngineLoop.LiveBehaviours())
			{
				if (type.IsInstanceOfType(b)) result.Add(b);
			}
			return result.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.mDestroyed;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}

	/// <summary>A named holder of components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			EngineLoop.Register(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return !mDestroyed; } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Creates the component, then runs Awake and OnEnable at once, as Unity does (during EngineLoop.LoadScene, once the scene is built).</summary>
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			c.name = name;
			mComponents.Add(c);
			if (c is Behaviour b)
			{
				EngineLoop.AddBehaviour(b);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in mComponents)
			{
				if (c is T t && !c.mDestroyed) return t;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in mComponents)
			{
				if (c is T t && !c.mDestroyed) list.Add(t);
			}
			return list.ToArray();
		}

		public void SetActive(bool value)
		{
		}
	}

	/// <summary>A part attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }

		public T GetComponent<T>()
		{
			return mGameObject == null ? default(T) : mGameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return mGameObject == null ? new T[0] : mGameObject.GetComponents<T>();
		}
	}

	/// <summary>A component that can be enabled.</summary>
	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	/// <summary>A scripted component; its lifecycle methods are found by name and run by EngineLoop.</summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.StartCoroutine(this, InvokeLater(methodName, time));
		}

		private IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			EngineLoop.Call(this, methodName);
		}
	}

	/// <summary>Base of the objects a coroutine can yield.</summary>
	public class YieldInstruction
	{
		internal virtual bool KeepWaiting { get { return false; } }
	}

	/// <summary>A running coroutine.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWaitingOn;
		internal bool mDone;

		internal override bool KeepWaiting { get { return !mDone; } }
	}

	/// <summary>Suspends a coroutine for the given scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		private readonly float mSeconds;
		private float mEnd = -1f;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}

		internal override bool KeepWaiting
		{
			get
			{
				if (mEnd < 0f) mEnd = Time.time + mSeconds;
				return Time.time < mEnd;
			}
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Stand-in only (not a Unity API): drives the frames. RunFrame advances Time, runs pending Start,
	/// then Update and LateUpdate on every live behaviour, and clears one-frame input.
	/// </summary>
	public static class EngineLoop
	{
		private static readonly List<GameObject> sObjects = new List<GameObject>();
		private static readonly List<Behaviour> sBehaviours = new List<Behaviour>();
		private static readonly List<Behaviour> sPendingStart = new List<Behaviour>();
		private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		private static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Register(GameObject go)
		{
			sObjects.Add(go);
		}

		private static List<Behaviour> sSceneLoading;

		/// <summary>
		/// Builds a scene as Unity loads one: every object made by build exists before any Awake runs;
		/// then Awake and OnEnable run per behaviour in creation order.
		/// </summary>
		public static void LoadScene(Action build)
		{
			sSceneLoading = new List<Behaviour>();
			List<Behaviour> created;
			try
			{
				build();
			}
			finally
			{
				created = sSceneLoading;
				sSceneLoading = null;
			}
			foreach (var b in created)
			{
				if (!b.mDestroyed) AwakeAndEnable(b);
			}
		}

		internal static void AddBehaviour(Behaviour b)
		{
			sBehaviours.Add(b);
			if (sSceneLoading != null)
			{
				sSceneLoading.Add(b);
				return;
			}
			AwakeAndEnable(b);
		}

		private static void AwakeAndEnable(Behaviour b)
		{
			Call(b, "Awake");
			if (b.mDestroyed) return;
			Call(b, "OnEnable");
			sPendingStart.Add(b);
		}

		internal static IEnumerable<Behaviour> LiveBehaviours()
		{
			foreach (var b in sBehaviours.ToArray())
			{
				if (!b.mDestroyed) yield return b;
			}
		}

		/// <summary>Advances time by deltaTime and runs one frame.</summary>
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			// Start runs before the first Update, also for behaviours added by another Start.
			while (sPendingStart.Count > 0)
			{
				var pending = sPendingStart.ToArray();
				sPendingStart.Clear();
				foreach (var b in pending)
				{
					if (!b.mDestroyed) Call(b, "Start");
				}
			}
			foreach (var b in sBehaviours.ToArray())
			{
				if (!b.mDestroyed && b.enabled) Call(b, "Update");
			}
			RunCoroutines();
			foreach (var b in sBehaviours.ToArray())
			{
				if (!b.mDestroyed && b.enabled) Call(b, "LateUpdate");
			}
			Input.EndFrame();
		}

		/// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
		public static void Pause(bool paused)
		{
			foreach (var b in sBehaviours.ToArray())
			{
				if (!b.mDestroyed) Call(b, "OnApplicationPause", paused);
			}
		}

		/// <summary>Sends OnApplicationQuit, then OnDisable and OnDestroy, to every live behaviour.</summary>
		public static void Quit()
		{
			foreach (var b in sBehaviours.ToArray())
			{
				if (!b.mDestroyed) Call(b, "OnApplicationQuit");
			}
			foreach (var b in sBehaviours.ToArray())
			{
				if (!b.mDestroyed) Call(b, "OnDisable");
			}
			foreach (var b in sBehaviours.ToArray())
			{
				if (!b.mDestroyed)
				{
					Call(b, "OnDestroy");
					b.mDestroyed = true;
				}
			}
			PlayerPrefs.Save();
		}

		/// <summary>Drops every object and resets Time, Input and PlayerPrefs (for tests).</summary>
		public static void Reset()
		{
			foreach (var b in sBehaviours) b.mDestroyed = true;
			foreach (var go in sObjects) go.mDestroyed = true;
			sBehaviours.Clear();
			sObjects.Clear();
			sPendingStart.Clear();
			sCoroutines.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reload();
		}

		internal static void DestroyObject(Object obj)
		{
			if (obj == null || obj.mDestroyed) return;
			if (obj is GameObject go)
			{
				foreach (var c in go.mComponents.ToArray()) DestroyObject(c);
				go.mDestroyed = true;
				sObjects.Remove(go);
			}
			else if (obj is Behaviour b)
			{
				Call(b, "OnDisable");
				Call(b, "OnDestroy");
				b.mDestroyed = true;
				sBehaviours.Remove(b);
				sPendingStart.Remove(b);
				if (b is MonoBehaviour mb) StopCoroutines(mb);
			}
			else
			{
				obj.mDestroyed = true;
			}
		}

		/// <summary>Calls a parameterless or one-argument lifecycle method by name, any visibility, inherited too.</summary>
		internal static void Call(object target, string method, params object[] args)
		{
			var m = FindMethod(target.GetType(), method, args.Length);
			if (m == null) return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		private static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name + argCount);
			if (sMethods.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			sMethods[key] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { mOwner = owner };
			co.mStack.Push(routine);
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co == null) return;
			co.mDone = true;
			sCoroutines.Remove(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in sCoroutines.ToArray())
			{
				if (co.mOwner == owner) StopCoroutine(co);
			}
		}

		private static void RunCoroutines()
		{
			foreach (var co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				if (co.mOwner.mDestroyed)
				{
					StopCoroutine(co);
					continue;
				}
				Step(co);
			}
		}

		private static bool Waiting(object on)
		{
			if (on is YieldInstruction y) return y.KeepWaiting;
			if (on is WWW www) return !www.isDone;
			return false;
		}

		private static void Step(Coroutine co)
		{
			if (co.mWaitingOn != null)
			{
				if (Waiting(co.mWaitingOn)) return;
				co.mWaitingOn = null;
			}
			while (co.mStack.Count > 0)
			{
				var top = co.mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					StopCoroutine(co);
					return;
				}
				if (!more)
				{
					co.mStack.Pop();
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested)
				{
					co.mStack.Push(nested);
					continue;
				}
				if (current != null && Waiting(current))
				{
					co.mWaitingOn = current;
				}
				return;
			}
			StopCoroutine(co);
		}
	}
}
