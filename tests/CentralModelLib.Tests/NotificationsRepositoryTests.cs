/*
 * Tests LiftIPNotificationsRepository without the unit. NewNotifications fills the default set for
 * the program's script version. DeserializeNotificationsConfig reads a settings XML for a given
 * script version, drops notification codes and behaviours that version does not know, swaps an
 * obsolete code for a missing one, and falls back to the defaults on unreadable XML.
 * ContainsNotifs is false for the defaults and true after the first file is read.
 */
using System.IO;
using System.Linq;
using System.Text;
using CentralModelLib.Repository;
using Xunit;

namespace CentralModelLib.Tests
{
    public class NotificationsRepositoryTests
    {
        private static Stream Xml(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void NewNotifications_HoldsEveryNotificationOfTheScriptVersionButHostReachable()
        {
            var repo = new LiftIPNotificationsRepository();

            // NewNotifications returns the script version whose notifications it built.
            Assert.Equal(luaLibCS.External.GetScriptVersion(), repo.NewNotifications());

            var types = repo.NotificationsConfiguration.Notifications.Select(n => n.Type).ToArray();
            // Seven notification types, with HOST_REACHABLE left out.
            Assert.Equal(7, types.Length);
            Assert.DoesNotContain("HOST_REACHABLE", types);
            Assert.False(repo.ContainsNotifs());
        }

        [Fact]
        public void DeserializeNotificationsConfig_DropsWhatTheUnitsScriptVersionDoesNotKnow()
        {
            var repo = new LiftIPNotificationsRepository();
            // Code 1 carries an SMS and a system-message behaviour, codes 2 to 7 are bare, and 99
            // is unknown to every version.
            var settings =
                "<NotificationsSettings><Notifications>" +
                "<NotificationModel><Type>SYS_RESCUE_END</Type><TypeEnumValue>1</TypeEnumValue><Behaviours>" +
                "<IOBehaviorModel><Type>SendSMS</Type></IOBehaviorModel><IOBehaviorModel><Type>SendSysMsg</Type><SysTextId>1</SysTextId></IOBehaviorModel>" +
                "</Behaviours></NotificationModel>" +
                string.Concat(new[] { 2, 3, 4, 5, 6, 7, 99 }.Select(code => "<NotificationModel><TypeEnumValue>" + code + "</TypeEnumValue></NotificationModel>")) +
                "</Notifications></NotificationsSettings>";

            // Script version 1 knows no system message, and no version knows code 99.
            Assert.True(repo.DeserializeNotificationsConfig(Xml(settings), 1));

            var rescue = repo.NotificationsConfiguration.Notifications.Single(n => n.TypeEnumValue == 1);
            // The system-message behaviour is dropped for script version 1, leaving only the SMS.
            Assert.Equal(new[] { "SendSMS" }, rescue.Behaviours.Select(b => b.Type));
            // Code 99 is dropped, leaving codes 1 to 7 in order.
            Assert.Equal(Enumerable.Range(1, 7), repo.NotificationsConfiguration.Notifications.Select(n => n.TypeEnumValue));
            Assert.True(repo.ContainsNotifs());

            // A file that cannot be read leaves the defaults.
            Assert.False(repo.DeserializeNotificationsConfig(Xml("<broken"), 3));
            // After the failed read the seven defaults are back, and ContainsNotifs is false
            // again.
            Assert.Equal(7, repo.GetNotificationsCount());
            Assert.False(repo.ContainsNotifs());
        }

        [Fact]
        public void DeserializeNotificationsConfig_SwapsAnObsoleteTypeForAMissingOneOfTheSameCount()
        {
            var repo = new LiftIPNotificationsRepository();
            // Codes 1 to 6 plus the unknown 99: the count matches the seven types, so 99 is
            // replaced by the missing 7.
            var settings = "<NotificationsSettings><Notifications>" +
                string.Concat(new[] { 1, 2, 3, 4, 5, 6, 99 }.Select(code => "<NotificationModel><TypeEnumValue>" + code + "</TypeEnumValue></NotificationModel>")) +
                "</Notifications></NotificationsSettings>";

            Assert.True(repo.DeserializeNotificationsConfig(Xml(settings), 3));

            // Sorted before comparing, because only the resulting set is checked, not where the
            // swapped code ends up.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, repo.NotificationsConfiguration.Notifications.Select(n => n.TypeEnumValue).OrderBy(c => c));
        }
    }
}
