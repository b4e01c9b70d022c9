namespace ServerViewModelLib
{
    /// <summary>
    /// Reads the columns that LiftExportMapping writes, by the same header names: the same map.
    /// </summary>
    public class LiftImportMapping : LiftExportMapping
    {
    }
}
