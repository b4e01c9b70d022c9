namespace CentralViewModelLib.DeviceInfo
{
    /// <summary>
    /// Fireman unit kind, from the "subtype" attribute of hwsetup.xml.
    /// </summary>
    public enum AudioUnitSubType
    {
        OneButton,
        TwoButton
    }
}
