// Stand-in for the Unity engine: the scene (roots in creation order, asset objects kept apart) and deferred Destroy.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineHost
{
	public static class Scene
	{
		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<(Object obj, float at)> s_pending = new List<(Object, float)>();
		[ThreadStatic] static int t_assetDepth;

		/// <summary>The live scene roots in creation order (active and inactive; check activeInHierarchy).</summary>
		public static IReadOnlyList<GameObject> Roots => s_roots;

		/// <summary>While the scope is open, new GameObjects (and their children) are assets: not in the scene, no messages.</summary>
		public static IDisposable AssetScope() { t_assetDepth++; return new Closer(); }
		sealed class Closer : IDisposable { bool _d; public void Dispose() { if (!_d) { _d = true; t_assetDepth--; } } }
		internal static bool CreatingAssets => t_assetDepth > 0;

		internal static void AddRoot(GameObject g) { if (!s_roots.Contains(g)) s_roots.Add(g); }
		internal static void RemoveRoot(GameObject g) => s_roots.Remove(g);
		internal static void MoveRoot(GameObject g, int index)
		{
			if (!s_roots.Remove(g)) return;
			s_roots.Insert(Math.Max(0, Math.Min(index, s_roots.Count)), g);
		}
		internal static List<GameObject> RootsSnapshot() => new List<GameObject>(s_roots);

		/// <summary>Turns a tree into an asset (out of the scene, no messages) or back into a scene object.</summary>
		public static void SetAsset(GameObject g, bool asset)
		{
			if (g == null) return;
			if (g._transform._parent == null) { if (asset) RemoveRoot(g); else AddRoot(g); }
			Mark(g, asset);
		}
		static void Mark(GameObject g, bool asset)
		{
			g._isAsset = asset;
			foreach (var ch in g._transform._children) Mark(ch._gameObject, asset);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj is null || obj._destroyed || obj._pendingDestroy) return;
			if (delay <= 0) obj._pendingDestroy = true;
			lock (s_pending) s_pending.Add((obj, Time.time + Math.Max(0, delay)));
		}

		internal static bool DestroyPending { get { lock (s_pending) return s_pending.Exists(p => p.obj._pendingDestroy); } }

		/// <summary>End of frame: destroys whatever is due.</summary>
		internal static void ProcessDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				List<Object> due = new List<Object>();
				lock (s_pending)
				{
					for (int i = 0; i < s_pending.Count; i++)
						if (s_pending[i].obj._pendingDestroy || Time.time >= s_pending[i].at) { due.Add(s_pending[i].obj); s_pending.RemoveAt(i--); }
				}
				if (due.Count == 0) return;
				foreach (var o in due) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj._destroyed) return;
			switch (obj)
			{
				case GameObject g: DestroyGameObject(g); break;
				case Transform t: DestroyGameObject(t._gameObject); break;
				case Component c: DestroyComponent(c); break;
				default: obj._destroyed = true; obj._pendingDestroy = false; break;
			}
		}

		static void DestroyGameObject(GameObject g)
		{
			if (g._destroyed) return;
			var list = new List<MonoBehaviour>();
			Lifecycle.CollectAll(g, list);
			foreach (var mb in list)
			{
				Coroutines.StopAll(mb);
				if (mb._onEnableCalled) { mb._onEnableCalled = false; Lifecycle.Call(mb, "OnDisable"); }
			}
			foreach (var mb in list)
				if (mb._awoken && !mb._destroyed) Lifecycle.Call(mb, "OnDestroy");
			if (g._transform._parent != null) g._transform._parent._children.Remove(g._transform);
			else RemoveRoot(g);
			MarkDestroyed(g);
		}

		static void MarkDestroyed(GameObject g)
		{
			foreach (var ch in g._transform._children.ToArray()) MarkDestroyed(ch._gameObject);
			foreach (var c in g._components) { c._destroyed = true; c._pendingDestroy = false; }
			g._destroyed = true; g._pendingDestroy = false;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Coroutines.StopAll(mb);
				if (mb._onEnableCalled) { mb._onEnableCalled = false; Lifecycle.Call(mb, "OnDisable"); }
				if (mb._awoken) Lifecycle.Call(mb, "OnDestroy");
			}
			c._gameObject?._components.Remove(c);
			c._destroyed = true; c._pendingDestroy = false;
		}

		/// <summary>Destroys every scene object at once (OnDisable/OnDestroy run) and forgets pending destroys.</summary>
		internal static void Clear()
		{
			for (int pass = 0; pass < 5 && s_roots.Count > 0; pass++)
				foreach (var r in RootsSnapshot()) DestroyNow(r);
			s_roots.Clear();
			lock (s_pending) s_pending.Clear();
		}
	}
}
