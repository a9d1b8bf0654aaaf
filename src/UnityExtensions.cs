/*
 * Provides extension methods on GameObject and Component for Transform and RectTransform edits.
 * Each single-axis setter reads the vector, changes one component and assigns the whole vector
 * back, because Transform and RectTransform properties return copies of Vector structs. The
 * GameObject versions of the UI setters get the RectTransform through GetRectrf and forward to the
 * Component versions.
 */
using UnityEngine;

/// <summary>
/// Shortcuts on GameObjects and components for parenting, layers, positions and UI rects.
/// </summary>
public static class UnityExtensions
{
    public static void SetParent(this GameObject go, Transform parent, bool worldPositionStays = false)
    {
        // worldPositionStays defaults to false, so the local position, rotation and scale are kept
        // and the world pose follows the new parent.
        go.transform.SetParent(parent, worldPositionStays);
    }

    public static void SetParent(this GameObject go, GameObject parent, bool worldPositionStays = false)
    {
        // A null parent is passed on as null, which moves go to the scene root instead of
        // throwing.
        go.transform.SetParent(parent == null ? null : parent.transform, worldPositionStays);
    }

    /// <summary>
    /// Sets the layer of go and of everything under it.
    /// </summary>
    public static void SetLayer(this GameObject go, int layer)
    {
        go.layer = layer;
        // Recurses through this same extension, so every descendant at any depth gets the layer,
        // parents before children.
        foreach (Transform child in go.transform)
            child.gameObject.SetLayer(layer);
    }

    public static void SetLocalPosY(this GameObject go, float y)
    {
        // Assigning pos.y alone would only change a copy; the final assignment is what moves the
        // object. For example, local (1,2,3) with y=5 becomes (1,5,3).
        var pos = go.transform.localPosition;
        pos.y = y;
        go.transform.localPosition = pos;
    }

    public static void SetLocalPosZ(this GameObject go, float z)
    {
        var pos = go.transform.localPosition;
        pos.z = z;
        go.transform.localPosition = pos;
    }

    public static void SetPosX(this GameObject go, float x)
    {
        var pos = go.transform.position;
        pos.x = x;
        go.transform.position = pos;
    }

    /// <summary>
    /// Local position zero, no rotation, scale one.
    /// </summary>
    public static void ResetPos(this GameObject go)
    {
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
    }

    public static void SetLocalAngleZ(this GameObject go, float z)
    {
        // localEulerAngles reads back as Unity's normalized angles, so x and y may be rewritten in
        // an equivalent form, such as -90 returning as 270.
        var angles = go.transform.localEulerAngles;
        angles.z = z;
        go.transform.localEulerAngles = angles;
    }

    public static RectTransform GetRectrf(this GameObject go)
    {
        // Returns null when the transform is not a RectTransform. Every anchored-position and size
        // setter here dereferences that result, so these helpers are for UI objects only.
        return go.transform as RectTransform;
    }

    public static RectTransform GetRectrf(this Component component)
    {
        return component.transform as RectTransform;
    }

    public static void SetAnchoredPos(this GameObject go, Vector2 pos)
    {
        go.GetRectrf().anchoredPosition = pos;
    }

    public static void SetAnchoredPos(this GameObject go, float x, float y)
    {
        go.GetRectrf().anchoredPosition = new Vector2(x, y);
    }

    public static void SetAnchoredPos(this Component component, Vector2 pos)
    {
        component.GetRectrf().anchoredPosition = pos;
    }

    public static void SetAnchoredPosX(this GameObject go, float x)
    {
        // A RectTransform is itself a Component, so this call resolves to the Component overload
        // below, which fetches the same RectTransform again.
        go.GetRectrf().SetAnchoredPosX(x);
    }

    public static void SetAnchoredPosX(this Component component, float x)
    {
        var rect = component.GetRectrf();
        var pos = rect.anchoredPosition;
        pos.x = x;
        rect.anchoredPosition = pos;
    }

    public static void SetAnchoredPosY(this GameObject go, float y)
    {
        go.GetRectrf().SetAnchoredPosY(y);
    }

    public static void SetAnchoredPosY(this Component component, float y)
    {
        var rect = component.GetRectrf();
        var pos = rect.anchoredPosition;
        pos.y = y;
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// sizeDelta is the size relative to the anchors. It equals the real width and height only when
    /// the anchors meet at one point; with stretched anchors it adds to the anchored area.
    /// </summary>
    public static void SetSizeDelta(this Component component, Vector2 size)
    {
        component.GetRectrf().sizeDelta = size;
    }

    public static void SetSizeDelta(this Component component, float x, float y)
    {
        component.GetRectrf().sizeDelta = new Vector2(x, y);
    }

    public static void SetSizeDeltaX(this GameObject go, float x)
    {
        go.GetRectrf().SetSizeDeltaX(x);
    }

    public static void SetSizeDeltaX(this Component component, float x)
    {
        var rect = component.GetRectrf();
        var size = rect.sizeDelta;
        size.x = x;
        rect.sizeDelta = size;
    }

    public static void SetSizeDeltaY(this GameObject go, float y)
    {
        go.GetRectrf().SetSizeDeltaY(y);
    }

    public static void SetSizeDeltaY(this Component component, float y)
    {
        var rect = component.GetRectrf();
        var size = rect.sizeDelta;
        size.y = y;
        rect.sizeDelta = size;
    }
}
