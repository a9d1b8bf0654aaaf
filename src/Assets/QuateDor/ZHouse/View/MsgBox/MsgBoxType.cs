/*
 * Message box kinds: one that hides by itself, one with confirm only, and one with confirm and
 * cancel.
 */
using UnityEngine;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.Common;

namespace Assets.QuateDor.ZHouse.View.MsgBox
{
    public enum MsgBoxType
    {
        AutoHide,
        Confirm,
        ConfirmAndCancel
    }
}
