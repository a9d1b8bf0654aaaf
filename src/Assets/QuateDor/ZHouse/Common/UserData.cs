using System;
using System.Collections.Generic;

namespace Assets.QuateDor.ZHouse.Common
{
    /// <summary>
    /// The user's profile inside the chosen company, answered by EntUser.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        public string id;
        public string passportId;
        public string companyId;
        public string cityId;
        public string phone;
        public string headPortrait;
    }

    /// <summary>
    /// One company membership of the account; id is sent back as userId to EntUser.
    /// </summary>
    [Serializable]
    public class EntData
    {
        public string id;
        public string companyName;
        public string companyType;
        public string headPortrait;
    }

    [Serializable]
    public class EntLoginRequest
    {
        public string account;
        public string password;
    }

    [Serializable]
    public class EntLoginResponse
    {
        public List<EntData> userEntResponseList;
    }

    [Serializable]
    public class EntUserRequest
    {
        public string userId;
        public string companyType;
        public string source;
        public string ip;
        public string deviceId;
        public string deviceInfo;
        public string appVersion;
    }
}
