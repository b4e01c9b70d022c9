/*
 * Holds the notifications configuration as a NotificationsSettings object and keeps it in step
 * with the notification definitions from External for a given script or unit version. A
 * configuration either comes from XML through DeserializeNotificationsConfig, which falls back to
 * defaults when the stream yields nothing or fails, or is built fresh by NewNotifications; both
 * paths use newNotificationsCfg for defaults. ConvertNotifications then adds missing definitions,
 * drops unknown notifications and drops behaviours not offered for the version. The remaining
 * members read or serialize the shared NotificationsConfiguration property, so one of the loading
 * methods must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CentralModelLib.Model;
using System.Xml.Serialization;
using System.Xml.Schema;
using luaLibCS;

namespace CentralModelLib.Repository
{
    public class LiftIPNotificationsRepository : INotificationsRepository
    {
        public NotificationsSettings NotificationsConfiguration { get; private set; }
        /// <summary>
        /// Replaces any current configuration with defaults for the script version reported by
        /// External and returns that same version.
        /// </summary>
        public int NewNotifications()
        {
            NotificationsConfiguration = newNotificationsCfg(External.GetScriptVersion());
            return External.GetScriptVersion();
        }

        /// <summary>
        /// Deserializes Notification configuration with stream
        /// </summary>
        /// <param name="sr"></param>
        public bool DeserializeNotificationsConfig(Stream sr, int scriptVersion)
        {
            // On success this returns the result of ConvertNotifications, which is true only when
            // something was removed during normalisation; any exception, such as malformed XML,
            // leaves a default configuration and returns false.
            try
            {
                // Deserialize to NotificationsSettings
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(NotificationsSettings));
                NotificationsConfiguration = (NotificationsSettings)xmlSerializer.Deserialize(sr);
                if (NotificationsConfiguration == null)
                {
                    // A null deserialization result is replaced by defaults before conversion, so
                    // conversion has a configuration to work on.
                    NotificationsConfiguration = newNotificationsCfg(scriptVersion);
                }
                return ConvertNotifications(scriptVersion);
            }
            catch
            {
                NotificationsConfiguration = newNotificationsCfg(scriptVersion);
            }
            return false;
        }
        /// <summary>
        /// Serializes Notifications configuration into given stream
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(StreamWriter writer)
        {
            var serializer = new XmlSerializer(typeof(NotificationsSettings));
            serializer.Serialize(writer, NotificationsConfiguration);
        }
        /// <summary>
        /// Adds and remove notifications and behaviours
        /// </summary>
        public bool ConvertNotifications(int unitVersion)
        {
            // Convert & normalise Notifications
            // 1. Make list of valid NotifDef
            IEnumerable<External.NotifDef> notifdefs = External.GetNotifications().Where(x=> x.version<=unitVersion && x.code != 0);

            // Set only by removals; adding missing notifications does not count. Example: four
            // stored entries, one with unknown code 99, and four valid definitions: the first
            // block adds the one missing definition, the count becomes five, so the second block
            // runs and removes code 99, returning true.
            bool someRemoved = false;
            // 2. If there are less notifs then need, add some default
            if (NotificationsConfiguration.Notifications.Count <= notifdefs.Count())
            {
                foreach (External.NotifDef notif in notifdefs)
                {
                    if (NotificationsConfiguration.Notifications.FirstOrDefault(x => x.TypeEnumValue == notif.code) == null)
                    {
                        NotificationsConfiguration.Notifications.Add
                        (
                            new NotificationModel
                            {
                                Type = notif.name,
                                TypeEnumValue = notif.code
                            }
                        );
                    }
                }
            }
            if (NotificationsConfiguration.Notifications.Count > notifdefs.Count())
            {
                // Walks backwards so RemoveAt does not shift entries that have not yet been
                // checked.
                for (int i = NotificationsConfiguration.Notifications.Count - 1; i > -1; i--)
                {
                    if (notifdefs.FirstOrDefault(x => x.code == NotificationsConfiguration.Notifications[i].TypeEnumValue) == null)
                    {
                        NotificationsConfiguration.Notifications.RemoveAt(i);
                        someRemoved = true;
                    }
                }
            }

            // 2. Now fix existing items
            string[] behaviorList = CentralModelLib.Model.NotificationModel.GetBehaviors(unitVersion);
            foreach (NotificationModel action in NotificationsConfiguration.Notifications)
            {
                for ( int i = action.Behaviours.Count -1 ; i>=0; i--)
                {
                    // A behaviour survives only if its Type appears exactly in the list returned
                    // for this unit version.
                    if (behaviorList.FirstOrDefault(x => x == action.Behaviours[i].Type) == null)
                    {
                        action.Behaviours.RemoveAt(i);
                        someRemoved = true;
                    }
                }
            }

            return someRemoved;
        }
        /// <summary>
        /// Called during inicialization when configuration file do not exist. Generate default cfg data
        /// </summary>
        /// <returns></returns>
        private NotificationsSettings newNotificationsCfg(int scriptVersion)
        {
            NotificationsSettings retVal = new NotificationsSettings();
            retVal.Notifications = new List<NotificationModel>();
            // Add default notifications
            Array values = Enum.GetValues(typeof(luaLibCS.Generated.Enums.NotificationType));
            External.NotifDef[] notifs = External.GetNotifications();
            foreach (var val in values)
            {
                if (!val.Equals(luaLibCS.Generated.Enums.NotificationType.HOST_REACHABLE) && notifs.FirstOrDefault(x => x.code == (int)val && x.version <= scriptVersion) != null)
                {
                    retVal.Notifications.Add(new NotificationModel
                    {
                        Type = Enum.GetName(typeof(luaLibCS.Generated.Enums.NotificationType), val),
                        TypeEnumValue = (int)val,
                    });
                }
            }
            return retVal;
        }
        /// <summary>
        /// Returns true if any notification has some behaviours
        /// </summary>
        /// <returns></returns>
        public bool ContainsNotifs()
        {
            return NotificationsConfiguration.Notifications.Any(c => c.Behaviours.Count > 0);
        }

        public int GetNotificationsCount()
        {
            // Returns 0 before any configuration has been loaded or created.
            if (NotificationsConfiguration != null)
                return NotificationsConfiguration.Notifications.Count;
            return 0;
        }

        public object GetNotification(int idx)
        {
            return NotificationsConfiguration.Notifications[idx];
        }
    }
}
