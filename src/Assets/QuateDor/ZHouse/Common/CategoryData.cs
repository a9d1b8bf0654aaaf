using System;
using System.Collections.Generic;

namespace Assets.QuateDor.ZHouse.Common
{
    /// <summary>
    /// A category tree root as answered by RequestCategory, one fixed-depth class per level.
    /// </summary>
    [Serializable]
    public class FirstCategoryData
    {
        public string id;
        public string code;
        public string name;
        public List<SecondCategoryData> childrenModelCategoryDTOList;
    }

    [Serializable]
    public class SecondCategoryData
    {
        public string id;
        public string code;
        public string name;
        public List<ThirdCategoryData> childrenModelCategoryDTOList;
    }

    /// <summary>
    /// A leaf category; its id becomes an item's categoryId.
    /// </summary>
    [Serializable]
    public class ThirdCategoryData
    {
        public string id;
        public string code;
        public string name;
    }
}
