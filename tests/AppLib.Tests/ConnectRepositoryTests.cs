/*
 * Exercises the connection repositories against a temp config file: a TCP tree of groups and
 * devices, and a USB login. The TCP tests first write a known tree with Serializer, load it
 * through ConnectTcpRepository, change it, and read it back with a second repository. The USB test
 * starts with no file at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppLib.Connect;
using SharedStrings;
using Xunit;

namespace AppLib.Tests
{
    public class ConnectRepositoryTests : IDisposable
    {
        /// <summary>
        /// A new name for each test instance keeps the tests from sharing a file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");

        /// <summary>
        /// A tree with a device inside a group, as a user left it. (An empty tree gets the
        /// default connection with LnApp's port, a WPF type.)
        /// </summary>
        private void SaveTree()
        {
            var group = new TcpHiearchicalItem(TcpHiearchicalItemType.Group) { Name = "Office" };
            group.Items.Add(new TcpHiearchicalItem(TcpHiearchicalItemType.Device) { Name = Resources.ConnectViewNewDeviceName + " 1", Address = "10.0.0.5", Port = 7007, Username = "Admin" });
            var tree = new ConnectTcp { SelectedItemName = "Office" };
            tree.Items.Add(group);
            Assert.True(Serializer.Serialize(typeof(ConnectTcp), _file, tree));
        }

        [Fact]
        public void TcpTree_AddsUniqueNamesRemovesKeepsHistoryAndReloads()
        {
            SaveTree();
            var repo = new ConnectTcpRepository(_file);
            var added = new List<TcpHiearchicalItem>();
            repo.NewDeviceItemAdded += added.Add;
            repo.NewGroupItemAdded += added.Add;
            TcpHiearchicalItem removed = null;
            repo.ItemRemoved += item => removed = item;
            Assert.True(repo.LoadFromFile());
            var office = repo.ConnectTcp.Items.Single();

            var device = repo.AddDeviceItem(office);
            var group = repo.AddGroupItem(null);
            var second = repo.AddDeviceItem(group);
            repo.RemoveItem(second);
            repo.AddHistoryItem("10.0.0.5");
            repo.AddHistoryItem("10.0.0.5");

            // Suffix 1 is already taken by the saved device, so the new one gets 2. Groups number
            // on their own and start at 1. The device added under the new group gets 3 because 2
            // is used in Office, so numbering runs across the whole tree, not per parent.
            Assert.Equal(Resources.ConnectViewNewDeviceName + " 2", device.Name);
            Assert.Equal(Resources.ConnectViewNewGroupName + " 1", group.Name);
            Assert.Equal(Resources.ConnectViewNewDeviceName + " 3", second.Name);
            Assert.Equal(new[] { device, group, second }, added);
            Assert.Same(second, removed);
            Assert.Empty(group.Items);
            // Path joins the names from the top level down with a backslash.
            Assert.Equal("Office\\" + device.Name, device.Path);
            Assert.False(device.ValidateAddress());
            // SaveToFile is never called here, so the reload below only sees the changes if the
            // repository writes them when they are made or on Dispose.
            repo.Dispose();

            var reloaded = new ConnectTcpRepository(_file);
            Assert.True(reloaded.LoadFromFile());
            var tree = reloaded.ConnectTcp;
            Assert.Equal(new[] { "Office", group.Name }, tree.Items.Select(i => i.Name));
            // Office holds both its saved device and the added one, and the loaded child's Parent
            // is the loaded group object itself.
            Assert.Equal(2, tree.Items[0].Items.Count);
            Assert.Same(tree.Items[0], tree.Items[0].Items[1].Parent);
            // The address added twice is kept once.
            Assert.Equal("10.0.0.5", tree.AddressHistory.Single().Address);
        }

        [Fact]
        public void TcpItem_NameMustBeUniqueInTheWholeTree()
        {
            SaveTree();
            var repo = new ConnectTcpRepository(_file);
            repo.LoadFromFile();
            var device = repo.AddDeviceItem(null);

            // The name clashes with the top-level group, so uniqueness is checked against groups
            // too and across levels.
            device.Name = "Office";

            Assert.False(device.ValidateName());
            device.Name = " ";
            Assert.False(device.ValidateName());
            device.Name = "Lab";
            Assert.True(device.ValidateName());
        }

        [Fact]
        public void UsbLogin_KeepsThePasswordEncryptedAcrossReload_AndAnUnkeptOneEmpty()
        {
            var repo = new ConnectUsbRepository(_file);
            // No file exists yet, so LoadFromFile returns false, and the login is then filled in
            // memory.
            Assert.False(repo.LoadFromFile());
            repo.ConnectUsb.Username = "Admin";
            repo.ConnectUsb.Password = "secret";
            repo.ConnectUsb.IsSavePassword = true;
            // Password reads back changed even though it was set before IsSavePassword, so the
            // property holds an encoded form, and GetPassword returns the plain text.
            Assert.NotEqual("secret", repo.ConnectUsb.Password);
            repo.Dispose();

            var reloaded = new ConnectUsbRepository(_file);
            bool loaded = false;
            // Loaded is subscribed before LoadFromFile so that the raise during the load is seen.
            reloaded.Loaded += () => loaded = true;
            Assert.True(reloaded.LoadFromFile());

            Assert.True(loaded);
            Assert.Equal("Admin", reloaded.ConnectUsb.Username);
            Assert.True(reloaded.ConnectUsb.IsSavePassword);
            Assert.Equal("secret", reloaded.ConnectUsb.GetPassword());
            Assert.DoesNotContain("secret", File.ReadAllText(_file));

            // Not kept: the connect page clears it, and the next visit finds the box empty.
            reloaded.ConnectUsb.IsSavePassword = false;
            reloaded.ConnectUsb.Password = string.Empty;
            Assert.True(reloaded.SaveToFile());
            Assert.True(reloaded.LoadFromFile());
            Assert.Equal("", reloaded.ConnectUsb.Password);
            Assert.Equal("", reloaded.ConnectUsb.GetPassword());
        }

        public void Dispose()
        {
            File.Delete(_file);
        }
    }
}
