namespace CentralModelLib.Model
{
    /// <summary>
    /// The kind of central unit a tool works with; it picks the unit's own configuration hints.
    /// </summary>
    public enum CentralUnitType
    {
        Standard = 0,
        EasyDriveNT = 1,
    }
}
