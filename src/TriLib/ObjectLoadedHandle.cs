using UnityEngine;

namespace TriLib
{
    /// <summary>
    /// Callback used when an asset GameObject has finished loading.
    /// </summary>
    public delegate void ObjectLoadedHandle(GameObject loadedGameObject);
}
