using System.Collections.Generic;
using System.Linq;
using luaLibCS;
using luaLibCS.Generated.Enums;

namespace CentralModelLib.Model
{
    /// <summary>
    /// One notification of the unit and the behaviours it runs. Type is the NotificationType
    /// name and TypeEnumValue its code.
    /// </summary>
    public class NotificationModel
    {
        public NotificationModel()
        {
            Behaviours = new List<IOBehaviorModel>();
        }

        public string Type { get; set; }
        public int TypeEnumValue { get; set; }
        public List<IOBehaviorModel> Behaviours { get; set; }

        /// <summary>
        /// Behaviours the scripts can run, with the script version that brought each in: the three
        /// of BehaviorType first, then the two that only resources name; versions 0 to 3, as the
        /// behaviour filter of the notification view model describes.
        /// </summary>
        public static readonly External.ActionDef[] BehaviourTypes = new External.ActionDef[]
        {
            new External.ActionDef(BehaviorType.Activation.ToString(), 0),
            new External.ActionDef(BehaviorType.Deactivation.ToString(), 0),
            new External.ActionDef(BehaviorType.SendSMS.ToString(), 1),
            new External.ActionDef("StatusCall", 2),
            new External.ActionDef("SendSysMsg", 3),
        };

        /// <summary>
        /// Status call events a notification's status call can report, by notification code, the
        /// first being the default: each notification has its own event. A program adds the codes
        /// of its own unit.
        /// </summary>
        public static readonly Dictionary<int, StatusCallEvent[]> SupportedStatusCalls = new Dictionary<int, StatusCallEvent[]>
        {
            { (int)NotificationType.SYS_RESCUE_END, new[] { StatusCallEvent.RescueEnd } },
            { (int)NotificationType.SYS_AUDIO_ERROR, new[] { StatusCallEvent.AudioError } },
            { (int)NotificationType.SYS_AUDIO_FIXED, new[] { StatusCallEvent.AudioFixed } },
            { (int)NotificationType.SYS_BATTERY_REPLACE, new[] { StatusCallEvent.BatteryReplace } },
            { (int)NotificationType.SYS_BATTERY_REPLACED_OK, new[] { StatusCallEvent.BatteryReplacedOk } },
            { (int)NotificationType.SYS_BUTTON_STUCK, new[] { StatusCallEvent.ButtonStuck } },
            { (int)NotificationType.SYS_BUTTON_UNSTUCK, new[] { StatusCallEvent.ButtonUnstuck } },
        };

        /// <summary>
        /// System texts a notification's system message can send, by notification code, the
        /// first being the default; each notification has the text of its own code.
        /// </summary>
        public static readonly Dictionary<int, int[]> SupportedSysTexts = SupportedStatusCalls.Keys.ToDictionary(code => code, code => new[] { code });

        /// <summary>
        /// Names of the behaviours that the given script version supports, in table order.
        /// </summary>
        public static string[] GetBehaviors(int scriptVersion)
        {
            return BehaviourTypes.Where(b => b.version <= scriptVersion).Select(b => b.name).ToArray();
        }
    }
}
