/*
 * Runs the block list's user actions: deleting an item after the user confirms, searching, and
 * turning category codes into a readable "first/second/third" name path. Delete and search call
 * BlockServer asynchronously and report the outcome in a tip view. Search writes its result to
 * Model.DataList, so every subscriber to that attribute redraws. The two GetCategoryByCode
 * overloads read the catalog the model has already loaded; until it loads, they return an empty
 * string.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.MsgBox;
using Assets.QuateDor.ZHouse.View.Tip;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.BlockList
{
    public class BlockListControl : ControlBase<BlockListControl, BlockListModel>
    {
        /// <summary>
        /// The request is sent only from the confirm callback; passing cancel as null means
        /// dismissing the box does nothing. The finish callback runs only when the server returns
        /// code 1, so callers can remove the item from the UI knowing the delete succeeded.
        /// </summary>
        public void DeleteBlockOrTiling(BlockItem item, System.Action finish)
        {
            var isBlock = item.IsBlock;
            ViewManager.Inst.OpenView<MsgBoxView>().Display("确认删除该" + (isBlock ? "模型" : "贴图") + "？", () =>
            {
                // When AppGlobal.User is null, companyId and passportId are sent as null through
                // the null-conditional access; the id and userId are always set.
                var parm = new DeleteBlockParm
                {
                    id = item.ItemData.id,
                    userId = AppGlobal.UserId,
                    companyId = AppGlobal.User?.companyId,
                    passportId = AppGlobal.User?.passportId,
                };
                BlockServer.Delete(parm, isBlock, (code) =>
                {
                    // Every code other than 1, including error codes, is reported as a failure,
                    // and finish is skipped.
                    ViewManager.Inst.OpenView<TipView>().InitShow(code == 1 ? "删除成功" : "删除失败");
                    if (code == 1)
                    {
                        finish?.Invoke();
                    }
                });
            }, cancel: null);
        }

        /// <summary>
        /// The block/tiling choice and the public flag are read from the model when Search is
        /// called. The loading view is closed in the callback before parsing.
        /// </summary>
        public void Search(string key)
        {
            var isBlock = Model.Type == DataType.Block;
            ViewManager.Inst.OpenView<LoadingView>().InitContent("搜索中");
            BlockServer.Search(key, isBlock, Model.IsPublic, (json) =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                var dataList = BlockServer.ParseBlockList(json, isBlock);
                // An empty result still replaces the list below, so the view is cleared and shows
                // the tip instead of keeping the old items.
                if (dataList.Count == 0)
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("抱歉，没有找到相关" + (isBlock ? "模型" : "贴图"));
                }

                Model.DataList.Value = dataList;
            });
        }

        /// <summary>
        /// Walks the catalog tree level by level and returns names joined by "/". If the matched
        /// first- or second-level entry has a null child list, the search stops with an empty
        /// string. Example: codes A, B, C with A named Doors, its child B named Wood and B's child
        /// C named Oak give "Doors/Wood/Oak". An unmatched third code moves on to later entries,
        /// then returns empty.
        /// </summary>
        public string GetCategoryByCode(string firstCode, string secondCode, string thirdCode)
        {
            foreach (var firstCategoryData in Model.CatalogList)
            {
                if (firstCategoryData.code != firstCode) continue;
                if (firstCategoryData.childrenModelCategoryDTOList == null)
                {
                    return string.Empty;
                }

                foreach (var secondCategoryData in firstCategoryData.childrenModelCategoryDTOList)
                {
                    if (secondCategoryData.code != secondCode) continue;
                    // As at the first level, a match without children ends the search.
                    if (secondCategoryData.childrenModelCategoryDTOList == null)
                    {
                        return string.Empty;
                    }
                    foreach (var thirdCategoryData in secondCategoryData.childrenModelCategoryDTOList)
                    {
                        if (thirdCategoryData.code == thirdCode)
                        {
                            return firstCategoryData.name + "/" + secondCategoryData.name + "/" + thirdCategoryData.name;
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same walk as the string overload, with the three codes taken from the data's
        /// firstCategoryCode, secondCategoryCode and thirdCategoryCode fields.
        /// </summary>
        public string GetCategoryByCode(ObjectBaseData data)
        {
            foreach (var firstCategoryData in Model.CatalogList)
            {
                if (firstCategoryData.code != data.firstCategoryCode)
                    continue;
                if (firstCategoryData.childrenModelCategoryDTOList == null)
                {
                    return string.Empty;
                }

                foreach (var secondCategoryData in firstCategoryData.childrenModelCategoryDTOList)
                {
                    if (secondCategoryData.code != data.secondCategoryCode)
                        continue;
                    if (secondCategoryData.childrenModelCategoryDTOList == null)
                    {
                        return string.Empty;
                    }
                    foreach (var thirdCategoryData in secondCategoryData.childrenModelCategoryDTOList)
                    {
                        if (thirdCategoryData.code == data.thirdCategoryCode)
                        {
                            return firstCategoryData.name + "/" + secondCategoryData.name + "/" + thirdCategoryData.name;
                        }
                    }
                }
            }

            return string.Empty;
        }
    }
}
