/*
 * Lets the user pan and zoom a texture shown in a RawImage behind a fixed crop frame. The
 * constructor sizes the image to cover the frame and hooks drag events and a per-frame update. A
 * drag moves along one axis, with resistance past the frame edge, and release eases the image
 * back. The scroll wheel, or the key-driven AddScale and ReduceScale, resizes it each update
 * between a cover size and a max size, and OnScale reports progress. While a tween runs, _isMove
 * blocks drag and zoom input. _matchSize and _minSize are only set by SetFrameSize, so the zoom
 * limits depend on it having been called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Managers;

namespace Assets.QuateDor.ZHouse.View.CutImage
{
    public class ImageItem
    {
        private readonly RawImage _image;
        /// <summary>
        /// Floor, in UI units, for the dimension GetMaxSize scales. A texture smaller than this
        /// along that dimension may still zoom up to this size.
        /// </summary>
        private const int ZoomMin = 800;
        /// <summary>
        /// Frame width and height used until SetFrameSize replaces them.
        /// </summary>
        private const int DefaultSize = 512;

        private int _frameSizeX = DefaultSize;
        private int _frameSizeY = DefaultSize;
        /// <summary>
        /// Axis chosen at drag start. None means the whole drag is ignored because a tween was
        /// running when it began.
        /// </summary>
        private DragType _dragType;
        private readonly Texture2D _srcTexture;
        private Vector2 _maxSize;
        /// <summary>
        /// _minSize is 80% of _matchSize and only damps zoom speed in GetScaleOffset. The hard
        /// lower limit is _matchSize, the smallest size that covers the frame.
        /// </summary>
        private Vector2 _minSize;
        private Vector2 _matchSize;
        /// <summary>
        /// Width over height of the source texture; a 1024x512 texture gives 2.
        /// </summary>
        private readonly float _whRatio;
        /// <summary>
        /// Scroll-wheel input smoothed over frames by Update.
        /// </summary>
        private float _scaleValue;
        /// <summary>
        /// Set once a zoom step is applied, so that the first frame the wheel settles calls
        /// ResetScale exactly once.
        /// </summary>
        private bool _isScale;

        // 键盘缩放缩放
        private int _keyScale;
        /// <summary>
        /// _keyScale is +1, -1 or 0 (set by AddScale, ReduceScale and ResetScale). This value
        /// accumulates while it is nonzero, so a held zoom speeds up.
        /// </summary>
        private float _keyScaleValue;
        private bool _isMove;


        /// <summary>
        /// Receives the current width divided by the cover width, and the fraction of the way from
        /// the cover size to the max size.
        /// </summary>
        public System.Action<float, float> OnScale;
        public System.Action<float> OnRotate;

        public ImageItem(RawImage img,Texture2D texture)
        {
            _srcTexture = texture;
            _isMove = false;
            _image = img;
            _image.texture = texture;

            _maxSize = GetMaxSize();
            _whRatio = _srcTexture.width*1.0f/_srcTexture.height;
            _image.rectTransform.sizeDelta = GetMatchSize();
            _image.gameObject.SetActive(true);

            AddDragEvent(img.gameObject);

            // Update runs every frame until Dispose removes it.
            Timers.Inst.AddUpdate(Update);
        }

        private float FrameRatio { get { return _frameSizeX*1.0f /_frameSizeY; } }
        public bool IsMove { get { return _isMove; } }
        private void AddDragEvent(GameObject go)
        {
            EventListener.Get<DragListener>(go).BeginDrag = OnBeginDrag;
            EventListener.Get<DragListener>(go).Drag = OnDrag;
            EventListener.Get<DragListener>(go).EndDrag = OnEndDrag;
        }

        /// <summary>
        /// The axis lock comes from the first delta. For example, (5, 2) locks to X, and a tie such
        /// as (3, 3) locks to Y.
        /// </summary>
        private void OnBeginDrag(PointerEventData eventData)
        {
            _dragType = DragType.None;
            if (_isMove) { return;}
            _dragType = DragType.AxisY;
            if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y)) 
            {
                _dragType = DragType.AxisX;
            }
        }

        private void OnEndDrag(PointerEventData obj)
        {
            if (_dragType == DragType.None){return;}
            ResetPos(_image.rectTransform.sizeDelta);
        }

        private void OnDrag(PointerEventData eventData)
        {
            if (_dragType == DragType.None){return;}
            var dt = eventData.delta;
            var p = _image.rectTransform.anchoredPosition;
            // Half the image's overflow past the frame. The image still covers the frame while the
            // absolute position is at most this value.
            var offsetSize = (_image.rectTransform.sizeDelta - new Vector2(_frameSizeX, _frameSizeY))*0.5f;
            if (_dragType == DragType.AxisX)
            {
                dt.y = 0;
                var xx = Mathf.Abs(p.x);
                if (xx > offsetSize.x + 1)
                {
                    // Past the edge by d units, movement is divided by d, so 11 units out moves
                    // 1/11 as far as the pointer. The +1 keeps the divisor above 1 so motion is
                    // never amplified.
                    dt.x *= 1.0f/(xx - offsetSize.x);
                }
            }
            else if (_dragType == DragType.AxisY)
            {
                dt.x = 0;
                var yy = Mathf.Abs(p.y);
                if (yy > offsetSize.y + 1)
                {
                    dt.y *= 1.0f / (yy - offsetSize.y);
                }
            }
            _image.rectTransform.anchoredPosition += dt;

        }

       


        /// <summary>
        /// Starts a continuous zoom-in that Update applies each frame until ResetScale clears
        /// _keyScale. It is ignored while tweening or already at max width.
        /// </summary>
        public void AddScale(GameObject go)
        {
            if (_isMove)
            {
                return;
            }

            if (IsSizeOut(1))
            {
                return;
            }
            _keyScale = 1;
        }

        public void ReduceScale(GameObject go)
        {
            if (_isMove)
            {
                return;
            }

            if (IsSizeOut(-1))
            {
                return;
            }
            _keyScale = -1;
        }

        /// <summary>
        /// Only width is checked, which suffices because HandleScale keeps the aspect ratio.
        /// Growing stops at the max width and shrinking stops at the cover width.
        /// </summary>
        private bool IsSizeOut(int dir)
        {
            if (dir==1)
            {
                if (_image.rectTransform.sizeDelta.x >= _maxSize.x)
                {
                    return true;
                }
            }
            if(dir==-1)
            {
                 if (_image.rectTransform.sizeDelta.x <= _matchSize.x)
                {
                    return true;
                }               
            }
            return false;
        }

        /// <summary>
        /// Damps the step by how far the size is past _minSize or _maxSize. For example, a width 20
        /// over max gives an offset of 21, and the step is divided by 21. Inside the band the
        /// offset is 0, so the step runs at full speed.
        /// </summary>
        private void HandleScale(float scale)
        {
            var offset = GetScaleOffset();
            if (offset > 1)
            {
                scale *= 1.0f/offset;
            }
            _isScale = true;
            // Width grows _whRatio times as fast as height, so the aspect ratio is kept.
            _image.rectTransform.sizeDelta += new Vector2(_whRatio, 1.0f) * scale * 1.5f;
            // The reported values use a clamped width, so ratio stays in [1, max/cover] and
            // percent in [0, 1] even when the size overshoots. For example, with cover 512, max
            // 1024 and width 768, ratio is 1.5 and percent is 0.5.
            var x = Mathf.Clamp(_image.rectTransform.sizeDelta.x, _matchSize.x, _maxSize.x);
            var ratio = x/_matchSize.x;
            var percent = (x - _matchSize.x)/(_maxSize.x - _matchSize.x);

            if(OnScale!=null)
            {
                OnScale(ratio,percent);
            }
        }

        private float GetScaleOffset()
        {
            var x = _image.rectTransform.sizeDelta.x;
            if (x < _minSize.x)
            {
                return _minSize.x - x + 1;
            }
            if (x > _maxSize.x)
            {
                return x - _maxSize.x + 1;
            }
            return 0;
        }

        /// <summary>
        /// Key zoom takes precedence over the wheel. Wheel input is lerped toward the raw scroll
        /// value at 10 times deltaTime. A smoothed magnitude under 1 counts as rest, and the first
        /// rest after zooming snaps the size back into its limits.
        /// </summary>
        private void Update(object o)
        {
            if (_isMove)
            {
                _scaleValue = 0;
                return;
            }
            // 键盘缩放
            if (_keyScale != 0)
            {
                // Grows by 2 per second of holding, in the key's direction.
                _keyScaleValue += Time.deltaTime*_keyScale*2;
                // At a limit the key zoom pauses without resetting, so the image can overshoot
                // only through the wheel.
                if (IsSizeOut(_keyScale))
                {
                    return;
                }
                HandleScale(_keyScaleValue);
                return;
            }
            _keyScaleValue = 0;
            var scroll = InputManager.GetAxisScrollWheel();
            _scaleValue = Mathf.Lerp(_scaleValue, scroll,Time.deltaTime*10);
            if (Mathf.Abs(_scaleValue) < 1)
            {
                _scaleValue = 0;
                if (_isScale)
                {
                    _isScale = false;
                    ResetScale();
                }

            }
            else
            {
                HandleScale(_scaleValue);
            }

        }

        /// <summary>
        /// Tweens an out-of-range size back to the cover or max size over 0.2 s. The position is
        /// clamped against that target size, not the current one, so both tweens end consistently.
        /// </summary>
        public void ResetScale()
        {
            _keyScale = 0;
            if (_image.rectTransform.sizeDelta.x < _matchSize.x)
            {
                _isMove = true;
                ResetPos(_matchSize);
                _image.rectTransform.DOSizeDelta(_matchSize, 0.2f).OnComplete(() =>
                {
                    _isMove = false;
                });
            }
            else if (_image.rectTransform.sizeDelta.x > _maxSize.x)
            {
                _isMove = true;
                ResetPos(_maxSize);
                _image.rectTransform.DOSizeDelta(_maxSize, 0.2f).OnComplete(() =>
                {
                    _isMove = false;
                });
            }
            else
            {
                ResetPos(_image.rectTransform.sizeDelta);
            }
        }

        /// <summary>
        /// Moves the image back so its edges cover the frame. For example, with an image 1024 wide
        /// and a frame 512 wide, the limit is 256, so x = -300 tweens to -256. A position already
        /// inside starts no tween and leaves _isMove unchanged.
        /// </summary>
        private void ResetPos(Vector2 sizeDelta)
        {
            var p = _image.rectTransform.anchoredPosition;
            var offsetSize = (sizeDelta - new Vector2(_frameSizeX,_frameSizeY))*0.5f;

            var targetPos = p;
            if (Mathf.Abs(p.x) > offsetSize.x)
            {
                targetPos.x = offsetSize.x*GetDir(p.x);
            }
            if (Mathf.Abs(p.y) > offsetSize.y)
            {
                targetPos.y = offsetSize.y*GetDir(p.y);
            }
            if (targetPos==p)
            {
                return;
            }
            _isMove = true;
            _image.rectTransform.DOAnchorPos(targetPos,0.2f).OnComplete(() =>
            {
                _isMove = false;
            });
        }

        private int GetDir(float x)
        {
            return (x > 0 ? 1 : -1);
        }

        /// <summary>
        /// The cover size must be computed before _minSize, which is derived from it. The position
        /// is then clamped to the new frame.
        /// </summary>
        public void SetFrameSize(int x,int y)
        {
            _frameSizeX = x;
            _frameSizeY = y;
            _matchSize = GetMatchSize();
            _minSize = _matchSize*0.8f;
            _maxSize = GetMaxSize();
            ResetPos(_image.rectTransform.sizeDelta);
        }


        /// <summary>
        /// When the image is relatively wider than the frame, height is the constrained dimension,
        /// otherwise width is. The max is the texture's native size unless that dimension is under
        /// ZoomMin. For example, a 400x200 texture in a square frame has height 200 &lt; 800, so
        /// the max is (1600, 800).
        /// </summary>
        private Vector2 GetMaxSize()
        {
            if (_whRatio > FrameRatio)
            {
                if (_srcTexture.height < ZoomMin)
                {
                    return new Vector2(ZoomMin*_whRatio, ZoomMin);
                }
            }
            else
            {
                if (_srcTexture.width < ZoomMin)
                {
                    return new Vector2(ZoomMin,ZoomMin/_whRatio);
                }
            }
            return new Vector2(_srcTexture.width,_srcTexture.height);
        }

        /// <summary>
        /// The smallest size that keeps the aspect ratio and covers the frame. For example, ratio 2
        /// in a 512x512 frame gives (1024, 512).
        /// </summary>
        private Vector2 GetMatchSize()
        {
            if (_whRatio > FrameRatio)
            {
                return new Vector2( _whRatio * _frameSizeY,_frameSizeY);
            }
            return new Vector2(_frameSizeX, _frameSizeX / _whRatio);
        }

        /// <summary>
        /// Clears the callbacks and stops the per-frame update; drag handlers stay on the object.
        /// </summary>
        public void Dispose()
        {
            OnScale = null;
            OnRotate = null;
            Timers.Inst.Remove(Update);
        }
    }


}
