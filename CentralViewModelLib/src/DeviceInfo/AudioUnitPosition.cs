namespace CentralViewModelLib.DeviceInfo
{
    /// <summary>
    /// Place of an audio unit in its shaft, from the "pos" attribute of hwsetup.xml.
    /// </summary>
    public enum AudioUnitPosition
    {
        Unknown,
        MachineRoom,
        Shaft,
        Fireman,
        Intercom,
        Car,
        CarBottom,
        CarTop,
        Camera,
        ShaftAntivandal,
        Car2,
        Car2Top,
        Car2Bottom
    }
}
