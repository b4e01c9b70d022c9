using System.IO;

namespace CentralModelLib.Repository
{
    /// <summary>
    /// The notification settings that ConfigurationRepository loads, converts, compiles and saves
    /// together with the unit's configuration.
    /// </summary>
    public interface INotificationsRepository
    {
        /// <summary>
        /// Replaces the settings with the defaults and returns their script version.
        /// </summary>
        int NewNotifications();

        /// <summary>
        /// True when loading dropped notifications or behaviours that scriptVersion lacks.
        /// </summary>
        bool DeserializeNotificationsConfig(Stream sr, int scriptVersion);

        void Serialize(StreamWriter writer);

        bool ConvertNotifications(int unitVersion);

        bool ContainsNotifs();

        int GetNotificationsCount();

        object GetNotification(int idx);
    }
}
