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
		internal override string GetName() => _gameObject != null ? _gameObject.name : base.GetName();
		internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; else base.SetName(value); }

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>(false);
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

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.Coroutines.Start(this, routine);
	}
}
