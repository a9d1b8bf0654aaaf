// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local/world values, anchors and rect; no layout engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NoClone] internal Transform _parent;
		[NoClone] internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;
		internal Vector3? _eulerHint;

		internal Transform() { }

		// ---- hierarchy ----
		public Transform parent => _parent;
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];
		public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();

		/// <summary>'/'-separated path; each segment is a direct child (inactive ones too) with exactly that name.</summary>
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform cur = this;
			foreach (var seg in n.Split('/'))
			{
				if (seg.Length == 0) continue;
				Transform next = null;
				foreach (var ch in cur._children) if (!ch._destroyed && ch._gameObject.name == seg) { next = ch; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			for (var t = p; t != null; t = t._parent) if (t == this) return;
			var go = _gameObject;
			bool wasActive = go.InScene && go.activeInHierarchy;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			if (_parent != null) _parent._children.Remove(this);
			else EngineHost.Scene.RemoveRoot(go);
			_parent = p;
			if (p != null)
			{
				p._children.Add(this);
				if (go._isAsset != p._gameObject._isAsset) EngineHost.Scene.SetAsset(go, p._gameObject._isAsset);
			}
			else if (!go._isAsset) EngineHost.Scene.AddRoot(go);
			if (worldPositionStays)
			{
				rotation = wr; position = wp;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			bool nowActive = go.InScene && go.activeInHierarchy;
			if (nowActive && !wasActive) EngineHost.Lifecycle.Activate(go);
			else if (!nowActive && wasActive) EngineHost.Lifecycle.Deactivate(go);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		List<Transform> Siblings => _parent != null ? _parent._children : null;
		public void SetSiblingIndex(int index)
		{
			var s = Siblings;
			if (s == null) { EngineHost.Scene.MoveRoot(_gameObject, index); return; }
			s.Remove(this);
			s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		// ---- local values ----
		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		/// <summary>
		/// This stub has a setter only; Unity's localRotation can also be read.
		/// </summary>
		public Quaternion localRotation { set { _localRotation = value; _eulerHint = null; } }
		public Vector3 localScale { get => _localScale; set => _localScale = value; }
		public Vector3 localEulerAngles
		{
			get => _eulerHint ?? _localRotation.eulerAngles;
			set { _localRotation = Quaternion.Euler(value); _eulerHint = new Vector3(Norm(value.x), Norm(value.y), Norm(value.z)); }
		}
		static float Norm(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

		// ---- world values: world = parent world + parent rotation * (parent scale * local) ----
		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
			set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		/// <summary>
		/// This is read-only here, unlike Unity, where eulerAngles can also be set.
		/// </summary>
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 _sizeDelta = new Vector2(100, 100), _pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		/// <summary>Stored as localPosition.xy (no anchor offset: there is no layout engine).</summary>
		public Vector2 anchoredPosition
		{
			get => new Vector2(_localPosition.x, _localPosition.y);
			set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
		}
		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
		/// <summary>
		/// The anchors and pivot are write-only in this stub, whereas Unity lets them be read. They
		/// are only used by rect.
		/// </summary>
		public Vector2 anchorMin { set => _anchorMin = value; }
		public Vector2 anchorMax { set => _anchorMax = value; }
		public Vector2 pivot { set => _pivot = value; }

		Vector2 ParentSize()
		{
			if (_parent is RectTransform prt) return prt.rect.size;
			return new Vector2(Screen.width, Screen.height);
		}

		/// <summary>size = sizeDelta + (anchorMax - anchorMin) * parent size; a root canvas (no canvas above it) fills the screen.</summary>
		public Rect rect
		{
			get
			{
				Vector2 size;
				if (IsRootCanvas()) size = new Vector2(Screen.width, Screen.height);
				else
				{
					var stretch = _anchorMax - _anchorMin;
					size = _sizeDelta;
					if (stretch.x != 0 || stretch.y != 0) size += Vector2.Scale(stretch, ParentSize());
				}
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}

		bool IsRootCanvas()
		{
			if (_gameObject == null || _gameObject.GetComponent(typeof(Canvas)) == null) return false;
			for (var t = _parent; t != null; t = t._parent) if (t._gameObject.GetComponent(typeof(Canvas)) != null) return false;
			return true;
		}
	}
}
