/*
 * Reads and writes a few user settings through Unity's PlayerPrefs under fixed keys. Each setter
 * saves at once, so a value is kept even if the program stops without a normal exit.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Unity.Common
{
    /// <summary>
    /// The values the tool keeps between runs; an unset string reads as "".
    /// </summary>
    public static class PlayerPrefsData
    {
        /// <summary>
        /// Changing any of these key strings makes values stored earlier unreachable.
        /// </summary>
        private const string LoginInfoKey = "ModelLoginInfo";
        private const string RemenberKey = "RemenberState";
        private const string OpenFileKey = "OpenFilePath";
        private const string TilingFileKey = "TilingFilePath";

        public static string GetModelLoginInfo()
        {
            return PlayerPrefs.GetString(LoginInfoKey, "");
        }

        public static void SetModelLoginInfo(string value)
        {
            // Null is stored as an empty string.
            PlayerPrefs.SetString(LoginInfoKey, value ?? "");
            PlayerPrefs.Save();
        }

        public static bool GetRemenberState()
        {
            // Stored as 1 or 0. Any other stored number, or no value at all, reads as false.
            return PlayerPrefs.GetInt(RemenberKey, 0) == 1;
        }

        public static void SetRemenberState(bool state)
        {
            PlayerPrefs.SetInt(RemenberKey, state ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static string GetOpenFilePath()
        {
            return PlayerPrefs.GetString(OpenFileKey, "");
        }

        public static void SetOpenFilePath(string path)
        {
            PlayerPrefs.SetString(OpenFileKey, path ?? "");
            PlayerPrefs.Save();
        }

        public static string GetTilingFilePath()
        {
            return PlayerPrefs.GetString(TilingFileKey, "");
        }

        public static void SetTilingFilePath(string path)
        {
            PlayerPrefs.SetString(TilingFileKey, path ?? "");
            PlayerPrefs.Save();
        }
    }
}
