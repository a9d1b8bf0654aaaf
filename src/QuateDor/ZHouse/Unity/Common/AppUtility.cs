using UnityEngine;

namespace QuateDor.ZHouse.Unity.Common
{
    public static class AppUtility
    {
        /// <summary>
        /// True only when the server's dotted version is newer than Application.version; parts
        /// are compared as numbers, a missing or unreadable part counts as 0.
        /// </summary>
        public static bool IsNewVersion(string serverVersion)
        {
            if (string.IsNullOrEmpty(serverVersion))
                return false;
            var server = serverVersion.Trim().Split('.');
            var local = (Application.version ?? "").Trim().Split('.');
            int count = Mathf.Max(server.Length, local.Length);
            for (int i = 0; i < count; i++)
            {
                int s = PartAt(server, i);
                int l = PartAt(local, i);
                if (s != l)
                    return s > l;
            }
            return false;
        }

        private static int PartAt(string[] parts, int i)
        {
            int value;
            if (i < parts.Length && int.TryParse(parts[i].Trim(), out value))
                return value;
            return 0;
        }

        /// <summary>
        /// Fits the size inside a limit x limit square keeping its aspect: 2048x1024 in 512 gives
        /// 512x256.
        /// </summary>
        public static Vector2 GetMatchSize(Vector2 size, float limit)
        {
            if (size.x <= 0 || size.y <= 0)
                return size;
            if (size.x >= size.y)
                return new Vector2(limit, size.y * limit / size.x);
            return new Vector2(size.x * limit / size.y, limit);
        }

        public static Vector2 GetMatchSize(int width, int height, float limit)
        {
            return GetMatchSize(new Vector2(width, height), limit);
        }

        /// <summary>
        /// True when the text holds a CJK character; false for null or "".
        /// </summary>
        public static bool IncludeChinese(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (var c in text)
            {
                if ((c >= '\u4e00' && c <= '\u9fff') || (c >= '\u3400' && c <= '\u4dbf') ||
                    (c >= '\uf900' && c <= '\ufaff') || (c >= '\u3000' && c <= '\u303f') ||
                    (c >= '\uff00' && c <= '\uffef'))
                    return true;
            }
            return false;
        }
    }
}
