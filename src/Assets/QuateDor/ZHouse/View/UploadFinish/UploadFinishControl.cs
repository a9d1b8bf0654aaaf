/*
 * Stores the given data in Model.BaseData before opening UploadFinishView, so the data is in place
 * when the view opens.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.UploadFinish
{
	public class UploadFinishControl : ControlBase<UploadFinishControl, UploadFinishModel>
	{
		public void OpenView(ObjectBaseData data)
		{
			Model.BaseData = data;
			ViewManager.Inst.OpenView<UploadFinishView>();
		}
	}
}
