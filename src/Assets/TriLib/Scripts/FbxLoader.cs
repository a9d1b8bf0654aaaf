using System;
using UnityEngine;

namespace Assets.TriLib.Scripts
{
    /// <summary>
    /// Loads a local FBX file into the scene through TriLib's asset loader.
    /// </summary>
    public static class FbxLoader
    {
        /// <summary>
        /// Hands the loaded model (in the scene) to onLoaded, or null when the file cannot be read.
        /// </summary>
        public static void Load(string path, Action<GameObject> onLoaded)
        {
            GameObject model = null;
            try
            {
                using (var loader = new global::TriLib.AssetLoader())
                {
                    model = loader.LoadFromFile(path);
                }
            }
            catch (Exception e)
            {
                Debug.Log("FbxLoader: " + e.Message);
            }
            if (onLoaded != null)
                onLoaded(model);
        }
    }
}
