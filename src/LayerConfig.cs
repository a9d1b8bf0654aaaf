/// <summary>
/// The layers that the model preview camera and the thumbnail camera render.
/// </summary>
public static class LayerConfig
{
    public const int Preview = 8;
    public const int Thumbnail = 9;
}
