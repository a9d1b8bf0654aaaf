/*
 * Shows the upload-success dialog. On open it takes its model from UploadFinishControl, sets the
 * success text, and shows the add-product button only when the logged-in user has product
 * permission. Closing or finishing also closes the texture detail, model detail and upload views
 * and then refreshes the block list. The add button opens the product editor with the uploaded
 * object's base data.
 */
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.BlockUpload;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Login;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.Product;
using Assets.QuateDor.ZHouse.View.TilingDetail;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.UploadFinish
{
    public class UploadFinishView : ViewBase
    {
        private UploadFinishModel _model;
        private RectTransform _addproduct;
        private RectTransform _finish;

        protected override void OnOpen()
        {
            _model = UploadFinishControl.Model;
            Init();
        }

        private void Init()
        {
            var content = GetChildComponent<Text>(ViewObj, "Content/Image/Text");
            content.text = "上传成功";

            _addproduct = GetChildComponent<RectTransform>(ViewObj, "Content/BtnAdd");
            _finish = GetChildComponent<RectTransform>(ViewObj, "Content/BtnFinish");

            _addproduct.gameObject.SetActive(ControlBase<LoginControl, LoginModel>.Model.ProductPermission.Value);

            // Without the add button, only the finish button is moved, to anchored x 0.
            if (!ControlBase<LoginControl, LoginModel>.Model.ProductPermission.Value)
            {
                _finish.SetAnchoredPosX(0);
            }
        }

        protected override void OnClick(GameObject go)
        {
            // The close button and the finish button share one path, so either one also closes the
            // related upload views and reloads the block list.
            if (go.name == "BtnClose" || go.name == "BtnFinish")
            {
                Close();
                ViewManager.Inst.CloseView<TilingDetailView>();
                ViewManager.Inst.CloseView<ModelDetailView>();
                ViewManager.Inst.CloseView<BlockUploadView>();
                BlockListControl.Model.GetChildList(string.Empty, true);
            }
            else if (go.name == "BtnAdd")
            {
                // The add button leaves this dialog open, so it is still there after the product
                // editor is dismissed.
                ProductControl.Inst.OpenView(_model.BaseData, true, null);
            }
        }
    }
}
