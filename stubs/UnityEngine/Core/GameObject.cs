// Stand-in for the Unity engine: GameObject (components, activation, layer, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NoClone] internal readonly List<Component> _components = new List<Component>();
		[NoClone] internal RectTransform _transform;
		[NoClone] internal bool _activeSelf = true;
		[NoClone] internal bool _isAsset;
		/// <summary>
		/// Stored as given; Unity rejects layers outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject(string name) { Init(name, EngineHost.Scene.CreatingAssets, true); }
		public GameObject(string name, params Type[] components)
		{
			Init(name, EngineHost.Scene.CreatingAssets, true);
			if (components != null) foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset, bool addRoot) { Init(name, asset, addRoot); }

		void Init(string n, bool asset, bool addRoot)
		{
			name = n;
			_isAsset = asset;
			// Every object gets a RectTransform here, where Unity gives a plain Transform to
			// objects that are not UI.
			_transform = new RectTransform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (addRoot && !asset) EngineHost.Scene.AddRoot(this);
		}

		public GameObject gameObject => this;
		public Transform transform => _transform;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
					if (!t._gameObject._activeSelf) return false;
				return !_destroyed;
			}
		}
		internal bool InScene => !_isAsset && !_destroyed;

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (!InScene || was == now) return;
			if (now) EngineHost.Lifecycle.Activate(this); else EngineHost.Lifecycle.Deactivate(this);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));
			if (typeof(Transform).IsAssignableFrom(type)) return _transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("Cannot add component of type " + type);
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			if (c is MonoBehaviour mb && InScene && activeInHierarchy) EngineHost.Lifecycle.EnableBehaviour(mb);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (var c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); Collect(this, typeof(T), l); return l.ToArray(); }

		static void Collect<T>(GameObject g, Type type, List<T> into)
		{
			foreach (var c in g._components) if (!c._destroyed && type.IsInstanceOfType(c)) into.Add((T)(object)c);
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			return FindInChildren(this, type, includeInactive);
		}
		static Component FindInChildren(GameObject g, Type type, bool includeInactive)
		{
			if (!includeInactive && !g._activeSelf) return null;
			var c = g.GetComponent(type);
			if (c != null) return c;
			foreach (var ch in g._transform._children)
			{
				c = FindInChildren(ch._gameObject, type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			if (includeInactive || activeInHierarchy) CollectChildren(this, typeof(T), includeInactive, l);
			return l.ToArray();
		}
		static void CollectChildren<T>(GameObject g, Type type, bool includeInactive, List<T> into)
		{
			if (!includeInactive && !g._activeSelf) return;
			Collect(g, type, into);
			foreach (var ch in g._transform._children) CollectChildren(ch._gameObject, type, includeInactive, into);
		}

		public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				var g = t._gameObject;
				if (!includeInactive && !g.activeInHierarchy) continue;
				var c = g.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>The first active scene object with this name (a '/' path is matched from a root).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.Contains('/'))
			{
				string p = name.TrimStart('/');
				int i = p.IndexOf('/');
				string first = p.Substring(0, i), rest = p.Substring(i + 1);
				foreach (var r in EngineHost.Scene.Roots)
				{
					if (r.name != first || !r.activeInHierarchy) continue;
					var t = r.transform.Find(rest);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (var r in EngineHost.Scene.Roots)
			{
				var g = FindActive(r, name);
				if (g != null) return g;
			}
			return null;
		}
		static GameObject FindActive(GameObject g, string name)
		{
			if (!g._activeSelf || g._destroyed) return null;
			if (g.name == name) return g;
			foreach (var ch in g._transform._children)
			{
				var r = FindActive(ch._gameObject, name);
				if (r != null) return r;
			}
			return null;
		}
	}
}
