using UnityEngine;

/// <summary>
/// Base of the project's behaviours: AddEvent runs once at Start; RemoveEvent and then Dispose run
/// when the object is destroyed.
/// </summary>
public class BehaviourBase : MonoBehaviour
{
    private bool _eventAdded;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (_eventAdded)
            return;
        _eventAdded = true;
        AddEvent();
    }

    protected virtual void AddEvent()
    {
    }

    protected virtual void RemoveEvent()
    {
    }

    protected virtual void Dispose()
    {
    }

    private void OnDestroy()
    {
        RemoveEvent();
        Dispose();
    }
}
