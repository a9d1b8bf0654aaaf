/*
 * Resizes a Texture2D with nearest-neighbour sampling: it reads all the pixels, builds the new
 * grid and writes it back into the same texture.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Unity.Common
{
    public static class TextureUtility
    {
        public static class ThreadData
        {
            /// <summary>
            /// Resizes the texture in place to width x height, taking the nearest source pixel.
            /// </summary>
            public static void ScalePoint(Texture2D tex, int width, int height)
            {
                if (tex == null || width <= 0 || height <= 0)
                    return;
                int srcWidth = tex.width;
                int srcHeight = tex.height;
                var src = tex.GetPixels();
                var dst = new Color[width * height];
                for (int y = 0; y < height; y++)
                {
                    // Each target row maps to source row y*srcHeight/height, multiplied as long to
                    // avoid int overflow and clamped to the last row. Scaling 4 rows down to 2
                    // picks rows 0 and 2.
                    int sy = Mathf.Min(srcHeight - 1, (int) ((long) y * srcHeight / height));
                    for (int x = 0; x < width; x++)
                    {
                        int sx = Mathf.Min(srcWidth - 1, (int) ((long) x * srcWidth / width));
                        dst[y * width + x] = src[sy * srcWidth + sx];
                    }
                }
                tex.Resize(width, height);
                tex.SetPixels(dst);
                tex.Apply();
            }
        }
    }
}
