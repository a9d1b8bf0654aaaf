/*
 * Holds the state that ModelDetailControl and ModelDetailView share for one model-detail session:
 * the record being edited, the upload metrics, the preview, the thumbnail and the attribute option
 * lists keyed by dictionary type. Reset, which the view calls on close, clears the thumbnail and
 * upload metrics but keeps CurBaseData, IsUpdate and the loaded option lists.
 */
namespace Assets.QuateDor.ZHouse.View.ModelDetail
{
    using Common;
    using Model;
    using System.Collections.Generic;
    using UnityEngine;
    using View.Code;

    public class ModelDetailModel : ModelBase
    {
        public string ModelDefultPath;
        public List<string> ModelAttKeys;
        public readonly List<string> LightingBlockType;
        public Dictionary<string, ModelAttTypeList> ModelAttTypes;
        public BlockBaseData CurBaseData;
        public ModelData CurModelData;
        public ModelPreview Preview;
        public bool IsSetThumbnail;
        public Texture2D Thumbnail;
        public bool IsUpdate;

        public ModelDetailModel()
        {
            // The default folder for the file dialog is one level above Application.dataPath.
            ModelDefultPath = Application.dataPath + "/..";
            // An entry's position is the numeric value of ModelAttributeType used by
            // GetAttListByType, so entries must stay in that order. Empty strings hold places for
            // attributes that have no option list.
            ModelAttKeys = new List<string>
            {
                string.Empty, string.Empty,"GJBJSXLX","CD",string.Empty,string.Empty,string.Empty,string.Empty
                ,"GJJLLX","GJZXLX","GJXZLX","GJCXLX","GJXFLX","DG"
            };
            // Third-level category codes whose blocks keep their lighting type; SetLightingType
            // zeroes it for any other code.
            LightingBlockType = new List<string>
            {
                "1102","1103","1104","1106","1107","1108","1113","2110","2118","1309"
            };
            ModelAttTypes = new Dictionary<string, ModelAttTypeList>();
            CurModelData = new ModelData();
        }

        public override void Reset()
        {
            IsSetThumbnail = false;
            Thumbnail = null;
            CurModelData = new ModelData();
        }

    }

    /// <summary>
    /// Upload metrics for the current model. Size starts at 512, and the no-compression path in
    /// NextStepClick sets it to 512 again.
    /// </summary>
    public class ModelData
    {
        public int Size = 512;
        public string Path;  //路径
        public int FaceCount;  //面数
        public float FacePercent;// 压缩后的面数比
        public int TextureMemory;  //贴图大小
        public string Category;  // 所属家装&所属产品
    }
}
