/*
 * A control and an empty model for the example video view, adding no behavior.
 */
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.Example
{
    public class ExampleControl : ControlBase<ExampleControl,ExampleModel>
    {
    }

    public class ExampleModel : ModelBase
    {
    }
}
