/*
 * Declares a fixed set of behavior kinds as a plain enum.
 */
namespace CentralModelLib.Model
{
    public enum BehaviorType
    {
        /// <summary>
        /// Unnumbered members default to 0, 1, 2, so reordering changes values.
        /// </summary>
        Activation,
        Deactivation,
        SendSMS
    }
}
