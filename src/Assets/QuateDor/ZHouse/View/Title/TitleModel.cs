/*
 * Holds an observable flag, initially true, that controls whether the title view's toggle group is
 * visible.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.Title
{
	public class TitleModel:Code.ModelBase
	{
		public Attribute<bool> ShowBlockMenu = new Attribute<bool>(true);
	}
}
