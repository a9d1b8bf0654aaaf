/*
 * Lets the user crop a rectangle from a source texture. The typed width and height only set the
 * aspect of a frame fitted into a 512-unit box, while ImageItem scales and moves the image beneath
 * that frame and reports its zoom through OnScale. On confirm, the frame's place over the image is
 * converted to texture pixels, copied into a new texture and passed to the model's OnFinish
 * callback before the view closes. A tip shows briefly when the source is under 512 on both sides.
 */
using System.Collections;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Tip;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.CutImage
{
    public class CutImageView : ViewBase
    {
        private RawImage _image;
        /// <summary>
        /// Extra UI units added to each dimension of the Target outline drawn around the frame.
        /// </summary>
        private const int BoundSize = 6;
        private int _frameSizeX;
        private int _frameSizeY;
        private const int TextureSize = 512;
        private const int DefaultSize = 512;


        private const int SizeMin = 1;
        private const int SizeMax = 10000;
        private InputField _inputWidth;
        private InputField _inputHeight;
        private CutImageModel _model;
        private GameObject _scaleObj;
        private Image _fillImg;
        private ImageItem _imgItem;
        private Text _txScale;
        private Texture2D _srcTexture;
        public CutImageView()
            : base(ViewLayer.Middle, ViewMode.None)
        {
        }

        protected override void OnOpen()
        {
            IsFadeIn = false;
            base.OnOpen();
            GameObject background = ViewObj.transform.Find("Content").gameObject;
            _scaleObj = background.transform.Find("Scale").gameObject;
            _image = this.GetChildComponent<RawImage>(background, "Image");
            _model = CutImageControl.Model;
            _inputWidth = this.GetChildComponent<InputField>(background, "InputWidth");
            _inputHeight = this.GetChildComponent<InputField>(background, "InputHeight");

            _inputWidth.text = _model.Width.ToString();
            _inputHeight.text = _model.Width.ToString();
            _srcTexture = CutImageControl.Model.SrcTexture;
            _imgItem = new ImageItem(_image,_srcTexture);
            InitSlider();
            ChangeFrame();

        }

        protected override void OnRegistEvent()
        {
            base.OnRegistEvent();
            _imgItem.OnScale += OnScale;
            _inputWidth.onValueChanged.AddListener(OnChangeWidth);
            _inputHeight.onValueChanged.AddListener(OnChangeHeight);
        }

        protected override void OnRemoveEvent()
        {
            base.OnRemoveEvent();
            _imgItem.Dispose();
            _inputWidth?.onValueChanged.RemoveAllListeners();
            _inputHeight?.onValueChanged.RemoveAllListeners();
        }

        private void InitSlider()
        {
            _fillImg = this.GetChildComponent<Image>(_scaleObj, "Slider/Fill");
            _txScale = this.GetChildComponent<Text>(_fillImg.gameObject, "Text");
            var addBtn = _scaleObj.transform.Find("BtnAdd").gameObject;

            EventListener.Get<ClickListener>(addBtn).OnDown = _imgItem.AddScale;
            EventListener.Get<ClickListener>(addBtn).OnUp = (go) => { _imgItem.ResetScale(); };

            var reduceBtn = _scaleObj.transform.Find("BtnReduce").gameObject;
            EventListener.Get<ClickListener>(reduceBtn).OnDown = _imgItem.ReduceScale;
            EventListener.Get<ClickListener>(reduceBtn).OnUp = (go) => { _imgItem.ResetScale(); };
            OnScale(1, 0);
        }

        /// <summary>
        /// ratio drives the label and percent the slider fill height out of 320 units: ratio 1.5
        /// with percent 0.25 shows "150.00%" and an 80-unit fill.
        /// </summary>
        private void OnScale(float ratio, float percent)
        {
            _txScale.text = (ratio*100).ToString("0.00") + "%";
            _fillImg.SetSizeDeltaY(percent*320);
        }

        protected override void OnShow()
        {
            base.OnShow();
            Timers.Inst.StartCoroutine(ShowTips());
        }

        private IEnumerator ShowTips()
        {
            // No tip is needed once either side reaches 512 pixels.
            if (_srcTexture.width >= TextureSize || _srcTexture.height >= TextureSize)
            {
                yield break;
            }
            var tipsObj = ViewObj.transform.Find("Content/Tips").gameObject;
            tipsObj.SetActive(true);
            yield return new WaitForSeconds(3);
            // The view may have been closed or hidden during the three-second wait, so the fade
            // only runs if it is still shown.
            if (ViewObj == null)
            {
                yield break;
            }
            if (!IsShow)
            {
                yield break;
            }
            var canvasGroup = tipsObj.GetComponent<CanvasGroup>();
            if (canvasGroup==null)
            {
                canvasGroup = tipsObj.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = 1;
            canvasGroup.DOFade(0, 0.2f);
        }

        private void OnChangeWidth(string value)
        {
            // Empty or non-numeric text is ignored, so the field can be cleared while typing
            // without moving the frame.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            int size;
            if (int.TryParse(value, out size))
            {
                _model.Width = LimitInput(_inputWidth, size);
                ChangeFrame();
            }
        }

        private void OnChangeHeight(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            int size;
            if (int.TryParse(value, out size))
            {
                _model.Height = LimitInput(_inputHeight, size);
                ChangeFrame();
            }
        }

        /// <summary>
        /// Fits the requested proportions into a 512 box by shrinking the shorter side: width 800
        /// and height 400 give 512 by 256, and equal sides keep 512 by 512. The mask, the outline
        /// (6 larger each way, e.g. 518 by 262) and the image item all get the same size, which
        /// CaptureImages later reads from _frameSizeX and _frameSizeY.
        /// </summary>
        private void ChangeFrame()
        {
            int xSize = TextureSize;
            int ySize = TextureSize;
            var parent = this.GetChildComponent<MaskGuid>(ViewObj, "Content/RenderBg");
            var target = this.GetChildComponent<Image>(parent.gameObject, "Target");
            if (_model.Height > _model.Width)
            {
                xSize = (int) (_model.Width*TextureSize*1.0f/_model.Height);
            }
            else if (_model.Height < _model.Width)
            {
                ySize = (int) (_model.Height*TextureSize*1.0f/_model.Width);
            }
            _frameSizeX = xSize;
            _frameSizeY = ySize;

            parent.SetMaskSize(xSize,ySize);
            target.SetSizeDelta(new Vector2(xSize + BoundSize, ySize + BoundSize));
            _imgItem.SetFrameSize(xSize, ySize);
        }

        /// <summary>
        /// Values from 1 to 10000 pass through; 0 quietly becomes 1, while anything else, negatives
        /// included, is clamped and a tip shows the limit. Rewriting input.text fires
        /// onValueChanged again, and that call passes with the in-range value.
        /// </summary>
        private int LimitInput(InputField input, int value)
        {
            if (value >= SizeMin && value <= SizeMax)
            {
                return value;
            }
            if (value == 0)
            {
                value = SizeMin;
                input.text = value.ToString();
                return value;
            }

            value = Mathf.Clamp(value, SizeMin, SizeMax);
            input.text = value.ToString();
            ViewManager.Inst.OpenView<TipView>().InitShow($"设置的长、宽请在{SizeMax}mm以内");
            return value;
        }

        protected override void OnClick(GameObject go)
        {
            switch (go.name)
            {
                case "BtnOk":
                    // Confirming is ignored while the image is still moving, so the capture reads
                    // a settled position.
                    if (_imgItem.IsMove)
                    {
                        return;
                    }
                    Timers.Inst.StartCoroutine(CaptureImages());
                    break;
                case "BtnCancel":
                    Close();
                    break;
            }
        }

        /// <summary>
        /// scale converts UI units to source pixels, and pos is the centered frame's top-left
        /// offset from the image's top-left; y adds the image offset because UI y points up, and
        /// GetPixels counts rows from the bottom, hence the flip. Example: a 2048 texture shown at
        /// 1024 by 1024 at the origin with a 512 by 256 frame gives scale 2, pos (512, 768), and a
        /// 1024 by 512 read from row 2048 - 768 - 512 = 768.
        /// </summary>
        private IEnumerator CaptureImages()
        {
            Vector2 sizeDelta = _image.rectTransform.sizeDelta;
            Vector2 imagePos = _image.rectTransform.anchoredPosition;
            float scale = _srcTexture.width/sizeDelta.x;
            Vector2 pos = new Vector2((sizeDelta.x - _frameSizeX) * 0.5f - imagePos.x,
                (sizeDelta.y - _frameSizeY) * 0.5f + imagePos.y);

            pos *= scale;

            int sizeX = (int) (_frameSizeX*scale);
            int sizeY = (int) (_frameSizeY*scale);

            Color[] colors = _srcTexture.GetPixels((int) pos.x, _srcTexture.height - (int) pos.y - sizeY, sizeX, sizeY);

            // The output size follows the frame and the zoom, not the numbers typed into the
            // inputs, which only set the aspect.
            Texture2D texture = new Texture2D(sizeX, sizeY);
            texture.SetPixels(colors);
            texture.Apply();
            yield return new WaitForEndOfFrame();
            _model.OnFinish?.Invoke(texture);
            Close();
        }
    }
}
