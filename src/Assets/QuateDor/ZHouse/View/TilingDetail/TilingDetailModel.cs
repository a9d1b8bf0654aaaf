/*
 * Holds the state shared by the tile detail control and view: whether an existing tile is being
 * edited, the file dialog's starting path, which defaults to the folder above the Unity data path,
 * and the tile being edited.
 */
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.TilingDetail
{
    public class TilingDetailModel : ModelBase
    {
        public bool IsUpdate;
        public string ModelDefultPath = Application.dataPath+"/../";
        public TilingBaseData CurTilingData = new TilingBaseData();
        public List<TagData> TagList;
    }
}
