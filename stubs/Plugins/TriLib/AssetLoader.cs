// Stand-in for the TriLib model loader plug-in: AssetLoader.LoadFromFile on the engine stand-in's ASCII FBX reader,
// and EmbeddedTextureData (named by the program's TriLib/EmbeddedTextureLoadCallback.cs).
using System;
using System.IO;
using UnityEngine;

namespace TriLib
{
    public class AssetLoader : IDisposable
    {
        /// <summary>The model as a new scene object named after the file (without extension), or null when the file
        /// is missing or unreadable.</summary>
        public GameObject LoadFromFile(string filename)
        {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) return null;
            var go = EngineHost.AsciiFbx.Load(filename);
            return go;
        }

        public void Dispose() { }
    }

    /// <summary>An embedded texture handed back by an EmbeddedTextureLoadCallback.</summary>
    public class EmbeddedTextureData
    {
    }
}
