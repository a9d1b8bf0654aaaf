using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.QuateDor.ZHouse.Common;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;

namespace QuateDor.ZHouse.Unity.Loader
{
    /// <summary>
    /// Asset bundles from AssetServer/Platform/name, kept loaded until RemoveBundle. The asset taken
    /// from a bundle is the one named after the bundle file.
    /// </summary>
    public class BundleManager : Singleton<BundleManager>
    {
        private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Calls back with the asset, or null when the bundle or the asset cannot be loaded.
        /// </summary>
        public void LoadAsset(string name, Action<UnityEngine.Object> cb)
        {
            AssetBundle bundle;
            if (_bundles.TryGetValue(name, out bundle) && bundle != null)
            {
                if (cb != null)
                    cb(bundle.LoadAsset<GameObject>(AssetName(name)));
                return;
            }
            Timers.Inst.StartCoroutine(LoadBundle(name, cb));
        }

        public void RemoveBundle(string name, bool unloadAllLoadedObjects)
        {
            AssetBundle bundle;
            if (!_bundles.TryGetValue(name, out bundle))
                return;
            _bundles.Remove(name);
            if (bundle != null)
                bundle.Unload(unloadAllLoadedObjects);
        }

        private IEnumerator LoadBundle(string name, Action<UnityEngine.Object> cb)
        {
            var url = AppConfig.ServerConfig.AssetServer + "/" + LoaderConfig.Platform + "/" + name;
            var www = new WWW(url);
            yield return www;
            UnityEngine.Object asset = null;
            if (string.IsNullOrEmpty(www.error) && www.assetBundle != null)
            {
                AssetBundle bundle;
                // Another load of the same bundle may have finished first.
                if (!_bundles.TryGetValue(name, out bundle) || bundle == null)
                {
                    bundle = www.assetBundle;
                    _bundles[name] = bundle;
                }
                asset = bundle.LoadAsset<GameObject>(AssetName(name));
            }
            if (cb != null)
                cb(asset);
        }

        private static string AssetName(string name)
        {
            return Path.GetFileNameWithoutExtension(name);
        }
    }
}
