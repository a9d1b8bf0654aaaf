/*
 * Holds the state texts shown under the upload progress bar, one per upload step.
 */
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.BlockUpload
{
    public class BlockUploadModel : ModelBase
    {
        public List<string> StateList;

        public BlockUploadModel()
        {
            // Indexes 0–4 match the step indexes the upload view passes to `SetUpStates`, which
            // reads `StateList[index]`, so the list needs at least five entries.
            StateList = new List<string>
            {
                "创建任务...",
                "上传模型中...",
                "处理模型中...",
                "正在上传服务器...",
                "完成"
            };
        }
    }
}
