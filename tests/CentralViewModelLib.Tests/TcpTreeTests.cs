/*
 * Tests the connection tree view models on a ConnectTcpRepository loaded from a temp file holding
 * one group. A device password is held and saved only in protected form, and GetPassword returns
 * it in plain text. Names and addresses are checked against the whole tree. No unit is needed
 * here, so the class is outside the Unit collection.
 */
using System.IO;
using System.Linq;
using AppLib;
using AppLib.Connect;
using Xunit;

namespace CentralViewModelLib.Tests
{
    public class TcpTreeTests
    {
        /// <summary>
        /// The user's tree with one group. (An empty tree gets the default connection with
        /// LnApp's port, a WPF type.)
        /// </summary>
        private static ConnectTcpRepository LoadTree(string file)
        {
            var tree = new ConnectTcp();
            tree.Items.Add(new TcpHiearchicalItem(TcpHiearchicalItemType.Group) { Name = "Office" });
            // The tree is serialized first so the repository has a file to load.
            Assert.True(Serializer.Serialize(typeof(ConnectTcp), file, tree));
            var repo = new ConnectTcpRepository(file);
            Assert.True(repo.LoadFromFile());
            return repo;
        }

        [Fact]
        public void DevicePassword_IsKeptEncrypted()
        {
            string file = Path.GetTempFileName();
            var repo = LoadTree(file);
            var device = new TcpTreeDeviceItemViewModel(repo.AddDeviceItem(null), null);

            device.Password = "s3cret";

            // The item holds the protected form and the Password property does not return the
            // secret; only GetPassword gives the plain text back.
            Assert.DoesNotContain("s3cret", device._Item.Password);
            Assert.Equal("hrdloprdlo", device.Password);
            Assert.Equal("s3cret", device.GetPassword());
            Assert.True(repo.SaveToFile());
            Assert.DoesNotContain("s3cret", File.ReadAllText(file));

            // A second repository reads the saved file, so the password survives serialization and
            // is unprotected again.
            var loaded = new ConnectTcpRepository(file);
            Assert.True(loaded.LoadFromFile());
            var item = loaded.ConnectTcp.Items.Single(i => i.Name == device.Name);
            Assert.Equal("s3cret", new TcpTreeDeviceItemViewModel(item, null).GetPassword());

            // Text that is no protected password gives an empty one.
            item.Password = "not protected";
            Assert.Equal("", new TcpTreeDeviceItemViewModel(item, null).GetPassword());
            File.Delete(file);
        }

        [Fact]
        public void Names_AreCheckedAcrossTheTree()
        {
            string file = Path.GetTempFileName();
            var repo = LoadTree(file);
            var group = new TcpTreeGroupItemViewModel(repo.ConnectTcp.Items.Single(), null);
            var device = new TcpTreeDeviceItemViewModel(repo.AddDeviceItem(group._Item), group);

            Assert.Null(device["Name"]);
            // Office is already the group's name, so the device cannot take it.
            device.Name = "Office";
            Assert.Equal(SharedStrings.Resources.ConnectViewInvalidNameOrExistName, device["Name"]);
            // An empty address is refused on the device, while the group reports no address error.
            device.Address = "";
            Assert.Equal(SharedStrings.Resources.ConnectViewInvalidName, device["Address"]);
            Assert.Null(group["Address"]);
            File.Delete(file);
        }
    }
}
