namespace CentralModelLib.Model
{
    /// <summary>
    /// The user's own IO script, compiled with the IO settings when it is activated.
    /// </summary>
    public class IOScriptModel
    {
        public string Script { get; set; }
        public bool IsActivated { get; set; }
    }
}
