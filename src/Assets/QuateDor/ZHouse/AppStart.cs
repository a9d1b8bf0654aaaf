using System;
using System.IO;
using UnityEngine;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;

namespace Assets.QuateDor.ZHouse
{
    /// <summary>
    /// The scene's start: reads the service address, sets up the loaders and creates UIRoot,
    /// whose Awake opens the login view.
    /// </summary>
    public class AppStart : MonoBehaviour
    {
        [Serializable]
        private class StartConfig
        {
            public string BaseUrl;
        }

        private void Awake()
        {
            // A server set before the start (tests) is kept.
            if (AppConfig.ServerConfig == null)
            {
                var json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "config.json"));
                AppConfig.ServerConfig = new ServerConfig(JsonUtility.FromJson<StartConfig>(json).BaseUrl);
            }
            ResourceManager.Init();
            ResourceManager.LoadPrefabs("UIRoot");
        }
    }
}
