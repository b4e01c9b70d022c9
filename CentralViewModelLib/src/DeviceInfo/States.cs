namespace CentralViewModelLib.DeviceInfo
{
    /// <summary>
    /// Device state of a unit, from the "state" attribute of hwsetup.xml (parsed ignoring case).
    /// </summary>
    public enum States
    {
        Disconnected,
        Connected,
        Upgrading,
        Ready,
        In_Call
    }
}
