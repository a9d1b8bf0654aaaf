/*
 * Runs the compression dialog. On open it hides selectors that cannot reduce the current model,
 * binds freshly built option lists and preselects defaults. On confirm, by button or Enter, it
 * hands the selected triangle count and tile size to CompressControl, then closes and opens the
 * block upload view. Closing clears the option lists through the model's Reset.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.BlockUpload;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.CutImage;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.ModelDetail.SelectBar;
using UnityEngine;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.Compress
{
    public class CompressView:ViewBase
    {
        private SelectRect _trisSelectRect;
        private SelectRect _tilSizeSelectRect;

        /// <summary>
        /// Defaults are matched against dictNum, the list index: "0" selects 2000 triangles and "1"
        /// selects 512.
        /// </summary>
        private string _defultTris = "0";
        private string _defultSize = "1";

        protected override void OnOpen()
        {
            _trisSelectRect = this.GetChildComponent<SelectRect>(ViewObj, "Content/Attribute/Group/Surface");
            _tilSizeSelectRect = this.GetChildComponent<SelectRect>(ViewObj, "Content/Attribute/Group/Tiling");
            // Visibility is set first; the option lists must then be built before they are
            // assigned below and before SetDefultData searches them.
            InitCompress();
            CompressControl.Inst.SetCompressAtt();
            _trisSelectRect.AttList = CompressControl.Model.FaceCountSelectRect;
            _tilSizeSelectRect.AttList = CompressControl.Model.SizeSelectRect;
            SetDefultData();
        }

        protected override void OnClose()
        {
            CompressControl.Model.Reset();
        }

        protected override void OnRegistEvent()
        {
            KeyEventListener.Add(KeyEvent.Enter, OnSure);
        }

        protected override void OnRemoveEvent()
        {
            KeyEventListener.Remove(KeyEvent.Enter, OnSure);
        }

        protected override void OnClick(GameObject go)
        {
            switch (go.name)
            {
                case "SureBtn":
                    OnSure();
                    break;
                case "QuitBtn":
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        private void OnSure()
        {
            // A hidden selector still contributes its preselected default.
            CompressControl.Inst.SetModelData(_trisSelectRect.CurModelAttribute.orderNum,_tilSizeSelectRect.CurModelAttribute.orderNum);
            this.Close();
            ViewManager.Inst.OpenView<BlockUploadView>();
        }

        private void InitCompress()
        {
            int faceCount = ModelDetailControl.Model.Preview.ModelInfo.TrisCount;
            int textureSize = ModelDetailControl.Model.Preview.ImageMaxSize;
            // Selectors stay hidden unless the model has more than 2000 triangles or a largest
            // image above 512.
            _trisSelectRect.gameObject.SetActive(faceCount > 2000);
            _tilSizeSelectRect.gameObject.SetActive(textureSize > 512);
        }

        private void SetDefultData()
        {
            // Find returns null when nothing matches, so the defaults must stay valid indices into
            // the lists built by SetCompressAtt.
            var sizeType = CompressControl.Model.SizeSelectRect.data.Find((c) =>
            {
                return c.dictNum.Equals(_defultSize);
            });
            _tilSizeSelectRect.CurModelAttribute = sizeType;
            _tilSizeSelectRect.Text = sizeType.dictValue;

            var trisType = CompressControl.Model.FaceCountSelectRect.data.Find((c) =>
            {
                return c.dictNum.Equals(_defultTris);
            });
            _trisSelectRect.CurModelAttribute = trisType;
            _trisSelectRect.Text = trisType.dictValue;
        }
    }
}
