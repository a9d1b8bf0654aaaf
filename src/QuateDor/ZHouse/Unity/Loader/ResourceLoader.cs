using UnityEngine;

namespace QuateDor.ZHouse.Unity.Loader
{
    /// <summary>
    /// Loads from the Resources folders: views from "Views/", other prefabs from "Prefabs/", view art
    /// from "ViewUI/". Views and prefabs come back as new scene instances.
    /// </summary>
    public class ResourceLoader
    {
        public GameObject LoadView(string name)
        {
            return InstantiateFrom("Views/" + name);
        }

        public GameObject LoadPrefabs(string name)
        {
            return InstantiateFrom("Prefabs/" + name);
        }

        public T LoadViewUI<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>("ViewUI/" + path);
        }

        public T LoadAsset<T>(string name) where T : UnityEngine.Object
        {
            return Resources.Load<T>(name);
        }

        public T LoadAllAsset<T>(string name) where T : UnityEngine.Object
        {
            return Resources.Load<T>(name);
        }

        public void UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets();
        }

        private static GameObject InstantiateFrom(string path)
        {
            var prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("Resource not found: " + path);
                return null;
            }
            return UnityEngine.Object.Instantiate(prefab);
        }
    }
}
