using UnityEngine;

namespace Assets.QuateDor.ZHouse.Common
{
    /// <summary>
    /// Session state shared by every view: the user chosen at login (null before login) and the
    /// reference resolution the UI is laid out for.
    /// </summary>
    public static class AppGlobal
    {
        public static UserInfo User { get; set; }

        /// <summary>
        /// The logged-in user's id, or null before login.
        /// </summary>
        public static string UserId
        {
            get { return User?.id; }
        }

        public static Vector2 Resolution = new Vector2(1920, 1080);
    }
}
