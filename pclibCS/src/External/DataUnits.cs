namespace pclibCS.External
{
    /// <summary>
    /// Type of the external data unit, as the ExtDataUnit "type" attribute of hwinfo.xml gives it.
    /// </summary>
    public enum DataUnits
    {
        Rs232 = 30,
        Ethernet = 31,
    }
}
