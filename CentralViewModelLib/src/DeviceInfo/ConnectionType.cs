namespace CentralViewModelLib.DeviceInfo
{
    /// <summary>
    /// Bus that a connection line of the HW setup diagram draws.
    /// </summary>
    public enum ConnectionType
    {
        SplitterBus,
        AudioUnitBus
    }
}
