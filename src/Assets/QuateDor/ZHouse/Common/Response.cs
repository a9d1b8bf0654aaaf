using System;

namespace Assets.QuateDor.ZHouse.Common
{
    /// <summary>
    /// The main API's answer around its data, read with JsonUtility.
    /// </summary>
    [Serializable]
    public class Response<T>
    {
        public bool success;
        public int code;
        public string message;
        public T data;
    }
}
