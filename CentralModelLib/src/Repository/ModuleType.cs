namespace CentralModelLib.Repository
{
    /// <summary>
    /// The unit's external line module, as EXT_LINE_TYPE of /proc/monitor gives it. The tree
    /// fixes no value: Unknown is the default, 0.
    /// </summary>
    public enum ModuleType
    {
        Unknown,
        EasyDrive,
    }
}
