namespace pclibCS.External
{
    /// <summary>
    /// States follow in this order as the session is set up.
    /// </summary>
    public enum ELnPclibState
    {
        DISCONNECTED,       /* not connected yet */
        CONNECTED,          /* connected, not version used yet */
        VERSION_OK,         /* version ok, not authenticated yet */
        AUTH_OK             /* authentication ok */
    }
}
