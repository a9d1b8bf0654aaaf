/*
 * Turns the compression model's number lists into selectable options and writes the confirmed
 * choice onto the model detail data. CompressView calls SetCompressAtt when it opens to bind its
 * selectors, then passes both selected orderNum values to SetModelData on confirm.
 */
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.BlockUpload;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.Tip;

namespace Assets.QuateDor.ZHouse.View.Compress
{
    public class CompressControl : ControlBase<CompressControl, CompressModel>
    {
        /// <summary>
        /// Each entry's dictNum is its list index as text, which is what the view's defaults match
        /// on; TrisTypes[1] becomes dictNum "1", label "3000", orderNum 3000.
        /// </summary>
        public void SetCompressAtt()
        {
            var attList = new ModelAttTypeList();
            var typeList = new List<ModelAttType>();
            var list = Model.TrisTypes;
            for (int i = 0; i < list.Count; i++)
            {
                var option = new ModelAttType();
                option.dictNum = i.ToString();
                option.dictValue = list[i].ToString();
                option.orderNum = list[i];
                typeList.Add(option);
            }
            attList.data = typeList;
            Model.FaceCountSelectRect = attList;

            var sizeDictList = new ModelAttTypeList();
            var sizeOptions = new List<ModelAttType>();
            var sizeList = Model.TilSizeTypes;

            for (int i = 0; i < sizeList.Count; i++)
            {
                var option = new ModelAttType();
                option.dictNum = i.ToString();
                // Tile sizes are labelled as squares, for example "256*256".
                option.dictValue = sizeList[i] + "*" + sizeList[i];
                option.orderNum = sizeList[i];
                sizeOptions.Add(option);
            }
            sizeDictList.data = sizeOptions;
            Model.SizeSelectRect = sizeDictList;
        }

        /// <summary>
        /// Only the target's ratio to the preview's triangle count is stored: a target of 3000 on a
        /// 12000-triangle model gives FacePercent 25, while FaceCount keeps 12000.
        /// </summary>
        public void SetModelData(int trisCount, int textureSize = 512)
        {
            
            int faceCount = ModelDetailControl.Model.Preview.ModelInfo.TrisCount;
            int textureMemory = ModelDetailControl.Model.Preview.ModelInfo.GetTextureMemory();
            float facePer = trisCount * 1.0f / faceCount;
            ModelDetailControl.Model.CurModelData.FacePercent = facePer * 100;
            ModelDetailControl.Model.CurModelData.TextureMemory = textureMemory;
            ModelDetailControl.Model.CurModelData.FaceCount = faceCount;
            ModelDetailControl.Model.CurModelData.Size = textureSize;

        }

    }
}
