/*
 * Uploads a block's base data to the server, first uploading the current thumbnail when one is set
 * and storing its returned path as the icon. A loading view stays open across both requests and is
 * closed in each callback. If the thumbnail upload fails, the block request is never sent and
 * `complete` is not called.
 */
using System;

using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.UploadFinish;
using Assets.QuateDor.ZHouse.View.Tip;
using Assets.QuateDor.ZHouse.Server.Exo;
using Assets.QuateDor.ZHouse.View.Loading;

using UnityEngine;

using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.BlockUpload
{
    public class BlockUploadControl : ControlBase<BlockUploadControl, BlockUploadModel>
    {
        public BlockUploadControl()
        {
        }

        public void UploadModel(string uuid, BlockBaseData basedata, Action<string, BlockBaseData> complete, bool isUpdate)
        {
            ViewManager.Inst.OpenView<LoadingView>().InitContent("上传中");

            // Deferred so that the same step can run directly or after the thumbnail upload. The
            // lighting type is applied just before the request, so it reflects the detail model's
            // state at that moment.
            Action upload = () =>
            {
                // 打光类型
                basedata = ModelDetailControl.Inst.SetLightingType(basedata);
                BlockServer.AddOrUpdateBlock(basedata, (msg, data) =>
                {
                    ViewManager.Inst.CloseView<LoadingView>();
                    if (complete != null)
                    {
                        complete(msg, data);
                    }
                }, isUpdate);
            };
            // With no thumbnail set, the icon field is left as it is and the block is sent
            // straight away.
            if (!ModelDetailControl.Model.IsSetThumbnail)
            {
                upload();
                return;
            }
            // 先上传图片
            var texture = ModelDetailControl.Model.Thumbnail;
            var param = new ImageParam(uuid, texture, "png") { Category = basedata.GetCategory() };
            UploadServer.RequestUploadImg(param, path =>
            {
                // An empty path counts as failure: the loading view closes, a tip is shown, and
                // the caller is never notified.
                if (string.IsNullOrEmpty(path))
                {
                    ViewManager.Inst.CloseView<LoadingView>();
                    ViewManager.Inst.OpenView<TipView>().InitShow("上传缩略图失败");
                    return;
                }
                // Only on success is the upload step run, with the new image path as the icon.
                basedata.icon = path;
                upload();
            });

        }
    }
}
