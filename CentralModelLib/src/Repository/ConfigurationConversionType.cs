namespace CentralModelLib.Repository
{
    /// <summary>
    /// Kind of change that converting a configuration to the unit's schema makes to an option.
    /// </summary>
    public enum ConfigurationConversionType
    {
        ADDED,
        REMOVED,
        TRUNCATION,
    }
}
