using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DWLManager.Configuration;
using DWLManager.Core.ComponentModel;
using DWLManager.DownloadManager.Configuration;
using DWLManager.Logging.Configuration;
using DWLManager.Workspace;
using DWLManager.Workspace.Configuration;
using Xunit;

namespace DWLManager.Tests
{
    public class WorkspaceTests
    {
        [Fact]
        public void IdleAppliesOptionsToTheShownFormAndItsItems()
        {
            WorkspaceOptions workspace = Config.Query<WorkspaceOptions>();
            LogOptions log = Config.Query<LogOptions>();
            Main form = new Main();
            form.Show();
            workspace.ToolbarVisible = false;
            log.LogColumns = LogColumns.Message;
            Config.Query<QueueManagerOptions>().SuspendQueue = true;
            // Options are applied to the form only on idle, so the changes above are not visible
            // until this runs.
            Application.RaiseIdle(EventArgs.Empty);
            // Read the tray item now, while SuspendQueue is still true, because the next line sets
            // it back to false.
            bool suspendChecked = ((ToolStripMenuItem)form.TrayMenu.Items[1]).Checked;
            Config.Query<QueueManagerOptions>().SuspendQueue = false;

            ToolStripMenuItem toolbarItem = AllItems(form.MainMenuStrip.Items).OfType<ToolStripMenuItem>()
                .Single(i => (string)i.Tag == "ElementVisible, IsToolbarVisible");
            Assert.False(form.ToolBar.Visible);
            Assert.False(toolbarItem.Checked);
            Assert.False(form.LogView.Columns["Time"].Visible);
            Assert.True(suspendChecked);

            toolbarItem.PerformClick();
            // The click only changes the option, so another idle pass is needed before the toolbar
            // shows.
            Application.RaiseIdle(EventArgs.Empty);
            Assert.True(form.ToolBar.Visible);
            Assert.True(toolbarItem.Checked);

            Assert.DoesNotContain(AllItems(form.MainMenuStrip.Items), i => i.Text.StartsWith("$"));
            Assert.Equal("File name", form.CurrentPage.DisplayControl.Columns["FileName"].HeaderText);

            // Both log columns are set to shown again for later tests.
            log.LogColumns = LogColumns.Time | LogColumns.Message;
            form.Hide();
        }

        static IEnumerable<ToolStripItem> AllItems(ToolStripItemCollection items)
        {
            // Each item is followed by all of its drop-down items, searched depth-first.
            return items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat((i is ToolStripMenuItem) ?
                AllItems(((ToolStripMenuItem)i).DropDownItems) : new ToolStripItem[0]));
        }
    }
}
