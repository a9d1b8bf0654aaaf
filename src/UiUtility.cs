/*
 * Helpers that test the mouse position against UI. One family raycasts through the current
 * EventSystem and matches hit objects by name; the other checks RectTransforms by screen point.
 * Each helper runs trueAction or falseAction depending on the result.
 */
using Assets.QuateDor.ZHouse.View;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class UiUtility
{
    public static void GetRaycastResults(out List<RaycastResult> raycastResults)
    {
        raycastResults = new List<RaycastResult>();

        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current)
        {
            pressPosition = Input.mousePosition,
            position = Input.mousePosition
        };
        EventSystem.current.RaycastAll(eventDataCurrentPosition, raycastResults);
    }

    public static GameObject HitUiName(string uiName, Action trueAction, Action falseAction)
    {
        // An empty name runs falseAction without raycasting.
        if (string.IsNullOrEmpty(uiName))
        {
            falseAction?.Invoke();
            return null;
        }
        GetRaycastResults(out var results);

        for (int i = 0; i < results.Count; i++)
        {
            // Matches a hit whose parent is named exactly uiName or whose own name contains it;
            // the first match in raycast order wins.
            if (results[i].gameObject.transform.parent?.name != uiName &&
                !results[i].gameObject.name.Contains(uiName))
            {
                continue;
            }
            trueAction?.Invoke();
            return results[i].gameObject;
        }

        falseAction?.Invoke();

        return null;
    }

    public static bool IsHitUiRect(RectTransform ui, Camera uiCamera, Action trueAction, Action falseAction)
    {
        if (RectTransformUtility.RectangleContainsScreenPoint(ui, Input.mousePosition, uiCamera))
        {
            trueAction?.Invoke();
            return true;
        }
        falseAction?.Invoke();
        return false;
    }

    public static bool IsHitUiRect(List<RectTransform> ui, Camera uiCamera, Action trueAction, Action falseAction)
    {
        foreach (var item in ui)
        {
            // Null entries are skipped; an empty list runs falseAction.
            if (item == null) continue;
            if (RectTransformUtility.RectangleContainsScreenPoint(item, Input.mousePosition, uiCamera))
            {
                trueAction?.Invoke();
                return true;
            }
        }
        falseAction?.Invoke();
        return false;
    }

    public static void AutoHide(RectTransform ui, Action hideAction)
    {
        // No trueAction is passed, so hideAction runs only when the mouse is outside ui; this
        // needs UIRoot.Awake to have set Inst.
        IsHitUiRect(ui, UIRoot.Inst.UiCamera, null, hideAction);
    }
}
