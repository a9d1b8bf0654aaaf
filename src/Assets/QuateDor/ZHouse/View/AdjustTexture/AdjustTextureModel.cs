/*
 * Shared state for the texture-adjust view: the preview to render, the hide flag, and a default
 * 470 by 550 rect.
 */
using Assets.QuateDor.ZHouse.Model;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.AdjustTexture
{
    public class AdjustTextureModel : ModelBase
    {
        public Rect ImageRect = new Rect(0, 0, 470, 550);
        public ModelPreview Preview;
        public bool NeedHideview;
    }
}
