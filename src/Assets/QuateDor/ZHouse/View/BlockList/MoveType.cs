namespace Assets.QuateDor.ZHouse.View.BlockList
{
    /// <summary>
    /// Direction of a list move; None when not moving.
    /// </summary>
    public enum MoveType
    {
        None, // 没有状态
        Left, // 左
        Right // 右
    }
}
