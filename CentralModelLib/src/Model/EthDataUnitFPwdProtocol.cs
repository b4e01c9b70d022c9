namespace CentralModelLib.Model
{
    /// <summary>
    /// Protocol of a port forwarding rule of the Ethernet data unit, as its option stores it.
    /// </summary>
    public enum EthDataUnitFPwdProtocol
    {
        TCP = 0,
        UDP = 1,
    }
}
