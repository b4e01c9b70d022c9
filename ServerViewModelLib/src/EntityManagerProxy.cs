namespace ServerViewModelLib
{
    /// <summary>
    ///     A static singleton entity manager proxy.
    /// </summary>
    public static class EntityManagerProxy
    {
        /// <summary>
        ///     The IEntityManager singleton instance.
        /// </summary>
        public static serverModelLib.IEntityManager Manager
        {
            // Must be set before any repository lookup, such as ImportGroupItem.IsEnabled, is
            // made.
            get;
            set;
        }
    }
}
