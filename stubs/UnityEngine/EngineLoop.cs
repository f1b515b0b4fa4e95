// Stand-in for the Unity engine's player loop: scenes, messages, invokes, coroutines, cloning and
// destruction. The player (player/) registers the scene builders and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static TextWriter Out = Console.Out;
		public static string DataFolder = "data";
		public static bool quitRequested;
		internal static bool building;
		internal static bool buildingAssets;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene;
		internal static AsyncOperation pendingAsync;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Builds objects in code as a scene file would: no messages until the build ends.</summary>
		public static void Build(Action build, bool assets = false)
		{
			bool wasBuilding = building;
			List<GameObject> known = objects.ToList();
			building = true;
			buildingAssets = assets;
			try
			{
				build();
			}
			finally
			{
				building = wasBuilding;
				buildingAssets = false;
			}
			if (!building)
			{
				foreach (GameObject g in objects.Except(known).ToList())
				{
					if (g.activeInHierarchy)
					{
						foreach (Component c in g.components.ToList())
						{
							Wake(c);
						}
					}
				}
			}
		}

		public static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			}
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
			{
				DestroyNow(g);
			}
			Build(scenes[name]);
		}

		public static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToList())
			{
				foreach (GameObject g in Subtree(child.gameObject))
				{
					yield return g;
				}
			}
		}

		internal static void Refresh(GameObject root, List<GameObject> before)
		{
			if (building)
			{
				return;
			}
			foreach (GameObject g in Subtree(root).ToList())
			{
				bool was = before.Contains(g);
				bool now = g.activeInHierarchy;
				if (was == now)
				{
					continue;
				}
				foreach (Component c in g.components.ToList())
				{
					if (now)
					{
						Wake(c);
					}
					else if (c is Behaviour b && b.enabled && b.awoken)
					{
						if (b is MonoBehaviour mb)
						{
							mb.coroutines.Clear();
						}
						Send(b, "OnDisable");
					}
				}
			}
		}

		internal static void Wake(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed || !c.gameObject.activeInHierarchy)
			{
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				Send(b, "OnEnable");
			}
		}

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				}
				methods[(type, name)] = m;
			}
			return m;
		}

		public static void Send(Component target, string message, params object[] args)
		{
			MethodInfo m = Method(target.GetType(), message);
			if (m == null)
			{
				return;
			}
			try
			{
				object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator routine && target is MonoBehaviour mb)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		public static void Report(Exception e)
		{
			string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
			Out.WriteLine("error: " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		internal static void Step(MonoBehaviour mb, Coroutine co)
		{
			try
			{
				while (co.stack.Count > 0)
				{
					IEnumerator top = co.stack.Peek();
					if (!top.MoveNext())
					{
						co.stack.Pop();
						continue;
					}
					object y = top.Current;
					co.resumeTime = 0;
					co.waitUntil = null;
					if (y is WaitForSeconds w)
					{
						co.resumeTime = Time.time + w.seconds;
					}
					else if (y is AsyncOperation op)
					{
						co.waitUntil = () => op.isDone;
					}
					else if (y is IEnumerator nested)
					{
						co.stack.Push(nested);
						continue;
					}
					// Any other yielded value, WaitForEndOfFrame and WaitForFixedUpdate included,
					// resumes at the next frame's coroutine pass; Unity resumes those two at the
					// end of the same frame and after the next FixedUpdate.
					return;
				}
			}
			catch (Exception e)
			{
				Report(e);
			}
			mb.coroutines.Remove(co);
		}

		static List<Behaviour> Live()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>()
				.Where(b => b.enabled && b.awoken && !b.destroyed).ToList();
		}

		/// <summary>One frame: Start, FixedUpdate, Update, invokes and coroutines, LateUpdate, then what
		/// the end of a frame does (destruction, scene loading).</summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (Behaviour b in Live().Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			// FixedUpdate runs exactly once per frame, just before Update; Unity runs it on its
			// own fixed timestep, zero or more times a frame.
			foreach (Behaviour b in Live())
			{
				if (b.enabled && b.gameObject.activeInHierarchy)
				{
					Send(b, "FixedUpdate");
				}
			}
			foreach (Behaviour b in Live())
			{
				if (b.enabled && b.gameObject.activeInHierarchy && b.started)
				{
					Send(b, "Update");
				}
			}
			foreach (MonoBehaviour mb in objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => !m.destroyed).ToList())
			{
				foreach (var due in mb.invokes.Where(i => i.Value <= Time.time).ToList())
				{
					mb.invokes.Remove(due);
					if (!mb.destroyed)
					{
						Send(mb, due.Key);
					}
				}
				foreach (Coroutine co in mb.coroutines.ToList())
				{
					if (co.resumeTime <= Time.time && (co.waitUntil == null || co.waitUntil()) && mb.coroutines.Contains(co))
					{
						Step(mb, co);
					}
				}
			}
			foreach (Behaviour b in Live())
			{
				if (b.enabled && b.gameObject.activeInHierarchy && b.started)
				{
					Send(b, "LateUpdate");
				}
			}
			EndOfFrame();
			Input.EndFrame();
		}

		static void EndOfFrame()
		{
			foreach (Object o in destroyQueue.ToList())
			{
				DestroyNow(o);
			}
			destroyQueue.Clear();
			if (pendingAsync != null)
			{
				// Scenes are built in code, so a load is ready after one frame; a held one waits at 0.9.
				pendingAsync.progress = 0.9f;
			}
			if (pendingAsync != null && pendingAsync.allowSceneActivation)
			{
				pendingScene = pendingAsync.scene;
				pendingAsync.isDone = true;
				pendingAsync = null;
			}
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				try
				{
					LoadScene(scene);
				}
				catch (Exception e)
				{
					Report(e);
				}
			}
		}

		public static void SendAll(string message, params object[] args)
		{
			foreach (Behaviour b in Live())
			{
				Send(b, message, args);
			}
		}

		/// <summary>What quitting does: every object is destroyed, OnDestroy included.</summary>
		public static void Shutdown()
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList())
			{
				DestroyNow(g);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (GameObject g in Subtree(go).Reverse().ToList())
				{
					foreach (Component c in g.components.ToList())
					{
						DestroyComponent(c);
					}
					g.destroyed = true;
					objects.Remove(g);
				}
				go.transform.parentTransform?.children.Remove(go.transform);
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			if (c is Behaviour b && b.awoken)
			{
				if (b.enabled && b.gameObject.activeInHierarchy)
				{
					Send(b, "OnDisable");
				}
				Send(b, "OnDestroy");
			}
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				mb.invokes.Clear();
				mb.coroutines.Clear();
			}
		}

		public static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			foreach (GameObject g in objects.ToList())
			{
				if (!includeInactive && !g.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(g))
				{
					yield return g;
				}
				foreach (Component c in g.components.Where(type.IsInstanceOfType))
				{
					yield return c;
				}
			}
		}

		/// <summary>Instantiate: clones the whole hierarchy and points references inside it at the copies.</summary>
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			bool wasBuilding = building;
			building = true;
			GameObject copy = CloneTree(source, parent, map, made);
			building = wasBuilding;
			foreach (var pair in map)
			{
				if (pair.Key is Component from)
				{
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			if (!building && copy.activeInHierarchy)
			{
				foreach (GameObject g in made)
				{
					if (g.activeInHierarchy)
					{
						foreach (Component c in g.components.ToList())
						{
							Wake(c);
						}
					}
				}
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			bool wasAssets = buildingAssets;
			buildingAssets = false;
			GameObject copy = new GameObject(source.name);
			buildingAssets = wasAssets;
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.tag = source.tag;
			map[source] = copy;
			made.Add(copy);
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1))
			{
				map[c] = copy.AddComponentInternal(c.GetType());
			}
			if (parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, copy.transform, map, made);
			}
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour b)
			{
				((Behaviour)to).enabled = b.enabled;
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			// Any other value is copied as it is, so a field holding a class instance or a
			// dictionary ends up shared by original and clone; Unity deep-copies serializable
			// classes and gives fields it cannot serialize their initial values.
			return value;
		}
	}
}
