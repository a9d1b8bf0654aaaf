// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines; messages are sent by EngineHost.Lifecycle).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NoClone] internal GameObject _gameObject;
		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject?._transform;
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		internal override string GetName() => _gameObject != null ? _gameObject.name : base.GetName();
		internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; else base.SetName(value); }
		public bool CompareTag(string t) => _gameObject.tag == t;

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public Component GetComponent(string type) => _gameObject.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);
		public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => _gameObject.GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive) => _gameObject.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => _gameObject.GetComponentInParent<T>(includeInactive);
		public Component GetComponentInParent(Type type) => _gameObject.GetComponentInParent(type, false);
		public T[] GetComponentsInParent<T>() => _gameObject.GetComponentsInParent<T>(false);
		public T[] GetComponentsInParent<T>(bool includeInactive) => _gameObject.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb) EngineHost.Lifecycle.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled => _enabled && _gameObject != null && !_destroyed && _gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NoClone] internal bool _awoken, _onEnableCalled, _started;
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.Coroutines.Start(this, routine);
		public Coroutine StartCoroutine(string methodName)
		{
			var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopCoroutine(Coroutine routine) => EngineHost.Coroutines.Stop(routine);
		public void StopCoroutine(IEnumerator routine) => EngineHost.Coroutines.Stop(this, routine);
		public void StopAllCoroutines() => EngineHost.Coroutines.StopAll(this);

		public void Invoke(string methodName, float time) { var c = StartCoroutine(InvokeLater(methodName, time, -1f)); if (c != null) c._invokeName = methodName; }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { var c = StartCoroutine(InvokeLater(methodName, time, repeatRate)); if (c != null) c._invokeName = methodName; }
		public void CancelInvoke() => EngineHost.Coroutines.StopInvokes(this, null);
		public void CancelInvoke(string methodName) => EngineHost.Coroutines.StopInvokes(this, methodName);
		IEnumerator InvokeLater(string methodName, float time, float repeat)
		{
			if (time > 0) yield return new WaitForSeconds(time); else yield return null;
			while (true)
			{
				EngineHost.Lifecycle.Call(this, methodName);
				if (repeat < 0) yield break;
				yield return new WaitForSeconds(repeat);
			}
		}

		public static void print(object message) => Debug.Log(message);
	}
}
