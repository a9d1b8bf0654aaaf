/*
 * Provides a static front for loading assets through a ResourceLoader, a BundleManager, file loads
 * and web requests. Init must run first, because every loading member except the texture ones uses
 * the objects it stores. Asynchronous loads report through a finish callback, which may be null.
 */
using System;
using System.Collections;
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Loader;
using QuateDor.ZHouse.Unity.Managers;

namespace Assets.QuateDor.ZHouse.Manager
{
    public class ResourceManager
    {
        private static ResourceLoader _loader;
        private static BundleManager _bundleMgr;
        public static void Init()
        {
            InitPlatform();
            _loader = new ResourceLoader();
            _bundleMgr = BundleManager.Inst;
        }

        private static void InitPlatform()
        {
            // The platform name is fixed to "windows" whatever platform is running.
            LoaderConfig.Platform = "windows";
        }

        public static void LoadBundleAssets(string name,Action<GameObject> finish )
        {
            // The callback gets a new instance of the loaded asset rather than the asset itself,
            // or null when nothing loaded.
            _bundleMgr.LoadAsset(name,(asset =>
            {
                if (asset == null)
                {
                    if (finish != null)
                        finish(null);
                }
                else
                {
                    if (finish != null)
                        finish(UnityEngine.Object.Instantiate(asset) as GameObject);
                }
            }));
        }

        /// <summary>
        /// Removes the bundle, then frees assets that are no longer referenced.
        /// </summary>
        public static void UnloadBundleAssets(string name)
        {
            _bundleMgr.RemoveBundle(name, false);
            UnloadUnusedAssets();
        }

        public static T LoadAllAsset<T>(string name) where T : UnityEngine.Object
        {
            return _loader.LoadAllAsset<T>(name);
        }

        public static T LoadAsset<T>(string name) where T : UnityEngine.Object
        {
            return _loader.LoadAsset<T>(name);
        }

        public static GameObject LoadPrefabs(string name)
        {
            return _loader.LoadPrefabs(name);
        }

        public static GameObject LoadView(string name)
        {
            return _loader.LoadView(name);
        }
        public static T LoadViewUI<T>(string name) where T : UnityEngine.Object
        {
            return _loader.LoadViewUI<T>(name);
        }

        public static void UnloadUnusedAssets()
        {
            _loader.UnloadUnusedAssets();
        }

        public static void LoadTexture(string path, Action<Texture2D> finish)
        {
            var loader = new FileLoader(path,false);
            loader.OnComplete = () =>
            {
                if (loader.IsSuccess)
                {
                    // The 2×2 size is a placeholder, since LoadImage resizes the texture to the
                    // decoded image.
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(loader.Data);
                    if (finish != null)
                        finish(texture);
                }
                else
                {
                    if (finish != null)
                        finish(null);
                }
            };
            loader.Load();
        }

        public static void LoadTextureFromUrl(string url, Action<Texture2D> finish)
        {
            // A null or empty URL returns at once without calling finish.
            if (string.IsNullOrEmpty(url))
                return;
            // Runs as a coroutine on Timers.Inst, because this class is not a MonoBehaviour and
            // cannot start one itself.
            Timers.Inst.StartCoroutine(LoadImage(url, finish));
        }

        static IEnumerator LoadImage(string url, Action<Texture2D> finish)
        {
            var www = new WWW(url);
            yield return www;
            // On a request error finish is never called, so callers get no result at all.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (finish != null)
                    finish(www.texture);
            }
            www.Dispose();
        }
    }
}
