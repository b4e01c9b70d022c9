namespace CentralModelLib.Repository
{
    /// <summary>
    /// What the unit's licence file allows.
    /// </summary>
    public class License
    {
        /// <summary>
        /// The SIM cards (IMSI) the unit accepts; empty when the licence sets no limit.
        /// </summary>
        public string AllowedImsiNumbers { get; set; }
    }

    /// <summary>
    /// Result of checking a licence file. Names of one meaning share one value.
    /// </summary>
    public enum CheckLicenseResult
    {
        Valid,
        Ok = Valid,
        NotValid,
        SerialNumberNotMatch,
    }
}
