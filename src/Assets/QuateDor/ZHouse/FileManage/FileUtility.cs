/*
 * Builds per-user storage paths and reads, writes and hashes local files. RootPath picks a base
 * folder by platform, UserPath adds the signed-in user's id, and SaveLocalFile places new files
 * below that in a folder named after the file kind. Writes go through WriteFile, which first
 * creates any missing parent folder, so callers need not prepare directories.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Assets.QuateDor.ZHouse.Common;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.FileManage
{
    public class FileUtility
    {
        /// <summary>
        ///     文件保存路径
        /// </summary>
        public static string RootPath
        {
            // Android and iOS use persistentDataPath, and every other platform uses a Temp folder
            // beside Application.dataPath. Both end in "/ZhouseData".
            get
            {
                string path;
                if (Application.platform == RuntimePlatform.Android ||
                    Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    path = Application.persistentDataPath;
                }
                else
                {
                    path = Application.dataPath + "/../Temp";
                }

                return path + "/ZhouseData";
            }
        }

        public static string UserPath
        {
            get
            {
                // Without a signed-in user, files go under the shared "UserTemp" folder instead of
                // a folder named by the user id.
                var user = AppGlobal.User == null ? "UserTemp" : AppGlobal.User.id;
                return RootPath + "/" + user;
            }
        }

        /// <summary>
        /// Both branches return the input unchanged, so null, empty and other paths all come back
        /// as given.
        /// </summary>
        public static string GetRealLocalPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            return path;
        }

        /// <summary>
        /// Null or empty paths give false without touching the file system.
        /// </summary>
        public static bool ExistFile(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            return File.Exists(GetRealLocalPath(path));
        }

        /// <summary>
        ///     写入直接文件
        /// </summary>
        public static void WriteFile(string path, byte[] data)
        {
            // The parent folder must exist before File.WriteAllBytes runs, because that call does
            // not create folders.
            CreateDirectory(path);
            File.WriteAllBytes(path, data);
        }

        public static void WriteFile(string path, string data)
        {
            CreateDirectory(path);
            File.WriteAllText(path, data);
        }

        public static string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }

        public static byte[] ReadFileBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <summary>
        ///     保存本地文件，自动格式化为Format路径
        /// </summary>
        /// <param name="fileEnum">文件类型</param>
        /// <param name="bytes">文件内容</param>
        /// <returns>
        ///     保存路径
        /// </returns>
        public static string SaveLocalFile(FileEnum fileEnum, byte[] bytes)
        {
            // The folder is the enum name lower-cased, so FileEnum.Thumbnail saves as
            // UserPath/thumbnail/ followed by the timestamp, an underscore, 32 hex digits and
            // ".png".
            var ext = GetFileExt(fileEnum);
            // The zero-padded timestamp is followed by a unique part, so saves in the same second
            // each get a file of their own.
            var path = UserPath + "/" + fileEnum.ToString().ToLower() + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") +
                       "_" + Guid.NewGuid().ToString("N") + ext;
            WriteFile(path, bytes);
            return path;
        }

        /// <summary>
        ///     保存本地文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="bytes">文件内容</param>
        /// <returns>
        ///     保存路径
        /// </returns>
        public static string SaveLocalFile(string path, byte[] bytes)
        {
            var filepath = GetRealLocalPath(path);
            WriteFile(filepath, bytes);
            return filepath;
        }

        /// <summary>
        ///     文件夹不存在则创建文件夹
        /// </summary>
        private static void CreateDirectory(string filePath)
        {
            var dirName = Path.GetDirectoryName(filePath);
            if (dirName != null && !Directory.Exists(dirName))
                Directory.CreateDirectory(dirName);
        }

        /// <summary>
        /// Thumbnail and CopyFigure map to ".png". Any other member gets an empty extension, so its
        /// file name has none.
        /// </summary>
        public static string GetFileExt(FileEnum fileEnum)
        {
            var ext = string.Empty;
            switch (fileEnum)
            {
                case FileEnum.Thumbnail:
                    ext = ".png";
                    break;
                case FileEnum.CopyFigure:
                    ext = ".png";
                    break;
            }

            return ext;
        }

        /// <summary>
        /// Returns the MD5 of the file contents as 32 uppercase hex digits, with the dashes from
        /// BitConverter removed. A missing file gives an empty string.
        /// </summary>
        public static string GetFileMd5(string path)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(fs);
            var result = BitConverter.ToString(hash);
            result = result.Replace("-", string.Empty);
            md5.Clear();
            fs.Close();
            return result;
        }

        /// <summary>
        /// Both hashes are lower-cased before comparing, so "AB12" matches "ab12". A missing file
        /// never matches.
        /// </summary>
        public static bool MatchFileMd5(string path,string md5)
        {
            var result = GetFileMd5(path);
            if (string.IsNullOrEmpty(result))
                return false;
            return result.ToLower().Equals(md5.ToLower());
        }
    }
}
