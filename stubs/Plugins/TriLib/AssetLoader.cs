// Stand-in for the TriLib model loader plug-in: AssetLoader.LoadFromFile on the engine stand-in's ASCII FBX reader,
// AssetLoaderOptions, and EmbeddedTextureData (named by the program's TriLib/EmbeddedTextureLoadCallback.cs).
using System;
using System.IO;
using UnityEngine;

namespace TriLib
{
    public class AssetLoaderOptions
    {
        public static AssetLoaderOptions CreateInstance() { return new AssetLoaderOptions(); }
    }

    public class AssetLoader : IDisposable
    {
        /// <summary>The model as a new scene object named after the file (without extension), or null when the file
        /// is missing or unreadable. With a wrapper, the model is placed under it.</summary>
        public GameObject LoadFromFile(string filename, AssetLoaderOptions options = null, GameObject wrapperGameObject = null)
        {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) return null;
            var go = EngineHost.AsciiFbx.Load(filename);
            if (go != null && wrapperGameObject != null) go.transform.SetParent(wrapperGameObject.transform, false);
            return go;
        }

        public void Dispose() { }
    }

    /// <summary>An embedded texture handed back by an EmbeddedTextureLoadCallback.</summary>
    public class EmbeddedTextureData : IDisposable
    {
        public byte[] Data;
        public int Width;
        public int Height;
        public int NumChannels;
        public bool IsRawData;
        public void Dispose() { Data = null; }
    }
}
