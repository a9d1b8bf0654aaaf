// Stand-in for the Unity engine: Instantiate (deep copy of a tree and of its components' fields, references inside re-pointed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineHost
{
	/// <summary>
	/// Unity's Instantiate copies only serialized fields and leaves other private fields at their
	/// initial values; this stub copies those too, except fields marked NoClone.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object KeepFresh = new object();
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? pose)
		{
			if (original is null || original._destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return original.CloneAsset();

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component src, Component dst)>();
			var copy = CloneStructure(srcGo, map, pairs);
			foreach (var (src, dst) in pairs) CopyFields(src, dst, map, 0);
			copy.name = srcGo.name + "(Clone)";

			var t = copy._transform;
			bool asset = parent != null ? parent._gameObject._isAsset : false;
			if (parent != null) { t._parent = parent; parent._children.Add(t); }
			Scene.SetAsset(copy, asset);
			if (pose.HasValue) { t.position = pose.Value.pos; t.rotation = pose.Value.rot; }
			else if (worldStays && parent != null) { t.position = srcGo._transform.position; t.rotation = srcGo._transform.rotation; }

			if (copy.InScene && copy.activeInHierarchy) Lifecycle.Activate(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneStructure(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var dst = new GameObject(src.name, true, false);
			dst._activeSelf = src._activeSelf;
			dst.layer = src.layer;
			map[src] = dst;
			map[src._transform] = dst._transform;
			pairs.Add((src._transform, dst._transform));
			foreach (var c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var nc = (Component)Create(c.GetType());
				nc._gameObject = dst;
				dst._components.Add(nc);
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (var ch in src._transform._children)
			{
				if (ch._destroyed) continue;
				var cc = CloneStructure(ch._gameObject, map, pairs);
				cc._transform._parent = dst._transform;
				dst._transform._children.Add(cc._transform);
			}
			return dst;
		}

		static object Create(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static FieldInfo[] Fields(Type type)
		{
			lock (s_fields)
			{
				if (s_fields.TryGetValue(type, out var f)) return f;
				var list = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var fi in t.GetFields(Flags))
						if (!fi.IsLiteral && !fi.IsDefined(typeof(NoCloneAttribute), false)) list.Add(fi);
				return s_fields[type] = list.ToArray();
			}
		}

		static bool IsUnityEvent(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
			return false;
		}

		/// <summary>Copies every instance field (public and private, down the class chain); listeners are not copied.</summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (var f in Fields(src.GetType()))
			{
				var ft = f.FieldType;
				if (typeof(Delegate).IsAssignableFrom(ft)) continue;
				object v = f.GetValue(src);
				if (IsUnityEvent(ft) || (v != null && IsUnityEvent(v.GetType())))
				{
					// Unity's clone keeps the persistent listeners of a UnityEvent; here the clone
					// only gets an empty event of the same type, and only when its own field is
					// null.
					if (f.GetValue(dst) == null && v != null) f.SetValue(dst, Create(v.GetType()));
					continue;
				}
				var nv = Map(v, map, depth);
				if (!ReferenceEquals(nv, KeepFresh)) f.SetValue(dst, nv);
			}
		}

		static object Map(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string || v is Type || v is Delegate) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (depth > 16) return v;
			if (v is Array arr)
			{
				var na = (Array)arr.Clone();
				if (!t.GetElementType().IsValueType)
					for (int i = 0; i < na.Length; i++) { var e = Map(arr.GetValue(i), map, depth + 1); na.SetValue(ReferenceEquals(e, KeepFresh) ? null : e, i); }
				map[v] = na;
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) { var me = Map(e, map, depth + 1); nl.Add(ReferenceEquals(me, KeepFresh) ? null : me); }
				return nl;
			}
			bool system = t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal);
			if (system) return v is IEnumerable ? KeepFresh : v;
			if (t.IsDefined(typeof(SerializableAttribute), false) && !IsUnityEvent(t))
			{
				var nv = Create(t);
				map[v] = nv;
				CopyFields(v, nv, map, depth + 1);
				return nv;
			}
			// An object of a class without [Serializable] is shared between original and clone
			// here; Unity does not serialize such a field, so its clone would not hold the
			// original's object.
			return v;
		}
	}
}
