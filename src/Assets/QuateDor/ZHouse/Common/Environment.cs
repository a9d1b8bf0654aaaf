/*
 * Declares enums for a key event, the server type (develop, debug, release) and the run device
 * (iPad, iOS, Android).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.QuateDor.ZHouse.Common;

namespace Assets.QuateDor.ZHouse.Common
{
    public enum KeyEvent
    {
        Enter
    }

    public enum ServerType
    {
        Develop,
        Debug,
        Release
    }

    public enum RunDevice
    {
        Ipad,
        Ios,
        Android
    }
}
