/*
 * A screen for creating or editing a tile. It shows the current image fitted into a fixed box, and
 * lets the user pick, crop and then upload an image together with the attribute data. It can also
 * request a preview render with a chosen material. While a render runs, the server status is
 * polled once a second and a progress bar eases toward a target that creeps up to 99 until the
 * server reports success. _isCutImage decides whether an upload sends a new image or only the
 * data, and _renderSuccess decides whether the rendered image is fetched when a render ends.
 */
using System;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.CutImage;
using Assets.QuateDor.ZHouse.View.Example;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.Tip;
using Assets.QuateDor.ZHouse.View.UploadFinish;

using Assets.QuateDor.ZHouse.View.Code;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;


namespace Assets.QuateDor.ZHouse.View.TilingDetail
{
    public class TilingDetailView : ViewBase
    {
        private RectTransform _content;
        private RectTransform _upView;
        private RawImage _image;
        /// <summary>
        /// Set for the whole upload so that a second click shows a tip instead of starting a
        /// parallel upload.
        /// </summary>
        private bool _isUploading;
        private Texture2D _curTexture;
        private Transform _emptyTip;
        /// <summary>
        /// True only after a crop in this opening. UploadTiling then re-uploads the image;
        /// otherwise the tile's existing image URLs are saved as they are.
        /// </summary>
        private bool _isCutImage;
        private GameObject _toolButtons;
        private TilingAttribute _attribute;
        //渲染相关
        private GameObject _btnRender;
        private RawImage _render;
        private GameObject _progress;
        private Text _txProgress;
        private Image _imgProgress;
        /// <summary>
        /// The selected material code, starting from the tile's materialBallCode; it is compared on
        /// each selection to ignore repeats.
        /// </summary>
        private string _matCode;
        private bool _rendering;
        /// <summary>
        /// _curProgress is the displayed percentage and _targetProgress the value it eases toward;
        /// _renderTime counts seconds since the last status poll.
        /// </summary>
        private float _curProgress;
        private float _targetProgress;
        private float _renderTime;
        private bool _renderSuccess;
        protected override void OnOpen()
        {
            InitObj();
            var data = TilingDetailControl.Model.CurTilingData;
            // New tiles have no pathUrl, so the view starts with the empty tip visible and no
            // _curTexture.
            if (!string.IsNullOrEmpty(data.pathUrl))
            {
                ResourceManager.LoadTexture(data.pathUrl, UpdateImage);
            }
            // Reset so that an image loaded from the server is not re-uploaded unless the user
            // crops a new one.
            _isCutImage = false;
            InitTools();
            InitRender();
        }

        private void InitObj()
        {
            _content = GetChildComponent<RectTransform>(ViewObj, "Content");
            _upView = GetChildComponent<RectTransform>(_content.gameObject, "UpExampleView");
            _emptyTip = GetChildComponent<Transform>(_upView.gameObject, "Emptyicon");
            _image = GetChildComponent<RawImage>(_upView.gameObject, "Content/Render");
            var attribute = _content.Find("Attribute").gameObject;
            var data = TilingDetailControl.Model.CurTilingData;
            _matCode = data.materialBallCode;
            _attribute = new TilingAttribute(attribute, data)
            {
                OnSelectMat = OnSelectMat
            };
        }

        protected override void OnClick(GameObject go)
        {
            switch (go.name)
            {
                case "UpBtn":
                    TilingDetailControl.Inst.OpenFile(OnOpenFile);
                    break;
                case "BtnCancel":
                    Close();
                    break;
                case "ShowTipBtn":
                    ViewManager.Inst.OpenView<ExampleView>();
                    break;
                case "BtnStep":
                    UploadTiling();
                    break;
                case "BtnRender":
                    StartRender();
                    break;
            }
        }

        protected override void OnClose()
        {
            _attribute.Dispose();
            // Stops the per-frame polling in case the view closes while a render is running.
            Timers.Inst.Remove(UpdateRender);
        }

        #region 效果图
        private void InitRender()
        {
            var render = ViewObj.transform.Find("Content/Render").gameObject;
            _btnRender = render.transform.Find("BtnRender").gameObject;
            _progress = render.transform.Find("Progress").gameObject;
            _txProgress = GetChildComponent<Text>(_progress, "Text");
            _imgProgress = GetChildComponent<Image>(_progress, "Slider/Progress");
            _render = GetChildComponent<RawImage>(render, "Image");
        }

        /// <summary>
        /// Choosing a new material discards the previous render result and calls FinishRender. That
        /// stops any running poll and shows the render button again; no image is fetched, because
        /// _renderSuccess was just cleared.
        /// </summary>
        private void OnSelectMat(string code)
        {
            if (_matCode != null && _matCode == code)
            {
                //重复选一样的来渲染
                return;
            }
            _matCode = code;
            #region 渲染
            //重置状态
            _render.texture = null;
            _renderSuccess = false;
            FinishRender();
            #endregion
        }

        private void SetRenderProgress(float progress)
        {
            _txProgress.text = progress.ToString("0") + "%";
            // The bar is 1.6 units wide per percent, so 160 at 100.
            _imgProgress.rectTransform.SetSizeDeltaX(1.6f * progress);
            // This equality holds because UpdateRender snaps values near or above 100 to exactly
            // 100.
            if (progress.Equals(100))
            {
                FinishRender();
            }
        }

        private void FinishRender()
        {
            // _rendering is cleared before SetRenderStatus so the progress panel hides and the
            // button state updates in the same call.
            _rendering = false;
            SetRenderStatus();
            Timers.Inst.Remove(UpdateRender);
            GetRenderImage();
        }

        private void SetRenderStatus()
        {
            _progress.SetActive(_rendering);
            // The button is hidden while rendering and after a success; only a new material
            // selection, which clears _renderSuccess, brings it back.
            _btnRender.SetActive(!_rendering && !_renderSuccess);
        }

        private void StartRender()
        {
            if (!ExistTexture()) return;
            if (string.IsNullOrEmpty(_matCode))
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("请先选择材质");
                return;   
            }

            // The state reset and the start of polling happen inside the callback given to
            // RequestRenderImg, not at the click.
            RenderServer.RequestRenderImg(_curTexture, _matCode, () =>
            {
                _rendering = true;
                _curProgress = 0;
                _targetProgress = 0;
                _renderTime = 0;
                _renderSuccess = false;
                SetRenderProgress(0);
                SetRenderStatus();
                Timers.Inst.AddUpdate(UpdateRender);
            });
        }

        private void GetRenderImage()
        {
            if (!_renderSuccess) return;
            RenderServer.GetRenderImage((tex) =>
            {
                _render.texture = tex;
            });
        }

        private void RequestRenderResult()
        {
            RenderServer.RequestTaskStatus((result) =>
            {
                // A status of 1 means success and -1 means failure; any other value changes
                // nothing, so polling continues on the next second.
                if (result == 1)
                {
                    //渲染成功
                    _targetProgress = 100;
                    _renderSuccess = true;
                }
                else if (result == -1)
                {
                    //失败
                    _renderSuccess = false;
                    FinishRender();
                    ViewManager.Inst.OpenView<TipView>().InitShow("渲染失败");
                }
            });
        }

        /// <summary>
        /// Polls the server each time more than one second has passed. Each frame it moves
        /// _curProgress a fraction deltaTime*10 of the gap, about a sixth at 60 fps. The target
        /// grows by 5 per second and is held at 99 until success. After success the target passes
        /// 100, so the displayed value ends at or above 100 and snaps to 100, which ends the
        /// render.
        /// </summary>
        private void UpdateRender(object o)
        {
            _renderTime += Time.deltaTime;
            if (_renderTime > 1)
            {
                RequestRenderResult();
                _renderTime = 0;
            }
            _curProgress = Mathf.Lerp(_curProgress, _targetProgress, Time.deltaTime * 10);
            _targetProgress += Time.deltaTime * 5;
            if (!_renderSuccess && _targetProgress > 99) 
                _targetProgress = 99;
            if ((100 - _curProgress) < 0.1f)
                _curProgress = 100;
            SetRenderProgress(_curProgress);
        }

        #endregion

        #region 工具栏
        /// <summary>
        /// 显示更多工具
        /// </summary>
        private void InitTools()
        {
            var go = ViewObj.transform.Find("Content/Tool").gameObject;
            var btnMore = go.transform.Find("MoreTool").gameObject;
            _toolButtons = go.transform.Find("Buttons").gameObject;
            // Clicking while the buttons are visible passes false, which does nothing here; they
            // are hidden through ClickHide, with which they are registered when shown.
            btnMore.Get<ClickListener>().OnClick = (go2 => ShowMoreTools(!_toolButtons.activeSelf));

            var btnTiling = _toolButtons.transform.Find("BtnTilingTool").gameObject;
            btnTiling.Get<ClickListener>().OnClick = (go2 =>
            {
                // Each tool button triggers ClickHide before opening an external page in the
                // browser.
                ClickHide.Inst.Trigger();
                Application.OpenURL("https://pan.baidu.com/s/1eSy38dk");
            }); //打开贴图编辑器网站
            var btnScanning = _toolButtons.transform.Find("BtnScanningTool").gameObject;
            btnScanning.Get<ClickListener>().OnClick = (go2 =>
            {
                ClickHide.Inst.Trigger();
                Application.OpenURL("https://www.camscanner.com/user/login");
            });  //打开图片扫描器网站
        }

        private void ShowMoreTools(bool show)
        {
            if (show)
            {
                ClickHide.Inst.AddHide(_toolButtons);
                _toolButtons.SetActive(true);
            }
        }
        #endregion

        /// <summary>
        /// Returns false and shows a tip when no image has been loaded or cropped yet.
        /// </summary>
        private bool ExistTexture()
        {
            if (_curTexture == null)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("请先上传贴图");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: an image exists, the attributes return data (null stops silently
        /// here), and no upload is running. The finish callback reads IsUpdate from the model at
        /// finish time, while isUpdate is captured at the start.
        /// </summary>
        private void UploadTiling()
        {
            if (!ExistTexture()) return;
            var data = _attribute.GetData();
            if (data == null) return;
            if (_isUploading)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("正在上传,请稍等");
                return;
            }

            _isUploading = true;
            var isUpdate = TilingDetailControl.Model.IsUpdate;
            ViewManager.Inst.OpenView<LoadingView>().InitContent("上传中");
            Action<String,TilingBaseData> onUploadFinish = (error, tilingBaseData) =>
            {
                _isUploading = false;
                ViewManager.Inst.CloseView<LoadingView>();
                if (!string.IsNullOrEmpty(error))
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow(error);
                    return;
                }

                if (TilingDetailControl.Model.IsUpdate)
                {
                    Close();
                    // The list is refreshed only after an update; a new tile goes to the
                    // upload-finish view instead.
                    BlockListControl.Model.GetChildList(string.Empty, true); //刷新砖块列表
                    ViewManager.Inst.OpenView<TipView>().InitShow("更新成功");
                    return;
                }

                UploadFinishControl.Inst.OpenView(tilingBaseData);
            };

            // Only a newly cropped image goes through the control's upload chain, which also fills
            // the image URLs and the icon on data.
            if (_isCutImage)
            {
                TilingDetailControl.Inst.AddOrUpdateTiling(_curTexture, data, onUploadFinish, isUpdate);
                return;
            }
            BlockServer.AddOrUpdateTiling(data, onUploadFinish, isUpdate);
        }

        private void OnOpenFile(string path)
        {
            var file = new FileInfo(path);
            if (!file.Exists)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("文件不存在");
                return;
            }
            // The limit is 20*1024*1024 = 20,971,520 bytes and is checked before any loading
            // starts.
            if (file.Length>20*1024*1024)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("上传文件限制20M以内，请重新选择");
                return;   
            }
            ViewManager.Inst.OpenView<LoadingView>();
            TilingDetailControl.Inst.GetTexture(path, texture =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                // The loaded image always goes through the crop view; only the crop result is
                // shown and marked for upload.
                CutImageControl.Inst.OpenView(texture, OnCutImage);
            });
        }

        private void OnCutImage(Texture2D texture)
        {
            if (texture == null) return;
            _isCutImage = true;
            UpdateImage(texture);
            // The attributes take the crop's width and height from the crop model.
            _attribute.SetSize(CutImageControl.Model.Width, CutImageControl.Model.Height);
        }

        /// <summary>
        /// Fits the image into a 458x298 box while keeping its aspect ratio. A 1000x500 image
        /// (aspect 2, above 458/298 ≈ 1.54) becomes 458x229. A 300x600 image (aspect 0.5) becomes
        /// 149x298.
        /// </summary>
        private void UpdateImage(Texture2D texture)
        {
            _image.texture = texture;
            _curTexture = texture;
            var aspect = ((float) texture.width) / texture.height;
            var size = new Vector2(458, 298);   //显示图容器大小
            var boxAspect = size.x / size.y;
            if (aspect > boxAspect)
                _image.SetSizeDelta(size.x, size.x / aspect);
            else
                _image.SetSizeDelta(size.y * aspect, size.y);   //显示图大小
            _emptyTip.gameObject.SetActive(false);
        }
    }
}
