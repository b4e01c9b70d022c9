namespace CentralModelLib.Repository
{
    /// <summary>
    /// The unit's external line module, as EXT_LINE_TYPE of /proc/monitor gives it.
    /// </summary>
    public enum ModuleType
    {
        Unknown = 0,
        EasyDrive = 1,
    }
}
