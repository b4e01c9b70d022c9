namespace CentralViewModelLib
{
    /// <summary>
    /// Camera kinds a camera's type option takes; the camera detail offers their values.
    /// </summary>
    public enum CameraType : long
    {
        Analog,
        Ip
    }
}
