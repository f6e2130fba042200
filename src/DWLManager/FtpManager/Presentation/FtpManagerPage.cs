/*
 * Shows the contents of an FTP server folder in a read-only grid. Go lists a folder on a
 * background thread through FtpExplorer.Instance and leaves the result in a shared field. The next
 * ProcessState call takes that result and refills the grid, tagging each row with its FtpEntry.
 * The status string stays non-empty while a listing runs, so an empty CurrentStatus means the last
 * Go has ended. Open and Download either move into a folder or hand file addresses to
 * QueueManager.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DWLManager.DownloadManager;
using DWLManager.FtpManager.Configuration;
using DWLManager.Logging;
using DWLManager.Workspace.ComponentModel;
using static DWLManager.Workspace.Forms.ToolStripExtensions;

namespace DWLManager.FtpManager.Presentation
{
    /// <summary>
    /// Страница Файлового Менеджера.
    /// </summary>
    public sealed class FtpManagerPage : GridPage
    {
        /// <summary>
        /// The address text is written by Go and read back by GetUri, so it carries the folder
        /// between the toolbar and navigation.
        /// </summary>
        readonly ToolStripComboBox address = new ToolStripComboBox();
        /// <summary>
        /// This is the handoff from the listing thread to ProcessState, and null means there is
        /// nothing new to show.
        /// </summary>
        List<FtpEntry> listed;
        /// <summary>
        /// It is volatile because the listing thread writes it and the thread that reads
        /// CurrentStatus must see the latest value.
        /// </summary>
        volatile string status = "";

        public FtpManagerPage()
            : base(typeof(ExplorerColumns), "$Ftp")
        {
            DisplayControl.ReadOnly = true;
            address.Width = 300;
            // Each button keeps its enable condition as a string in Tag, set through Create.
            ToolBar.Items.AddRange(new ToolStripItem[]
            {
                address,
                Create<ToolStripButton>("$Go", "FtpManager, HasUri", (o, e) => Go(GetUri())),
                Create<ToolStripButton>("$Up", "FtpManager, HasParent", (o, e) =>
                    Go(FtpExplorer.Instance.Parent)),
                Create<ToolStripButton>("$Stop", "FtpManager, CanStop", (o, e) =>
                    FtpExplorer.Instance.Abort())
            });
        }

        protected override ToolStripItem[] Commands()
        {
            return new ToolStripItem[]
            {
                Create<ToolStripMenuItem>("$Open", "FtpManager, HasCurrentOnlyOne", Open_Click),
                Create<ToolStripMenuItem>("$Download", "FtpManager, HasCurrentAny", (o, e) =>
                {
                    // Folders are skipped, so a selection of only folders queues nothing, and each
                    // file name becomes an address through FtpExplorer.Instance.Combine.
                    foreach (FtpEntry entry in SelectedFiles.Where(f => !f.IsFolder))
                        QueueManager.Instance.Add(FtpExplorer.Instance.Combine(entry.Name));
                })
            };
        }

        private void Open_Click(object sender, EventArgs e)
        {
            // SelectedFile is null unless exactly one row is selected, so this handler depends on
            // the HasCurrentOnlyOne condition.
            Uri uri = FtpExplorer.Instance.Combine(SelectedFile.Name);

            if (SelectedFile.IsFolder)
                Go(uri);
            else
                QueueManager.Instance.Add(uri);
        }

        /// <summary>
        /// Показывает папку сервера FTP; список получается вне потока интерфейса.
        /// </summary>
        public void Go(Uri folder)
        {
            address.Text = folder.AbsoluteUri;
            // The status is set before the thread starts, so it is already non-empty when Go
            // returns.
            status = "Listing " + folder.AbsolutePath;

            new Thread(() =>
            {
                try
                {
                    // If listing fails, listed is not written and the grid keeps its earlier rows;
                    // the error goes only to Log.
                    listed = FtpExplorer.Instance.List(folder);
                }
                catch (Exception ex)
                {
                    Log.Write("Listing failed: " + ex.Message);
                }
                // The status is cleared after both success and failure, so anyone waiting for an
                // empty status stops in either case.
                status = "";
            }) { IsBackground = true }.Start();
        }

        public Uri GetUri()
        {
            Uri uri;
            return (Uri.TryCreate(address.Text.Trim(), UriKind.Absolute, out uri) &&
                    uri.Scheme == Uri.UriSchemeFtp) ? uri : null;
        }

        public override void ProcessState()
        {
            // Exchange takes the list and clears it in one step, so each listing is shown once
            // even if a new one arrives meanwhile.
            List<FtpEntry> entries = Interlocked.Exchange(ref listed, null);
            if (entries == null)
                return;

            DisplayControl.Rows.Clear();
            foreach (FtpEntry entry in entries)
            {
                // Folders show "<DIR>" in the size column instead of a number.
                int index = DisplayControl.Rows.Add(entry.Name,
                    entry.IsFolder ? "<DIR>" : entry.Size.ToString(), entry.Modified);
                // The entry is kept in Tag so the selection properties can read it back.
                DisplayControl.Rows[index].Tag = entry;
            }
        }

        public FtpEntry SelectedFile
        {
            get
            {
                return (DisplayControl.SelectedRows.Count == 1) ?
                    (FtpEntry)DisplayControl.SelectedRows[0].Tag : null;
            }
        }

        public List<FtpEntry> SelectedFiles
        {
            // This returns every selected row's entry, or an empty list when nothing is selected.
            get { return DisplayControl.SelectedRows.Cast<DataGridViewRow>().Select(r => (FtpEntry)r.Tag).ToList(); }
        }

        public override string CurrentStatus
        {
            get { return status; }
        }

        public override Page PageType
        {
            get { return Page.FtpExplorer; }
        }
    }
}
