using System;
using System.Collections;
using System.IO;
using Assets.QuateDor.ZHouse.Common;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;

namespace QuateDor.ZHouse.Unity.Loader
{
    /// <summary>
    /// Reads a file's bytes: http(s) URLs as they are, local files (rooted paths, file:// URLs, or
    /// any path when isLocal is true) from disk, and other paths relative to the asset server.
    /// </summary>
    public class FileLoader
    {
        private readonly string _path;
        private readonly bool _isLocal;

        public Action OnComplete;
        public bool IsSuccess;
        public byte[] Data;

        public FileLoader(string path, bool isLocal)
        {
            _path = path ?? "";
            _isLocal = isLocal;
        }

        /// <summary>
        /// Starts loading; OnComplete is called once when it ends.
        /// </summary>
        public void Load()
        {
            Timers.Inst.StartCoroutine(LoadRoutine());
        }

        private IEnumerator LoadRoutine()
        {
            var localPath = LocalPath();
            if (localPath != null)
            {
                try
                {
                    Data = File.ReadAllBytes(localPath);
                    IsSuccess = true;
                }
                catch (Exception e)
                {
                    Debug.Log("FileLoader: " + e.Message);
                    IsSuccess = false;
                }
            }
            else
            {
                var www = new WWW(Url());
                yield return www;
                IsSuccess = string.IsNullOrEmpty(www.error) && www.bytes != null;
                Data = IsSuccess ? www.bytes : null;
            }

            if (OnComplete != null)
                OnComplete();
        }

        private string LocalPath()
        {
            if (_path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var local = _path.Substring("file://".Length);
                // file:///C:/x keeps the drive letter without the leading slash.
                if (local.Length > 2 && local[0] == '/' && local[2] == ':')
                    local = local.Substring(1);
                return local;
            }
            if (IsWebUrl())
                return null;
            if (_isLocal || Path.IsPathRooted(_path))
                return _path;
            return null;
        }

        private bool IsWebUrl()
        {
            return _path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                   _path.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        private string Url()
        {
            if (IsWebUrl())
                return _path;
            return AppConfig.ServerConfig.AssetServer + "/" + _path.TrimStart('/');
        }
    }
}
