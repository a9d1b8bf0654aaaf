/*
 * Shared state between CutImageControl and CutImageView: the texture to crop, the callback that
 * receives the result, and the requested frame proportions.
 */
using System;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.CutImage
{
    public class CutImageModel:ModelBase
    {
        public Action<Texture2D> OnFinish;
        public Texture2D SrcTexture;

        public int Width;
        public int Height;
        public void Init()
        {
            Width = 800;
            Height = 800;
        }
    }
}
