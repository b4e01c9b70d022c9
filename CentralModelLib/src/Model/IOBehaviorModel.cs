namespace CentralModelLib.Model
{
    /// <summary>
    /// One behaviour of an action or a notification; Type names it, as NotificationModel's
    /// BehaviourTypes list them. A notification's behaviour also keeps the status call event and
    /// the system text it sends.
    /// </summary>
    public class IOBehaviorModel
    {
        public string Type { get; set; }
        public int StatusCallId { get; set; }
        public int SysTextId { get; set; }

        /// <summary>
        /// Names of the behaviours that the given script version supports.
        /// </summary>
        public static string[] GetBehaviors(int scriptVersion)
        {
            return NotificationModel.GetBehaviors(scriptVersion);
        }
    }
}
