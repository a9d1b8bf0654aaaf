/*
 * Entry point for cropping: stores the source texture and completion callback on the model, resets
 * the frame to 800 by 800, then opens CutImageView, which reads these values when it opens.
 */
using System;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Model;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.CutImage
{
    public class CutImageControl : ControlBase<CutImageControl, CutImageModel>
    {
        public void OpenView(Texture2D tex, Action<Texture2D> finish)
        {
            Model.OnFinish = finish;
            Model.SrcTexture = tex;
            Model.Init();
            ViewManager.Inst.OpenView<CutImageView>();
        }
    }
}
