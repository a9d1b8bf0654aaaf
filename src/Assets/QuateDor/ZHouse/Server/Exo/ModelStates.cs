namespace Assets.QuateDor.ZHouse.Server.Exo
{
    /// <summary>
    /// Stages of a model conversion job, as the model server's /getstat/ answers them in "stat".
    /// </summary>
    public enum ModelStates
    {
        Start = 0,
        Fetch = 1,
        Dispatch = 2,
        Export = 3,
        Process = 4,
        UploadCDN = 5
    }
}
