/*
 * Holds the fixed triangle-count and tile-size choices for the compression dialog and the option
 * lists built from them.
 */
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.Model;

namespace Assets.QuateDor.ZHouse.View.Compress
{
    public class CompressModel:ModelBase
    {
        public ModelAttTypeList FaceCountSelectRect;
        public ModelAttTypeList SizeSelectRect;
        public List<int> TrisTypes;
        public List<int> TilSizeTypes;

        public ModelPreview Preview;

        public CompressModel()
        {
            TrisTypes = new List<int>()
            {
                2000,
                3000,
                4000,
                5000
            };

            // Ordered largest first, so index 1 is 512.
            TilSizeTypes = new List<int>()
            {
                1024,
                512,
                256,
                128
            };        

        }

        /// <summary>
        /// Only the built option lists are cleared, so CompressControl.SetCompressAtt must rebuild
        /// them before a view binds them again.
        /// </summary>
        public override void Reset()
        {
            FaceCountSelectRect = null;
            SizeSelectRect = null;
        }
    }
}
