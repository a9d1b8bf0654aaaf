// Stand-in for the Unity engine: UnityEngine.Object (names, ids, fake null, Instantiate, Destroy) and the inspector attributes.
using System;
using System.Threading;

namespace UnityEngine
{
	/// <summary>Marks a stand-in field that Instantiate must not copy (engine bookkeeping).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class NoCloneAttribute : Attribute { }


	public class Object
	{
		static int s_nextId;
		[NoClone] internal int _instanceId = Interlocked.Increment(ref s_nextId);
		[NoClone] internal bool _destroyed;
		[NoClone] internal bool _pendingDestroy;
		[NoClone] string _name = "";

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => _name;
		internal virtual void SetName(string value) => _name = value ?? "";


		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a._destroyed, bn = b is null || b._destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;
		public override bool Equals(object other) => other is Object o ? this == o : (other == null && _destroyed);
		public override int GetHashCode() => _instanceId;
		public override string ToString() => (_destroyed ? "null" : name) + " (" + GetType().FullName + ")";

		/// <summary>Copy of a non-scene object (material, texture...): a memberwise copy named "(Clone)". Override for deep data.</summary>
		internal virtual Object CloneAsset()
		{
			var c = (Object)MemberwiseClone();
			c._instanceId = Interlocked.Increment(ref s_nextId);
			c._destroyed = false; c._pendingDestroy = false;
			c._name = _name + "(Clone)";
			return c;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Cloner.Instantiate(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Cloner.Instantiate(original, parent, false, null);
		public static Object Instantiate(Object original) => EngineHost.Cloner.Instantiate(original, null, false, null);

		/// <summary>Deferred to the end of the frame (OnDisable, OnDestroy, whole hierarchy); afterwards the object == null.</summary>
		public static void Destroy(Object obj) => EngineHost.Scene.ScheduleDestroy(obj, 0f);
		public static void DestroyImmediate(Object obj) => EngineHost.Scene.DestroyNow(obj);

	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
