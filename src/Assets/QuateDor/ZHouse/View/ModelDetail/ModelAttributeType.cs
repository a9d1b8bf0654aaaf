namespace Assets.QuateDor.ZHouse.View.ModelDetail
{
    /// <summary>
    /// Values are positional, 0 to 14; inserting a member shifts every later value.
    /// </summary>
    public enum ModelAttributeType
    {
        Name, // 名称
        Category, // 种类
        Shape, // 轮廓
        OverLap, // 是否可以重叠
        Width, // 宽
        Height, // 高
        Thick, // 厚
        Distance, // 距离
        DistanceType, // 距离种类
        Axis, // 锚点
        Rotation, // 自身旋转
        Orientation, // 朝向
        AdsorbType, // 吸附类别
        LightType, // 材质的类别
        Materail // 材质材质类别
    }
}
