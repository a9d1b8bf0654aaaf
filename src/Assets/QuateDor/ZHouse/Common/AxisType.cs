namespace Assets.QuateDor.ZHouse.Common
{
    /// <summary>
    /// Where a model's pivot sits (BlockBaseData.axisType): Bottom lifts it by half its height,
    /// Back by its full height.
    /// </summary>
    public enum AxisType
    {
        Bottom = 1,
        Back = 2
    }
}
