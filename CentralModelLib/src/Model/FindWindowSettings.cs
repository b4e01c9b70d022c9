namespace CentralModelLib.Model
{
    /// <summary>
    /// The last search of the log view's find window.
    /// </summary>
    public class FindWindowSettings
    {
        public FindWindowSettings()
        {
            Down = true;
        }

        public string Text { get; set; }
        public bool Down { get; set; }
        public bool IsCaseSensitive { get; set; }
    }
}
