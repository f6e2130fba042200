/*
 * Tests of FTP listing and navigation. FtpEntry.Parse is checked on Unix-style listing lines.
 * FtpManagerPage is driven against a pyftpdlib server run with python3 on a free port, serving a
 * temp folder that holds one subfolder. Buttons and menu items are found by their condition
 * strings through Helpers.Item, which updates their state first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using DWLManager.FtpManager;
using DWLManager.FtpManager.Presentation;
using Xunit;

namespace DWLManager.Tests
{
    public class FtpTests
    {
        [Fact]
        public void ListingLinesAreParsed()
        {
            FtpEntry folder = FtpEntry.Parse("drwxr-xr-x   2 user group     4096 Dec 13 16:46 sub");
            // The double space checks that inner spaces survive in the name, and the year-form
            // date gives midnight.
            FtpEntry file = FtpEntry.Parse("-rw-r--r--   1 user group  3000000 Jan  2  2025 my  file.txt");

            Assert.True(folder.IsFolder);
            Assert.Equal("sub", folder.Name);
            Assert.False(file.IsFolder);
            Assert.Equal(3000000, file.Size);
            Assert.Equal(new DateTime(2025, 1, 2), file.Modified);
            Assert.Equal("my  file.txt", file.Name);
            // The "total" header line yields null.
            Assert.Null(FtpEntry.Parse("total 8"));
        }

        [Fact]
        public void GoOpenAndUpFollowTheAddressAndTheFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(root, "sub dir"));
            int port = Helpers.FreePort();
            // The server is killed in finally even when an assert fails.
            Process server = Process.Start("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d " + root);
            try
            {
                FtpManagerPage page = new FtpManagerPage();
                ToolStripItem address = page.ToolBar.Items[0];
                Func<ToolStripItemCollection, string, ToolStripItem> item = (items, condition) =>
                    Helpers.Item(page, items, "FtpManager, " + condition);
                // This waits for the listing thread to clear the status, then moves its result
                // into the grid.
                Action listed = () =>
                {
                    Helpers.WaitFor(() => page.CurrentStatus == "");
                    page.ProcessState();
                };
                address.Text = "http://127.0.0.1/";
                // An http address parses but has the wrong scheme, so HasUri stays disabled.
                Assert.False(item(page.ToolBar.Items, "HasUri").Enabled);
                address.Text = "ftp://127.0.0.1:" + port + "/";
                // Polling continues until a TCP connection succeeds, meaning the server is
                // accepting.
                Helpers.WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch { return false; } });

                item(page.ToolBar.Items, "HasUri").PerformClick();
                listed();
                Assert.False(item(page.ToolBar.Items, "HasParent").Enabled);

                // The root holds only "sub dir", so row 0 is that folder.
                page.DisplayControl.Rows[0].Selected = true;
                item(page.ContextMenu.Items, "HasCurrentOnlyOne").PerformClick();
                listed();
                // The space in the folder name appears escaped as %20.
                Assert.EndsWith("/sub%20dir", FtpExplorer.Instance.Current.AbsoluteUri);
                Assert.True(item(page.ToolBar.Items, "HasParent").Enabled);

                item(page.ToolBar.Items, "HasParent").PerformClick();
                listed();
                Assert.False(item(page.ToolBar.Items, "HasParent").Enabled);
            }
            finally
            {
                server.Kill();
            }
        }
    }
}
