/*
 * The model-detail window. On open it looks up its UI parts, creates a ModelPreview from a prefab
 * that renders into a RawImage, and builds the attribute panel from Model.CurBaseData.
 * ModelAttribute events drive the preview's distance, axis and orientation, and thumbnails that
 * arrive are shown and stored in the shared model. The next-step button or Enter validates the
 * input, then sends FBX models to the compression check and uploads other models directly. Closing
 * resets the shared model and destroys the preview object.
 */
namespace Assets.QuateDor.ZHouse.View.ModelDetail
{
    using System;
    using System.IO;
    using UnityEngine;
    using UnityEngine.UI;
    using Assets.QuateDor.ZHouse.Common;
    using Assets.QuateDor.ZHouse.House3D.Camera3D;
    using Assets.QuateDor.ZHouse.Manager;
    using Assets.QuateDor.ZHouse.Model;
    using Assets.QuateDor.ZHouse.View.AdjustTexture;
    using Assets.QuateDor.ZHouse.View.BlockList;
    using Assets.QuateDor.ZHouse.View.Code;
    using Assets.QuateDor.ZHouse.View.Example;
    using Assets.QuateDor.ZHouse.View.MsgBox;
    using Assets.QuateDor.ZHouse.View.Tip;
    using global::QuateDor.ZHouse.Unity.Common;
    using global::QuateDor.ZHouse.Unity.Http;
    using global::QuateDor.ZHouse.Unity.Managers;

    public class ModelDetailView : ViewBase
    {
        private RectTransform _viewContent;
        private RectTransform _upView;
        private ModelPreview _preview;
        private RawImage _render;
        private Transform _modelAtt;
        private Transform _emptyTip;
        private Image _thumbnail;
        private Transform _upTools;
        private Toggle _showHouse;
        private Toggle _showCube;
        private ModelAttribute _modelAttribute;
        /// <summary>
        /// The last chosen distance type and value are cached so that editing either one resends
        /// both to the preview.
        /// </summary>
        private int _distanceType;
        private int _distance;
        private float _contentHeight;
        private Button _adjusBtn;
        /// <summary>
        /// Tints for the adjust button's background and label: grey while disabled, orange while
        /// active.
        /// </summary>
        private readonly Color32 _colorDisable = new Color32(153, 153, 153, 255);
        private readonly Color32 _colorActive = new Color32(243, 107, 27, 255);


        private void InitObj()
        {
            _viewContent = this.GetChildComponent<RectTransform>(ViewObj, "Content");
            _modelAtt = this.GetChildComponent<Transform>(_viewContent.gameObject, "Attribute/Scroll View/Viewport/Content");
            _upView = this.GetChildComponent<RectTransform>(_viewContent.gameObject, "UpExampleView");
            _upTools = this.GetChildComponent<Transform>(_upView.gameObject, "Tools");
            _showHouse = this.GetChildComponent<Toggle>(_upTools.gameObject, "ShowHouse");
            _showCube = this.GetChildComponent<Toggle>(_upTools.gameObject, "ShowCube");
            _emptyTip = this.GetChildComponent<Transform>(_upView.gameObject, "Emptyicon");
            _preview = ResourceManager.LoadPrefabs("ModelPreview").GetComponent<ModelPreview>();
            _render = this.GetChildComponent<RawImage>(_upView.gameObject, "Content/Render");
            // The preview camera's control takes its drag input from the render image, so the user
            // rotates the model by dragging over it.
            Camera3DCtrl cameraCtrl = _preview.ModelCamera.GetComponent<Camera3DCtrl>();
            cameraCtrl.SetDragImage(_render.gameObject);
            _thumbnail = this.GetChildComponent<Image>(_viewContent.gameObject, "Thumbnail/Bg/Content");
            _contentHeight = _modelAtt.GetRectrf().sizeDelta.y;
            _adjusBtn = this.GetChildComponent<Button>(_viewContent.gameObject, "Thumbnail/AdjustBtn");
            // The adjust button stays disabled until UpdateThumbnail receives a texture.
            SetAdjustBtnActive(false);
        }

        protected override void OnOpen()
        {
            InitObj();
            SetDefultModelData();
        }

        protected override void OnShow()
        {
        }

        /// <summary>
        /// The preview object is destroyed here, so each opening creates a new one in InitObj.
        /// </summary>
        protected override void OnClose()
        {
            ModelDetailControl.Model.Reset();
            if (_preview != null)
            {
                UnityEngine.Object.Destroy(_preview.gameObject);
            }
            _preview = null;
        }

        protected override void OnClick(GameObject go)
        {
            // Buttons are told apart by their GameObject name, so these strings must match the
            // scene object names exactly.
            switch (go.name)
            {
                case "UpBtn":
                    ModelDetailControl.Inst.OpenFile(OnOpenFile);
                    break;
                case "AdjustBtn":
                    AdjustTextureControl.Inst.OpenView(_preview, false);
                    break;
                case "CancleBtn":
                    Close();
                    break;
                case "ShowTipBtn":
                    ViewManager.Inst.OpenView<ExampleView>();
                    break;
                case "NexiStepBtn":
                    UpLoadModel();
                    break;
                default:
                    break;
            }
        }

        protected override void OnRegistEvent()
        {
            EventDispatcher.Add<Texture2D>(ViewEvent.UpdateModelThumbnail, UpdateThumbnail);
            // This subscribes to _preview and _modelAttribute, so both must already exist;
            // _modelAttribute is created in SetDefultModelData only when CurBaseData is not null.
            _preview.OnChange += OnChangeModelInfo;
            _showHouse.onValueChanged.AddListener((isOn) =>
            {
                // The toggles do nothing until a model has been loaded into the preview.
                if (_preview.ModelInfo == null)
                {
                    return;
                }
                _preview.ShowHouse(isOn);
            });
            _showCube.onValueChanged.AddListener((isOn) =>
            {
                if (_preview.ModelInfo == null)
                {
                    return;
                }
                _preview.ShowDataModel(isOn);
            });
       _modelAttribute.OnSelect += OnSelectAttribute;
            _modelAttribute.OnEndEditDistance += OnEditDistance;
            // Enter runs the same path as the next-step button.
            KeyEventListener.Add(KeyEvent.Enter, UpLoadModel);
        }

        private void OnSelectAttribute(ModelAttributeType type, string value)
        {
            switch (type)
            {
                case ModelAttributeType.DistanceType:
                    OnSelectDistype(value);
                    break;
                case ModelAttributeType.Axis:
                    _preview.SetAxisType(GetInt(value));
                    break;
                case ModelAttributeType.Orientation:
                    // A value of "0" passes true. Any other value, including an unparsable one
                    // (read as -1), passes false.
                    _preview.SetOrientation(GetInt(value)==0);
                    break;
                default:
                    break;
            }
        }

        private int GetInt(string value)
        {
            int result;
            if (!int.TryParse(value, out result))
            {
                return -1;
            }
            return result;
        }

        /// <summary>
        /// Applies the typed distance with the stored _distanceType.
        /// </summary>
        private void OnEditDistance(string value)
        {
            // Unparsable text sets _distance to 0, because TryParse sets its out value to 0 on
            // failure; for example, "abc" sends distance 0.
            int.TryParse(value, out _distance);
            _preview.SetDistance(_distanceType, _distance);
        }

        private void OnSelectDistype(string disvalue)
        {
            // int.Parse throws on non-numeric text, so the distance-type options must carry
            // numeric values.
            int type = int.Parse(disvalue);
            _distanceType = type;
            _preview.SetDistance(type, _distance);
        }

        protected override void OnRemoveEvent()
        {
            EventDispatcher.Remove<Texture2D>(ViewEvent.UpdateModelThumbnail, UpdateThumbnail);
            _preview.OnChange -= OnChangeModelInfo;
            _showHouse.onValueChanged.RemoveAllListeners();
            _showCube.onValueChanged.RemoveAllListeners();
            _modelAttribute.OnSelect -= OnSelectAttribute;
            _modelAttribute.OnEndEditDistance -= OnEditDistance;
            KeyEventListener.Remove(KeyEvent.Enter, UpLoadModel);
        }

        /// <summary>
        /// CurBaseData is replaced only after the checks in AllowUpload pass. FBX models go to the
        /// compression decision in NextStepClick, and others upload after a confirm box.
        /// </summary>
        private void UpLoadModel()
        {
            BlockBaseData modelData = _modelAttribute.GetData();
            if (!AllowUpload())
            {
                return;
            }
            ModelDetailControl.Model.CurBaseData = modelData;
            ModelDetailControl.Model.CurModelData.Category = modelData.GetCategory();
            if (_preview.IsFbx)
            {
                ModelDetailControl.Inst.NextStepClick(_preview);
            }
            else
            {
                ViewManager.Inst.OpenView<MsgBoxView>().Display("是否上传", () =>
                {
                    UploadModel(modelData);
                });
            }
        }

        private void UploadModel(BlockBaseData modelData)
        {
            ModelDetailControl.Inst.UploadModelData(modelData, (msg, data) =>
            {
                // An empty message means success: the window closes and the block list is fetched
                // again.
                if (string.IsNullOrEmpty(msg))
                {
                    Close();
                    BlockListControl.Model.GetChildList(string.Empty, true);
                }
                else
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("上传失败");
                }
            });
        }

        /// <summary>
        /// The checks run in order: attribute data, which fails silently; then a loaded model; then
        /// a thumbnail. The first failing check shows its tip and stops.
        /// </summary>
        private bool AllowUpload()
        {
            BlockBaseData data = _modelAttribute.GetData();
            if (data == null)
            {
                return false;
            }
            if (_preview.ModelInfo == null)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("尚未上传模型");
                return false;
            }
            if (ModelDetailControl.Model.Thumbnail == null)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("尚未设置缩略图");
                return false;
            }
            return true;
        }

        private void OnOpenFile(string path)
        {
            FileInfo info = new FileInfo(path);
            if (!info.Exists)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("文件不存在");
                return;
            }
            // The limit is 20 × 1024 × 1024 = 20,971,520 bytes. A file of exactly that size
            // passes.
            if (info.Length > 20 * 1024 * 1024)
            {
                float size = 20;
                ViewManager.Inst.OpenView<TipView>().InitShow($"上传文件限制{size}M以内，请重新选择");
                return;
            }
            LoadModel(path);
        }

        private void UpdateThumbnail(Texture2D texture)
        {
            if (texture == null)
            {
                return;
            }
            // ScalePoint is called with 180 and 220 before the sprite is built, and the sprite
            // uses the texture's width and height as they are afterwards.
            TextureUtility.ThreadData.ScalePoint(texture, 180, 220);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (sprite == null)
            {
                return;
            }
            // 设置显示
            _thumbnail.sprite = sprite;
            // Storing the texture lets the thumbnail check in AllowUpload pass.
            ModelDetailControl.Model.Thumbnail = texture;
            SetAdjustBtnActive(true);
        }


        /// <summary>
        /// Size components are cut to whole numbers, so 12.9 shows as 12. Publishing the preview
        /// lets NextStepClick read its triangle count.
        /// </summary>
        private void OnChangeModelInfo()
        {
            ModelInfo info = _preview.ModelInfo;
            _modelAttribute.SetText((int)info.ModelSize.x, (int)info.ModelSize.y, (int)info.ModelSize.z);
            ModelDetailControl.Model.Preview = _preview;
        }


        private void SetDefultModelData()
        {
            BlockBaseData data = ModelDetailControl.Model.CurBaseData;
            if (data == null)
            {
                return;
            }
            _modelAttribute = new ModelAttribute(_modelAtt.gameObject, data);
            _distanceType = data.distanceType;
            _distance = data.distance;
            _preview.SetDistance(data.distanceType, data.distance);
            // A record without an icon returns before its model path is checked, so that model is
            // not loaded either.
            if (string.IsNullOrEmpty(data.icon))
            {
                return;
            }
            ResourceManager.LoadTexture(data.icon, UpdateThumbnail);
            if (string.IsNullOrEmpty(data.GetPath()))
            {
                return;
            }
            LoadModel(data.GetPath());
        }
        private void LoadModel(string path)
        {
            _preview.LoadModel(path);
            // The render image is bound to the preview camera's texture each time a model is
            // loaded. The tools are shown and the empty icon is hidden.
            _render.texture = _preview.CameraTexture;
            _upTools.gameObject.SetActive(true);
            _emptyTip.gameObject.SetActive(false);
        }



        /// <summary>
        /// Both the background image and the label switch raycasting and tint together, so a
        /// disabled button neither reacts to clicks nor looks active.
        /// </summary>
        private void SetAdjustBtnActive(bool bol)
        {
            _adjusBtn.interactable = bol;
            Image bgImage = _adjusBtn.GetComponent<Image>();
            bgImage.raycastTarget = bol;
            bgImage.color = bol ? _colorActive : _colorDisable;
            Text text = _adjusBtn.GetComponentInChildren<Text>();
            text.color = bol ? _colorActive : _colorDisable;
            text.raycastTarget = bol;
        }


    }
}
