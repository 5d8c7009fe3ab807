// Stand-in for the Unity engine: the driver the start and the tests use (frames, scenes, prefabs, input)
// and the engine's inner work (life cycle by reflection, messages, Invoke, coroutines, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal sealed class PendingInvoke
		{
			public string MethodName;
			public float Due;
			public float Repeat;
		}

		sealed class PendingDestroy
		{
			public Object Target;
			public float Due;
		}

		sealed class PendingLoad
		{
			public string Scene;
			public AsyncOperation Operation;
		}

		/// <summary>Marks "no argument" for SendMessage/StartCoroutine(string).</summary>
		internal static readonly object NoArgument = new object();

		const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
		static readonly List<Behaviour> s_Deferred = new List<Behaviour>();
		static readonly HashSet<Behaviour> s_DeferredSet = new HashSet<Behaviour>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<string> s_SceneOrder = new List<string>();
		static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo[][]> s_MethodCache = new Dictionary<(Type, string), MethodInfo[][]>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_CallCache = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, PropertyInfo> s_IsDoneCache = new Dictionary<Type, PropertyInfo>();

		static int s_AssetDepth;
		static int s_DeferDepth;
		static bool s_NeedsCleanup;
		static float s_FixedAccumulator;

		internal static string s_LoadedLevelName = "";

		/// <summary>Set by Application.Quit and Engine.Quit; the start ends when it sees it.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Runs at the end of Reset, for stand-ins that keep static state of their own.</summary>
		internal static event Action ResetHooks;

		// =====================================================================================
		// Driver
		// =====================================================================================

		/// <summary>Destroys everything, resets Time and input, re-reads GAME_DATA_DIR; keeps registrations.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
				}
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Destroys.Clear();
			s_PendingLoads.Clear();
			s_Deferred.Clear();
			s_DeferredSet.Clear();
			s_Prefabs.Clear();
			s_AssetDepth = 0;
			s_DeferDepth = 0;
			s_NeedsCleanup = false;
			s_FixedAccumulator = 0f;
			s_LoadedLevelName = "";
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reload();
			Resources.Reset();
			Action hooks = ResetHooks;
			if (hooks != null)
			{
				hooks();
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			s_Scenes[name] = build;
			if (!s_SceneOrder.Contains(name))
			{
				s_SceneOrder.Add(name);
			}
		}

		/// <summary>A prefab built lazily as an asset on first use (Resources.Load, Engine.Prefab).</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			s_PrefabBuilders[path] = build;
			s_Prefabs.Remove(path);
		}

		public static GameObject Prefab(string path)
		{
			GameObject go;
			if (s_Prefabs.TryGetValue(path, out go) && !Object.IsNull(go))
			{
				return go;
			}
			Func<GameObject> build;
			if (!s_PrefabBuilders.TryGetValue(path, out build))
			{
				return null;
			}
			go = Asset(build);
			if (!ReferenceEquals(go, null))
			{
				go.name = go.name ?? path;
				s_Prefabs[path] = go;
			}
			return go;
		}

		/// <summary>Builds an asset: not in the scene, never gets life-cycle calls, survives loads.</summary>
		public static GameObject Asset(Func<GameObject> build)
		{
			GameObject go;
			s_AssetDepth++;
			try
			{
				go = build();
			}
			finally
			{
				s_AssetDepth--;
			}
			if (!ReferenceEquals(go, null))
			{
				MarkAsset(go);
			}
			return go;
		}

		/// <summary>Live scene objects (assets excluded).</summary>
		public static IEnumerable<GameObject> Objects
		{
			get
			{
				List<GameObject> list = new List<GameObject>(s_Objects.Count);
				foreach (GameObject go in s_Objects)
				{
					if (!go.m_Destroyed && !go.m_IsAsset)
					{
						list.Add(go);
					}
				}
				return list;
			}
		}

		public static void PressKey(KeyCode key)
		{
			Input.s_PendingKeys.Add(key);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.FrameSeconds);
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				Step();
			}
		}

		/// <summary>One frame of 1/30 s.</summary>
		public static void Step()
		{
			ProcessPendingLoads();
			Input.BeginFrame();

			float dt = Time.FrameSeconds;
			Time.s_FrameCount++;
			Time.s_RealTime += dt;
			Time.s_DeltaTime = dt * Time.timeScale;
			Time.s_Time += Time.s_DeltaTime;

			StartPass();

			s_FixedAccumulator += Time.s_DeltaTime;
			float fixedDt = Time.fixedDeltaTime;
			int fixedSteps = 0;
			// At most 10 fixed steps run per frame, and any time left over stays in the
			// accumulator for later frames; Unity instead bounds this catch-up with
			// Time.maximumDeltaTime.
			while (fixedDt > 0f && s_FixedAccumulator >= fixedDt - 1e-6f && fixedSteps < 10)
			{
				s_FixedAccumulator -= fixedDt;
				fixedSteps++;
				Time.s_InFixedStep = true;
				try
				{
					CallAll("FixedUpdate");
					try
					{
						Physics.Step(fixedDt);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				finally
				{
					Time.s_InFixedStep = false;
				}
			}
			if (s_FixedAccumulator < 0f)
			{
				s_FixedAccumulator = 0f;
			}

			StartPass();
			CallAll("Update");
			RunInvokes();
			RunCoroutines();
			CallAll("LateUpdate");
			ProcessDestroys();
			ProcessPendingLoads();
		}

		/// <summary>Sends OnApplicationPause: true as the app goes to the background, false as it comes back.</summary>
		public static void Pause(bool paused)
		{
			SendToScene("OnApplicationPause", 1, new object[] { paused });
		}

		/// <summary>Sends OnApplicationQuit and saves PlayerPrefs.</summary>
		public static void Quit()
		{
			SendToScene("OnApplicationQuit", 0, null);
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		static void SendToScene(string method, int paramCount, object[] args)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				if (IsLive(b) && b.m_AwakeCalled && b.m_GameObject.activeInHierarchy)
				{
					Call(b, method, paramCount, args);
				}
			}
		}

		// =====================================================================================
		// Objects and components
		// =====================================================================================

		internal static void RegisterGameObject(GameObject go)
		{
			if (s_AssetDepth > 0)
			{
				go.m_IsAsset = true;
			}
			s_Objects.Add(go);
		}

		internal static void MarkAsset(GameObject go)
		{
			foreach (GameObject g in Subtree(go))
			{
				g.m_IsAsset = true;
			}
		}

		static bool IsLive(Component c)
		{
			return !c.m_Destroyed && !c.m_GameObject.m_Destroyed && !c.m_GameObject.m_IsAsset;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (Object.IsNull(go) || type == null)
			{
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return go.m_Transform;
			}
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: " + type.Name + " is not a component that can be added");
				return null;
			}
			AddRequiredComponents(go, type);
			Component c = CreateComponent(go, type);
			Behaviour b = c as Behaviour;
			if (!ReferenceEquals(b, null))
			{
				Refresh(b);
			}
			return c;
		}

		static Component CreateComponent(GameObject go, Type type)
		{
			Component c;
			GameObject previous = Component.s_NextOwner;
			Component.s_NextOwner = go;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
			finally
			{
				Component.s_NextOwner = previous;
			}
			c.m_GameObject = go;
			go.m_Components.Add(c);
			Behaviour b = c as Behaviour;
			if (!ReferenceEquals(b, null))
			{
				s_Behaviours.Add(b);
			}
			return c;
		}

		/// <summary>[RequireComponent(typeof(X))] adds X first when it is missing.</summary>
		static void AddRequiredComponents(GameObject go, Type type)
		{
			foreach (RequireComponent attr in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { attr.m_Type0, attr.m_Type1 })
				{
					if (t != null && t != type && !t.IsAbstract && typeof(Component).IsAssignableFrom(t)
						&& ReferenceEquals(go.GetComponent(t), null))
					{
						AddComponent(go, t);
					}
				}
			}
		}

		internal static IEnumerable<Object> FindActive(Type type)
		{
			bool wantObject = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || go.m_IsAsset || !go.activeInHierarchy)
				{
					continue;
				}
				if (wantObject)
				{
					yield return go;
				}
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		internal static void CollectComponents(GameObject go, Type type, bool recursive, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
			if (recursive)
			{
				foreach (Transform child in go.m_Transform.m_Children)
				{
					CollectComponents(child.m_GameObject, type, true, includeInactive, list);
				}
			}
		}

		/// <summary>Depth first, self included, active objects only.</summary>
		internal static Component FindInChildren(GameObject go, Type type)
		{
			if (!go.activeInHierarchy)
			{
				return null;
			}
			Component c = go.GetComponent(type);
			if (!ReferenceEquals(c, null))
			{
				return c;
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				c = FindInChildren(child.m_GameObject, type);
				if (!ReferenceEquals(c, null))
				{
					return c;
				}
			}
			return null;
		}

		internal static T[] ToArray<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				result[i] = (T)(object)components[i];
			}
			return result;
		}

		static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root, list);
			return list;
		}

		static void AddSubtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				AddSubtree(child.m_GameObject, list);
			}
		}

		// =====================================================================================
		// Life cycle
		// =====================================================================================

		/// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.</summary>
		internal static void Refresh(Behaviour b)
		{
			if (b.m_Destroyed || ReferenceEquals(b.m_GameObject, null) || b.m_GameObject.m_IsAsset || b.m_GameObject.m_Destroyed)
			{
				return;
			}
			if (s_DeferDepth > 0)
			{
				if (s_DeferredSet.Add(b))
				{
					s_Deferred.Add(b);
				}
				return;
			}
			GameObject go = b.m_GameObject;
			if (!b.m_AwakeCalled && go.activeInHierarchy)
			{
				b.m_AwakeCalled = true;
				Call(b, "Awake", 0, null);
				if (b.m_Destroyed)
				{
					return;
				}
			}
			bool shouldBeEnabled = b.m_AwakeCalled && b.m_Enabled && go.activeInHierarchy && !go.m_Destroyed;
			if (shouldBeEnabled && !b.m_EnableCalled)
			{
				b.m_EnableCalled = true;
				Call(b, "OnEnable", 0, null);
			}
			else if (!shouldBeEnabled && b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				Call(b, "OnDisable", 0, null);
			}
		}

		/// <summary>After an active-state change: every behaviour below gets its calls; inactive ones lose their coroutines.</summary>
		internal static void RefreshHierarchy(GameObject root)
		{
			List<GameObject> tree = Subtree(root);
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (!ReferenceEquals(b, null))
					{
						Refresh(b);
					}
				}
			}
			if (s_DeferDepth > 0)
			{
				return;
			}
			foreach (GameObject go in tree)
			{
				if (!go.m_Destroyed && !go.activeInHierarchy)
				{
					foreach (Component c in go.m_Components)
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (!ReferenceEquals(mb, null))
						{
							StopCoroutines(mb);
						}
					}
				}
			}
		}

		static void FlushDeferred()
		{
			Behaviour[] list = s_Deferred.ToArray();
			s_Deferred.Clear();
			s_DeferredSet.Clear();
			foreach (Behaviour b in list)
			{
				Refresh(b);
			}
		}

		static void StartPass()
		{
			for (int round = 0; round < 10; round++)
			{
				bool any = false;
				foreach (Behaviour b in s_Behaviours.ToArray())
				{
					if (b.m_StartCalled || !b.m_EnableCalled || !IsLive(b))
					{
						continue;
					}
					b.m_StartCalled = true;
					any = true;
					object result = Call(b, "Start", 0, null);
					IEnumerator routine = result as IEnumerator;
					MonoBehaviour mb = b as MonoBehaviour;
					if (routine != null && !ReferenceEquals(mb, null))
					{
						StartCoroutine(mb, routine);
					}
				}
				if (!any)
				{
					break;
				}
			}
		}

		static void CallAll(string method)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				if (b.m_EnableCalled && b.m_StartCalled && IsLive(b))
				{
					Call(b, method, 0, null);
				}
			}
		}

		/// <summary>Calls the life-cycle method of that name and parameter count, if the behaviour declares one.</summary>
		static object Call(Component c, string name, int paramCount, object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, paramCount);
			return m == null ? null : Invoke(c, m, args);
		}

		/// <summary>The most-derived method of that name and parameter count, or null.</summary>
		static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			(Type, string, int) key = (type, name, paramCount);
			MethodInfo m;
			if (s_CallCache.TryGetValue(key, out m))
			{
				return m;
			}
			foreach (MethodInfo[] level in MessageLevels(type, name))
			{
				foreach (MethodInfo candidate in level)
				{
					if (candidate.GetParameters().Length == paramCount)
					{
						m = candidate;
						break;
					}
				}
				if (m != null)
				{
					break;
				}
			}
			s_CallCache[key] = m;
			return m;
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		/// <summary>Methods of that name, grouped by declaring type from the most derived up (private included).</summary>
		static MethodInfo[][] MessageLevels(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[][] levels;
			if (s_MethodCache.TryGetValue(key, out levels))
			{
				return levels;
			}
			List<MethodInfo[]> list = new List<MethodInfo[]>();
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				List<MethodInfo> found = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition)
					{
						found.Add(m);
					}
				}
				if (found.Count > 0)
				{
					list.Add(found.ToArray());
				}
			}
			levels = list.ToArray();
			s_MethodCache[key] = levels;
			return levels;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
				|| t == typeof(Object) || t == typeof(object);
		}

		// =====================================================================================
		// Messages
		// =====================================================================================

		/// <summary>Finds the receiver: a method taking the argument, else one taking nothing (argument dropped).</summary>
		static bool ResolveMessage(Type type, string name, object arg, out MethodInfo method, out object[] args)
		{
			bool hasArg = !ReferenceEquals(arg, NoArgument);
			foreach (MethodInfo[] level in MessageLevels(type, name))
			{
				MethodInfo none = null;
				MethodInfo exact = null;
				MethodInfo convertible = null;
				foreach (MethodInfo m in level)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
					{
						none = none ?? m;
					}
					else if (ps.Length == 1)
					{
						Type pt = ps[0].ParameterType;
						if (!hasArg)
						{
							convertible = convertible ?? m;
						}
						else if (arg == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(arg))
						{
							exact = exact ?? m;
						}
						else if (arg is IConvertible && (pt.IsPrimitive || pt.IsEnum || pt == typeof(string)))
						{
							convertible = convertible ?? m;
						}
					}
				}
				if (hasArg && exact != null)
				{
					method = exact;
					args = new object[] { arg };
					return true;
				}
				if (none != null)
				{
					method = none;
					args = null;
					return true;
				}
				if (convertible != null)
				{
					Type pt = convertible.GetParameters()[0].ParameterType;
					object value;
					if (!hasArg)
					{
						value = pt.IsValueType ? Activator.CreateInstance(pt) : null;
					}
					else
					{
						try
						{
							value = pt.IsEnum ? Enum.ToObject(pt, arg) : Convert.ChangeType(arg, pt);
						}
						catch (Exception)
						{
							continue;
						}
					}
					method = convertible;
					args = new object[] { value };
					return true;
				}
			}
			method = null;
			args = null;
			return false;
		}

		static bool Deliver(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed)
				{
					continue;
				}
				MethodInfo m;
				object[] args;
				if (!ResolveMessage(c.GetType(), name, arg, out m, out args))
				{
					continue;
				}
				received = true;
				object result = Invoke(c, m, args);
				IEnumerator routine = result as IEnumerator;
				MonoBehaviour mb = c as MonoBehaviour;
				if (routine != null && !ReferenceEquals(mb, null))
				{
					StartCoroutine(mb, routine);
				}
			}
			return received;
		}

		internal static void SendMessage(GameObject go, string name, object arg, SendMessageOptions options)
		{
			if (Object.IsNull(go))
			{
				return;
			}
			bool received = go.activeInHierarchy && Deliver(go, name, arg);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage: nothing on " + go.name + " receives " + name);
			}
		}

		internal static void BroadcastMessage(GameObject go, string name, object arg, SendMessageOptions options)
		{
			if (Object.IsNull(go))
			{
				return;
			}
			bool received = false;
			foreach (GameObject g in Subtree(go))
			{
				if (!g.m_Destroyed && g.activeInHierarchy && Deliver(g, name, arg))
				{
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage: nothing under " + go.name + " receives " + name);
			}
		}

		// =====================================================================================
		// Invoke
		// =====================================================================================

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			PendingInvoke p = new PendingInvoke();
			p.MethodName = name;
			p.Due = Time.time + Math.Max(0f, time);
			p.Repeat = repeat;
			mb.m_Invokes.Add(p);
		}

		static void RunInvokes()
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (ReferenceEquals(mb, null) || mb.m_Invokes.Count == 0 || !IsLive(mb))
				{
					continue;
				}
				foreach (PendingInvoke p in mb.m_Invokes.ToArray())
				{
					if (mb.m_Destroyed || !mb.m_Invokes.Contains(p) || p.Due > Time.time + 1e-5f)
					{
						continue;
					}
					if (p.Repeat < 0f)
					{
						mb.m_Invokes.Remove(p);
					}
					else
					{
						p.Due += Math.Max(p.Repeat, Time.FrameSeconds * 0.5f);
					}
					MethodInfo m = FindMethod(mb.GetType(), p.MethodName, 0);
					if (m == null)
					{
						Debug.LogError("Invoke: " + mb.GetType().Name + " has no method " + p.MethodName + " without parameters");
						continue;
					}
					Invoke(mb, m, null);
				}
			}
		}

		// =====================================================================================
		// Coroutines
		// =====================================================================================

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null || Object.IsNull(owner))
			{
				return null;
			}
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogWarning("StartCoroutine: " + owner.name + " is inactive, the coroutine does not start");
				return null;
			}
			Coroutine co = new Coroutine();
			co.Owner = owner;
			co.Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName)
		{
			MethodInfo m;
			object[] args;
			if (!ResolveMessage(owner.GetType(), methodName, NoArgument, out m, out args))
			{
				Debug.LogError("StartCoroutine: " + owner.GetType().Name + " has no method " + methodName);
				return null;
			}
			IEnumerator routine = Invoke(owner, m, args) as IEnumerator;
			return StartCoroutine(owner, routine);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (ReferenceEquals(co.Owner, owner) && !co.Finished)
				{
					co.Finished = true;
				}
			}
		}

		/// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested and is waited for.</summary>
		static void Advance(Coroutine co)
		{
			co.LastStepFrame = Time.frameCount;
			co.Waiting = null;
			while (!co.Finished)
			{
				if (co.Stack.Count == 0)
				{
					co.Finished = true;
					return;
				}
				IEnumerator top = co.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Finished = true;
					return;
				}
				if (co.Finished)
				{
					return;
				}
				if (!moved)
				{
					co.Stack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					co.Stack.Push(nested);
					continue;
				}
				co.Waiting = y;
				WaitForSeconds wait = y as WaitForSeconds;
				if (wait != null)
				{
					co.WaitUntil = Time.time + wait.Seconds;
				}
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object y = co.Waiting;
			if (y == null)
			{
				return true;
			}
			if (y is WaitForSeconds)
			{
				return Time.time >= co.WaitUntil - 1e-5f;
			}
			Coroutine other = y as Coroutine;
			if (other != null)
			{
				return other.Finished;
			}
			AsyncOperation op = y as AsyncOperation;
			if (op != null)
			{
				return op.isDone;
			}
			// Anything with an "isDone" property (WWW) is waited for until it is done.
			PropertyInfo isDone;
			Type t = y.GetType();
			if (!s_IsDoneCache.TryGetValue(t, out isDone))
			{
				isDone = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (isDone != null && isDone.PropertyType != typeof(bool))
				{
					isDone = null;
				}
				s_IsDoneCache[t] = isDone;
			}
			if (isDone != null)
			{
				try
				{
					return (bool)isDone.GetValue(y, null);
				}
				catch (Exception)
				{
					return true;
				}
			}
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.Finished)
				{
					continue;
				}
				if (Object.IsNull(co.Owner) || !co.Owner.m_GameObject.activeInHierarchy)
				{
					co.Finished = true;
					continue;
				}
				if (co.LastStepFrame != Time.frameCount && Ready(co))
				{
					Advance(co);
				}
			}
			s_Coroutines.RemoveAll(co => co.Finished);
		}

		// =====================================================================================
		// Destroy
		// =====================================================================================

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroy: the Transform of " + obj.name + " goes only with its object");
				return;
			}
			PendingDestroy p = new PendingDestroy();
			p.Target = obj;
			p.Due = Time.time + Math.Max(0f, delay);
			s_Destroys.Add(p);
		}

		static void ProcessDestroys()
		{
			for (int round = 0; round < 10; round++)
			{
				List<PendingDestroy> due = s_Destroys.FindAll(p => p.Due <= Time.time + 1e-5f);
				if (due.Count == 0)
				{
					break;
				}
				s_Destroys.RemoveAll(p => p.Due <= Time.time + 1e-5f);
				foreach (PendingDestroy p in due)
				{
					DestroyNow(p.Target);
				}
			}
			Cleanup();
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (!ReferenceEquals(go, null))
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if (!ReferenceEquals(c, null))
			{
				if (c is Transform)
				{
					Debug.LogError("Destroy: the Transform of " + c.name + " goes only with its object");
					return;
				}
				DestroyComponent(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = Subtree(root);
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (!ReferenceEquals(b, null) && b.m_EnableCalled && !b.m_Destroyed)
					{
						b.m_EnableCalled = false;
						Call(b, "OnDisable", 0, null);
					}
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (!ReferenceEquals(b, null) && b.m_AwakeCalled && !b.m_Destroyed && !go.m_IsAsset)
					{
						Call(b, "OnDestroy", 0, null);
					}
				}
			}
			Transform parent = root.m_Transform.m_Parent;
			if (!ReferenceEquals(parent, null))
			{
				parent.m_Children.Remove(root.m_Transform);
			}
			foreach (GameObject go in tree)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null))
					{
						mb.m_Invokes.Clear();
					}
				}
			}
			s_NeedsCleanup = true;
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (!ReferenceEquals(b, null))
			{
				if (b.m_EnableCalled)
				{
					b.m_EnableCalled = false;
					Call(b, "OnDisable", 0, null);
				}
				if (b.m_AwakeCalled && !c.m_GameObject.m_IsAsset)
				{
					Call(b, "OnDestroy", 0, null);
				}
			}
			c.m_Destroyed = true;
			c.m_GameObject.m_Components.Remove(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null))
			{
				mb.m_Invokes.Clear();
			}
			s_NeedsCleanup = true;
		}

		static void Cleanup()
		{
			if (!s_NeedsCleanup)
			{
				return;
			}
			s_NeedsCleanup = false;
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			foreach (Coroutine co in s_Coroutines)
			{
				if (Object.IsNull(co.Owner))
				{
					co.Finished = true;
				}
			}
			s_Coroutines.RemoveAll(co => co.Finished);
		}

		// =====================================================================================
		// Scenes
		// =====================================================================================

		/// <summary>Destroys what is not kept, runs the builder (life-cycle calls deferred), then Awake/OnEnable, then OnLevelWasLoaded to kept objects.</summary>
		internal static void LoadScene(string name)
		{
			if (name == null)
			{
				Debug.LogError("LoadLevel: no scene name");
				return;
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && !go.m_IsAsset && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_DontDestroyOnLoad)
				{
					DestroyGameObject(go);
				}
			}
			s_Destroys.RemoveAll(p => Object.IsNull(p.Target));
			Cleanup();
			List<Behaviour> kept = new List<Behaviour>(s_Behaviours);

			// The scene's index (registration order), handed to OnLevelWasLoaded.
			int index = s_SceneOrder.IndexOf(name);
			// This index is the scene's place in registration order, and a name not yet registered
			// is appended and takes the next index; Unity passes the scene's build index instead.
			if (index < 0)
			{
				s_SceneOrder.Add(name);
				index = s_SceneOrder.Count - 1;
			}
			s_LoadedLevelName = name;
			Console.WriteLine("[Engine] Loading scene " + name);

			Action build;
			s_DeferDepth++;
			try
			{
				if (s_Scenes.TryGetValue(name, out build) && build != null)
				{
					build();
				}
				else
				{
					// A name with no builder still loads here as an empty scene, after every
					// object that is not kept has already been destroyed; Unity logs an error for
					// a scene it does not know and loads nothing.
					Debug.Log("[Engine] No builder registered for scene '" + name + "': empty scene");
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_DeferDepth--;
			}
			if (s_DeferDepth == 0)
			{
				FlushDeferred();
			}
			foreach (Behaviour b in kept)
			{
				if (IsLive(b) && b.m_AwakeCalled && b.m_GameObject.activeInHierarchy)
				{
					Call(b, "OnLevelWasLoaded", 1, new object[] { index });
				}
			}
		}

		internal static AsyncOperation QueueSceneLoad(string name)
		{
			PendingLoad p = new PendingLoad();
			p.Scene = name;
			p.Operation = new AsyncOperation();
			s_PendingLoads.Add(p);
			return p.Operation;
		}

		static void ProcessPendingLoads()
		{
			if (s_PendingLoads.Count == 0)
			{
				return;
			}
			PendingLoad[] loads = s_PendingLoads.ToArray();
			s_PendingLoads.Clear();
			foreach (PendingLoad p in loads)
			{
				LoadScene(p.Scene);
				p.Operation.m_IsDone = true;
			}
		}

		// =====================================================================================
		// Instantiate
		// =====================================================================================

		internal static Object InstantiateObject(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original as GameObject;
			Component sourceComponent = original as Component;
			if (ReferenceEquals(sourceRoot, null) && !ReferenceEquals(sourceComponent, null))
			{
				sourceRoot = sourceComponent.m_GameObject;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			if (ReferenceEquals(sourceRoot, null))
			{
				// A plain asset (material, texture...): a copy of its fields.
				Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(sourceRoot, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			clone.name = sourceRoot.name + "(Clone)";
			Transform t = clone.m_Transform;
			if (placed)
			{
				t.localPosition = position;
				t.localRotation = rotation;
			}
			else
			{
				t.localPosition = sourceRoot.m_Transform.position;
				t.localRotation = sourceRoot.m_Transform.rotation;
			}
			if (!clone.m_IsAsset)
			{
				RefreshHierarchy(clone);
			}
			if (!ReferenceEquals(sourceComponent, null))
			{
				Object mapped;
				return map.TryGetValue(sourceComponent, out mapped) ? mapped : clone;
			}
			return clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject clone = new GameObject(source.name);
			clone.m_ActiveSelf = source.m_ActiveSelf;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			Transform st = source.m_Transform;
			Transform ct = clone.m_Transform;
			map[st] = ct;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			if (!ReferenceEquals(parent, null))
			{
				ct.m_Parent = parent;
				parent.m_Children.Add(ct);
			}
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component copy = CreateComponent(clone, c.GetType());
				Behaviour sb = c as Behaviour;
				if (!ReferenceEquals(sb, null))
				{
					((Behaviour)copy).m_Enabled = sb.m_Enabled;
				}
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children)
			{
				if (!child.m_Destroyed)
				{
					CloneTree(child.m_GameObject, ct, map, pairs);
				}
			}
			return clone;
		}

		/// <summary>Copies every instance field declared below the engine's base classes.</summary>
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && !IsEngineBase(t) && t != typeof(Transform); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(DeclaredInstance))
				{
					// Every instance field except const and [NonSerialized] ones is copied here,
					// including private fields without SerializeField; Unity's Instantiate copies
					// only serialized fields, so in a Unity clone the other fields keep their
					// initial values.
					if (f.IsLiteral || f.IsNotSerialized)
					{
						continue;
					}
					object value = f.GetValue(source);
					f.SetValue(target, CopyValue(value, map, 0));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string)
			{
				return value;
			}
			Object uo = value as Object;
			if (!ReferenceEquals(uo, null))
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type type = value.GetType();
			if (type.IsValueType)
			{
				return value;
			}
			Delegate d = value as Delegate;
			if (d != null)
			{
				// Plain delegate fields are carried over, and each part is aimed at the matching
				// copy when its target was cloned; Unity does not serialize plain delegates, so a
				// Unity clone keeps their initial values.
				return CopyDelegate(d, map);
			}
			Array array = value as Array;
			if (array != null)
			{
				if (array.Rank != 1)
				{
					// A multi-dimensional array is cloned shallowly here, so its elements are
					// shared with the original; Unity does not serialize such arrays, and a Unity
					// clone keeps the field's initial value.
					return array.Clone();
				}
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, depth));
				}
				return list;
			}
			if (depth < 2 && type.IsClass && type.IsSerializable && !(value is IEnumerable) && !(value is Type))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(DeclaredInstance))
					{
						if (!f.IsLiteral)
						{
							f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
						}
					}
				}
				return copy;
			}
			// Any other reference, such as a Dictionary, a class not marked Serializable or one
			// nested deeper than two levels, is shared with the original here, so a change through
			// the clone shows in both; Unity gives a clone's unserialized fields their initial
			// values instead.
			return value;
		}

		/// <summary>A delegate on a copied object is pointed at the copy.</summary>
		static Delegate CopyDelegate(Delegate d, Dictionary<Object, Object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Delegate next = part;
				Object target = part.Target as Object;
				Object mapped;
				if (!ReferenceEquals(target, null) && map.TryGetValue(target, out mapped))
				{
					try
					{
						next = Delegate.CreateDelegate(d.GetType(), mapped, part.Method);
					}
					catch (Exception)
					{
						next = part;
					}
				}
				result = Delegate.Combine(result, next);
			}
			return result;
		}
	}
}
