/*
 * Shared styling and event keys for the block menu: a selection color and per-level text colors as
 * Color32 values, sprites for the collapse and expand row buttons, and string names for the
 * child-height and list update events.
 */
using Assets.QuateDor.ZHouse.Manager;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View
{
    public class BlockMenuContent
    {
        public static readonly Color32 SelectColor = new Color32(243, 107, 27, 255); // F36B1BFF
        public static readonly Color32 ModeTextNormalColor = new Color32(102, 102, 102, 255); // 666666FF
        public static readonly Color32 FirstTextNormalColor = new Color32(102, 102, 102, 255); // 666666FF
        public static readonly Color32 SecendTextNormalColor = new Color32(51, 51, 51, 255); // 333333FF
        public static readonly Color32 ThirdTextNormalColor = new Color32(153, 153, 153, 255); // 999999FF
        /// <summary>
        /// Both sprites are loaded once, when the class is first initialised, and are then shared
        /// by every menu that reads them, not loaded again per menu.
        /// </summary>
        public static Sprite UpRowTexture = ResourceManager.LoadViewUI<Sprite>("BlockMenu/btn_sq");
        public static Sprite DownRowTexture = ResourceManager.LoadViewUI<Sprite>("BlockMenu/btn_zk");
        public const string UpdateFirstChildHeight = "UpdateSeendChildHeight";
        public const string UpdateSeCendChildHeight = "UpdateSeCendChildHeight";
        public const string UpdateThirdChildHeight = "UpdateThirdChildHeight";
        /// <summary>
        /// The block list and tiling list refresh events are separate keys, so a listener for one
        /// is not triggered by the other.
        /// </summary>
        public const string UpdateBlockList = "UpdateBlockList";
        public const string UpdateTilingList = "UpdateTilingList";
    }
}
