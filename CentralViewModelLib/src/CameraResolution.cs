namespace CentralViewModelLib
{
    /// <summary>
    /// Image sizes a camera's resolution option takes, named as the Resolution texts of the
    /// resources; the camera detail offers their values.
    /// </summary>
    public enum CameraResolution : long
    {
        Resolution160x80,
        Resolution320x240,
        Resolution640x480,
        Resolution1280x1024
    }
}
