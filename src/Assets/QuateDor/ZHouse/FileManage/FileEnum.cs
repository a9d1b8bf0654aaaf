using UnityEngine;

namespace Assets.QuateDor.ZHouse.FileManage
{
    /// <summary>
    /// Kinds of stored image: a captured shot or a copied picture.
    /// </summary>
    public enum FileEnum
    {
        /// <summary>
        /// 拍摄图
        /// </summary>
        Thumbnail,
        /// <summary>
        /// 拷贝图
        /// </summary>
        CopyFigure
    }
}
