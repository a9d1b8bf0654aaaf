/*
 * Shows a model in a thumbnail scene that renders to a texture, lets the user frame it, and
 * captures the result through AdjustTextureControl. Opening loads the thumbnail prefab, places a
 * copy of the preview model in it, replaces "_trans" materials with glass, and sets the guide
 * mask. Closing destroys the prefab instance and the render texture. When the model's hide flag is
 * set, the capture happens during opening and the view closes itself without waiting for a click.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.Model;
using Assets.QuateDor.ZHouse.View.Code;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuateDor.ZHouse.View.AdjustTexture
{
    public class AdjustTextureView : ViewBase
    {
        public AdjustTextureView() : base(ViewLayer.Middle)
        {
        }

        private Transform _content;
        private RawImage _render;
        private GameObject _thumbObj;
        private Camera _camera;
        private RenderTexture _renderTexture;
        private MaskGuid _maskGuid;
        private RectTransform _target;

        protected override void OnOpen()
        {
            _content = GetChildComponent<Transform>(ViewObj, "Content");
            _render = GetChildComponent<RawImage>(_content.gameObject, "Render");
            _maskGuid = GetChildComponent<MaskGuid>(_content.gameObject, "RenderBg");
            _target = GetChildComponent<RectTransform>(_maskGuid.gameObject, "Target");
            InitThumbnail();
            SetGuideMask();
        }

        protected override void OnShow()
        {
        }

        protected override void OnClose()
        {
            if (_thumbObj != null)
            {
                Object.Destroy(_thumbObj);
            }

            _thumbObj = null;
            if (_renderTexture != null)
            {
                Object.Destroy(_renderTexture);
            }
        }

        protected override void OnClick(GameObject go)
        {
            switch (go.name)
            {
                case "CloseBtn":
                    Close();
                    break;
                case "MakeSureBtn":
                    // The capture rect is the RawImage's size in UI units, placed at the origin.
                    Rect rect = new Rect(0, 0, _render.rectTransform.rect.width, _render.rectTransform.rect.height);
                    AdjustTextureControl.Inst.GetImage(_camera, rect);
                    Close();
                    break;
            }
        }

        protected override void OnRegistEvent()
        {
        }

        protected override void OnRemoveEvent()
        {
        }

        private void SetGuideMask()
        {
            // The mask's own size is sent as the screen size, and the Target rect becomes the
            // hole. A single-argument call binds to the overload that uses Target's
            // anchoredPosition.
            _maskGuid.SetScreenSize(_maskGuid.GetRectrf().sizeDelta);
            _maskGuid.SetMask(_target);
        }

        private void InitThumbnail()
        {
            if (_thumbObj != null)
            {
                Object.Destroy(_thumbObj);
            }

            _thumbObj = ResourceManager.LoadPrefabs("ModelThumbnail");
            _camera = GetChildComponent<Camera>(_thumbObj, "Camera");

            // The camera is reset before the distance is set from the model size, so each opening
            // starts from the same camera state.
            var cameraCtrl = _camera.GetComponent<House3D.Camera3D.Camera3DCtrl>();
            cameraCtrl.ResetPosition();
            ModelPreview modelPreview = AdjustTextureControl.Model.Preview;
            cameraCtrl.SetDistance(modelPreview.ModelInfo.Size, true);

            // This 470x550 target matches the default ImageRect. The RawImage displays it, and
            // dragging on that image is wired to the camera controller.
            _renderTexture = new RenderTexture(470, 550, 0, RenderTextureFormat.ARGB32) { antiAliasing = 2 };
            _camera.targetTexture = _renderTexture;
            _render.texture = _renderTexture;
            cameraCtrl.SetDragImage(_render.gameObject);

            // A copy is placed so the original preview model stays untouched; the copy is
            // destroyed together with the thumbnail prefab on close.
            GameObject go = Object.Instantiate(modelPreview.ModelInfo.Model);
            go.SetParent(_thumbObj);
            go.SetLayer(LayerConfig.Thumbnail);
            go.ResetPos();
            float sizeY = modelPreview.ModelInfo.Size.y;
            // The vertical offset depends on axis type: Bottom lifts by half the height, Back by
            // the full height, and any other type stays at 0. For a height of 2 that gives 1, 2 or
            // 0.
            float yPos = modelPreview.AxistType == (int)AxisType.Bottom
                ? sizeY * 0.5f
                : modelPreview.AxistType == (int)AxisType.Back ? sizeY : 0;

            go.SetLocalPosY(yPos);
            SetObjMaterial(go);
            if (AdjustTextureControl.Model.NeedHideview)
            {
                Rect rect = new Rect(0, 0, _render.rectTransform.rect.width, _render.rectTransform.rect.height);
                AdjustTextureControl.Inst.GetImage(_camera, rect);
                Close();
            }

        }

        private void SetObjMaterial(GameObject obj)
        {
            // Any material whose name contains "_trans" is replaced by the Glass asset and the
            // others stay at their index. Renderers with no such material are skipped.
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                List<int> transIndices = new List<int>();
                int length = renderer.materials.Length;
                for (int i = 0; i < length; i++)
                {
                    Material meterial = renderer.materials[i];
                    if (meterial.name.Contains("_trans"))
                    {
                        transIndices.Add(i);
                    }
                }

                if (transIndices.Count <= 0)
                    continue;

                // Indices are collected first so the replacement array can be built in one pass
                // and assigned as a whole, because materials is set as a complete array.
                Material[] newMeterial = new Material[length];
                for (int i = 0; i < length; i++)
                {
                    newMeterial[i] = transIndices.Contains(i) ? ResourceManager.LoadAsset<Material>("Glass") : renderer.materials[i];
                }

                renderer.materials = newMeterial;
            }


        }
    }
}
