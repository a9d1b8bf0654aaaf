// Stand-in for the Unity engine: the MonoBehaviour messages (Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnDestroy) found by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace EngineHost
{
	internal static class Lifecycle
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The most derived parameterless instance method of that name below MonoBehaviour (virtual overrides called once).</summary>
		static MethodInfo Find(Type type, string name)
		{
			lock (s_cache)
			{
				if (s_cache.TryGetValue((type, name), out var m)) return m;
				m = null;
				for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
					foreach (var cand in t.GetMethods(Flags))
						if (cand.Name == name && cand.GetParameters().Length == 0 && !cand.IsGenericMethodDefinition && !cand.IsAbstract) { m = cand; break; }
				s_cache[(type, name)] = m;
				return m;
			}
		}


		/// <summary>Calls the message if the behaviour defines it; an exception is logged, as Unity does.</summary>
		internal static void Call(MonoBehaviour mb, string name)
		{
			var m = Find(mb.GetType(), name);
			if (m == null) return;
			try { m.Invoke(mb, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		static bool Live(MonoBehaviour mb) => !mb._destroyed && mb._gameObject != null && mb._gameObject.InScene && mb._gameObject.activeInHierarchy;

		/// <summary>Awake (once) and OnEnable for a behaviour whose object is active in the scene.</summary>
		internal static void EnableBehaviour(MonoBehaviour mb)
		{
			if (!Live(mb)) return;
			if (!mb._awoken) { mb._awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb._onEnableCalled && Live(mb)) { mb._onEnableCalled = true; Call(mb, "OnEnable"); }
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!Live(mb) || !mb._awoken) return;
			if (mb.enabled && !mb._onEnableCalled) { mb._onEnableCalled = true; Call(mb, "OnEnable"); }
			else if (!mb.enabled && mb._onEnableCalled) { mb._onEnableCalled = false; Call(mb, "OnDisable"); }
		}

		static void CollectActive(GameObject g, List<MonoBehaviour> into)
		{
			if (!g._activeSelf || g._destroyed) return;
			foreach (var c in g._components) if (c is MonoBehaviour mb && !mb._destroyed) into.Add(mb);
			foreach (var ch in g._transform._children) CollectActive(ch._gameObject, into);
		}

		/// <summary>The object became active in the scene: Awake/OnEnable down its active subtree.</summary>
		internal static void Activate(GameObject g)
		{
			var list = new List<MonoBehaviour>();
			CollectActive(g, list);
			foreach (var mb in list) EnableBehaviour(mb);
		}

		/// <summary>The object became inactive: OnDisable and its coroutines stop, down its subtree.</summary>
		internal static void Deactivate(GameObject g)
		{
			var list = new List<MonoBehaviour>();
			CollectAll(g, list);
			foreach (var mb in list)
			{
				if (mb._gameObject.activeInHierarchy) continue;
				Coroutines.StopAll(mb);
				if (mb._onEnableCalled) { mb._onEnableCalled = false; Call(mb, "OnDisable"); }
			}
		}

		internal static void CollectAll(GameObject g, List<MonoBehaviour> into)
		{
			foreach (var c in g._components) if (c is MonoBehaviour mb && !mb._destroyed) into.Add(mb);
			foreach (var ch in g._transform._children) CollectAll(ch._gameObject, into);
		}

		/// <summary>Every behaviour that is awake, enabled and active in the scene, in hierarchy order.</summary>
		internal static List<MonoBehaviour> LiveBehaviours()
		{
			var all = new List<MonoBehaviour>();
			foreach (var r in Scene.RootsSnapshot()) CollectActive(r, all);
			all.RemoveAll(mb => !mb._awoken || !mb.enabled || !mb._onEnableCalled);
			return all;
		}

		internal static bool StartPending()
		{
			foreach (var mb in LiveBehaviours()) if (!mb._started) return true;
			return false;
		}

		internal static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (var mb in LiveBehaviours())
				{
					if (mb._started || !Live(mb) || !mb.enabled) continue;
					mb._started = true; any = true;
					Call(mb, "Start");
				}
				if (!any) break;
			}
		}

		internal static void RunMessage(string name)
		{
			foreach (var mb in LiveBehaviours())
				if (mb._started && Live(mb) && mb.enabled && mb._onEnableCalled) Call(mb, name);
		}
	}
}
