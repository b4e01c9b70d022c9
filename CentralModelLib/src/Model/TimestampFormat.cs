namespace CentralModelLib.Model
{
    /// <summary>
    /// How the log view shows record times.
    /// </summary>
    public enum TimestampFormat
    {
        ShortTime,
    }
}
