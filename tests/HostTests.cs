using System;
using System.IO;
using System.Windows.Forms;
using DWLManager.HostManager.Presentation;
using Xunit;

namespace DWLManager.Tests
{
    public class HostTests
    {
        [Fact]
        public void ConditionsFollowTheSelectedHostsAndConnectOpensTheHost()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "127.0.0.1:2121\tuser\tsecret", "example.org\t\t" });
            Uri connected = null;
            HostManagerPage page = new HostManagerPage(file, uri => connected = uri);
            DataGridViewRowCollection rows = page.DisplayControl.Rows;
            Func<string, ToolStripItem> item = condition =>
                Helpers.Item(page, page.ContextMenu.Items, "HostManager, " + condition);

            page.DisplayControl.ClearSelection();
            Assert.False(item("HasCurrentOnlyOne").Enabled);
            Assert.False(item("HasCurrentAny").Enabled);
            Assert.True(item("HasAny").Enabled);

            rows[0].Selected = true;
            item("HasCurrentOnlyOne").PerformClick();
            Assert.Equal(new Uri("ftp://user:secret@127.0.0.1:2121/"), connected);

            rows[1].Selected = true;
            Assert.False(item("HasCurrentOnlyOne").Enabled);
            Assert.True(item("HasCurrentAny").Enabled);
        }

        [Fact]
        public void EditedHostsAreKeptInTheHostsFile()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "127.0.0.1\tuser\tsecret" });

            new HostManagerPage(file, null).DisplayControl.Rows[0].Cells[1].Value = "anna";

            Assert.Equal("anna", new HostManagerPage(file, null).DisplayControl.Rows[0].Cells[1].Value);
        }
    }
}
