/*
 * A UI image that drives a mask shader with up to two rectangular holes and lets pointer clicks
 * pass through the first hole. SetMask records the target and writes positions and sizes into the
 * _Mask1 and _Mask2 vectors. Update sends a screen size every frame: the size from SetScreenSize
 * when it is non-zero, otherwise the canvas size.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MaskGuid : Image, ICanvasRaycastFilter
{
    private RectTransform _target1;
    private Canvas _canvas;

    public bool UpdateWidthHeight = true;

    /// <summary>
    /// Returning false inside the target rect makes raycasts ignore this image there, so clicks
    /// reach whatever lies beneath. With no target set, the whole image blocks clicks.
    /// </summary>
    bool ICanvasRaycastFilter.IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        if (null == _target1)
        {
            return true;
        }
        return !(RectTransformUtility.RectangleContainsScreenPoint(_target1, screenPos, eventCamera));
    }

    protected override void Start()
    {
        _canvas = transform.GetComponentInParent<Canvas>();
    }

    /// <summary>
    /// Positions here convert the target's world position into the canvas's local space, while the
    /// one-argument overload uses anchoredPosition directly. Without a second target, _Mask2 is set
    /// to zeros.
    /// </summary>
    public void SetMask(RectTransform tTarget1, RectTransform tTarget2 = null)
    {
        _target1 = tTarget1;
        Vector2 anchoredPosition = GetPos(tTarget1);
        Vector4 mask1 = new Vector4(anchoredPosition.x, anchoredPosition.y, tTarget1.sizeDelta.x, tTarget1.sizeDelta.y);
        material.SetVector("_Mask1", mask1);

        Vector4 mask2;

        if(tTarget2 == null)
        {
            mask2 = Vector4.zero;
        }
        else
        {
            Vector2 pos2 = GetPos(tTarget2);
            mask2 = new Vector4(pos2.x, pos2.y, tTarget2.sizeDelta.x, tTarget2.sizeDelta.y);
        }

        material.SetVector("_Mask2", mask2);

    }
    public void SetMaskSize(int width, int height)
    {
        Vector4 maskPos = new Vector4(0, 0, width, height);
        material.SetVector("_Mask1", maskPos);
    }

    /// <summary>
    /// A call with one argument binds to this overload, not to the one with an optional parameter.
    /// </summary>
    public void SetMask(RectTransform tTarget1)
    {
        _target1 = tTarget1;
        Material mat = GetComponent<Image>().material;
        Vector2 anchoredPosition = tTarget1.anchoredPosition;
        Vector4 mask1 = new Vector4(anchoredPosition.x, anchoredPosition.y, tTarget1.sizeDelta.x, tTarget1.sizeDelta.y);
        mat.SetVector("_Mask1", mask1);

        Vector4 mask2 = new Vector4(0, 0, 0, 0);
        mat.SetVector("_Mask2", mask2);
    }

    private Vector2 _screenSize = Vector2.zero;

    public void SetScreenSize(Vector2 size)
    {
        _screenSize = size;
    }

    private Vector2 GetPos(Transform target)
    {
        Vector2 pos;
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(null, target.position);
        // A null camera treats the canvas as a screen-space overlay. Both branches return the out
        // value.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), screenPos, null, out pos))
        {
            return pos;
        }

        return pos;
    }

    private void Update()
    {
        // _canvas is set in Start, so until Start has run no size is sent to the shader.
        if (material == null || _canvas == null)
        {
            return;
        }

        if (_screenSize != Vector2.zero)
        {
            material.SetFloat("_ScreenWidth", _screenSize.x);
            material.SetFloat("_ScreenHeight", _screenSize.y);
        }
        else
        {
            material.SetFloat("_ScreenWidth", _canvas.GetRectrf().sizeDelta.x);
            material.SetFloat("_ScreenHeight", _canvas.GetRectrf().sizeDelta.y);
        }
    }
}
