/*
 * Shows the download queue as a grid page. The constructor adds the address box and toolbar
 * buttons, then loads the saved queue. Commands builds the menu items. ProcessState matches the
 * rows to QueueManager's list, filtered by status, and writes only the cells that changed. Each
 * row's Tag holds its download's Guid, which the selection properties read so that every command
 * reaches QueueManager by id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DWLManager.Configuration;
using DWLManager.DownloadManager.Configuration;
using DWLManager.DownloadManager.Network.ObjectModel;
using DWLManager.Workspace.ComponentModel;
using static DWLManager.Workspace.Forms.ToolStripExtensions;

namespace DWLManager.DownloadManager.Presentation
{
    /// <summary>
    /// Страница Менеджера Закачек.
    /// </summary>
    public sealed class DownloadPage : GridPage
    {
        /// <summary>
        /// Static, so it is ready before the constructor body runs.
        /// </summary>
        static readonly string QueueFile = Path.Combine(Config.Folder, "queue.txt");

        readonly ToolStripComboBox address = new ToolStripComboBox();

        /// <summary>
        /// The columns come from QueueColumns' names in declared order (FileName, Url, Status,
        /// Size, Progress), and ProcessState's values array follows that order.
        /// </summary>
        public DownloadPage()
            : base(typeof(QueueColumns), "$Downloads")
        {
            // Cells are never edited by hand; ProcessState alone writes them.
            DisplayControl.ReadOnly = true;
            address.Width = 300;
            ToolBar.Items.AddRange(new ToolStripItem[]
            {
                address,
                Create<ToolStripButton>("$Add", null, Add_Click),
                Create<ToolStripButton>("$Resume", "DownloadManager, CanResume", Resume_Click),
                Create<ToolStripButton>("$Pause", "DownloadManager, CanPause", Pause_Click),
                Create<ToolStripButton>("$Stop", "DownloadManager, CanStop", Stop_Click),
                Create<ToolStripButton>("$Remove", "DownloadManager, HasCurrentAny", Remove_Click)
            });

            // Loading only when the file exists, because File.ReadAllLines inside Load throws for
            // a missing file.
            if (File.Exists(QueueFile))
                QueueManager.Instance.Load(QueueFile);
        }

        /// <summary>
        /// The GridPage constructor calls this twice, before this class's constructor body runs, so
        /// the items here use only static members and lambdas.
        /// </summary>
        protected override ToolStripItem[] Commands()
        {
            return new ToolStripItem[]
            {
                Create<ToolStripMenuItem>("$Resume", "DownloadManager, CanResume", Resume_Click),
                Create<ToolStripMenuItem>("$Pause", "DownloadManager, CanPause", Pause_Click),
                Create<ToolStripMenuItem>("$Stop", "DownloadManager, CanStop", Stop_Click),
                Create<ToolStripMenuItem>("$Remove", "DownloadManager, HasCurrentAny", Remove_Click),
                Create<ToolStripMenuItem>("$Open", "DownloadManager, IsFinished", (o, e) =>
                    Process.Start(QueueManager.Instance.Find(SelectedDownload).Properties.FileName)),
                Create<ToolStripMenuItem>("$CopyAddress", "DownloadManager, HasCurrentOnlyOne", (o, e) =>
                    Clipboard.SetText(QueueManager.Instance.Find(SelectedDownload).Properties.Url.AbsoluteUri)),
                new ToolStripSeparator(),
                Create<ToolStripMenuItem>("$PauseAll", "DownloadManager, HasAnyStarted", (o, e) =>
                    QueueManager.Instance.Downloads.Select(d => d.Id).ToList().ForEach(QueueManager.Instance.Pause)),
                Create<ToolStripMenuItem>("$ResumeAll", "DownloadManager, HasAnyPaused", (o, e) =>
                    AllDownloads.FindAll(IsResumable).ForEach(QueueManager.Instance.Start)),
                Create<ToolStripMenuItem>("$SuspendQueue", "DownloadManager, IsQueueSuspended", (o, e) =>
                    QueueManager.Instance.ToggleSuspend())
            };
        }

        private static bool IsResumable(Guid id)
        {
            DownloadStatus status = QueueManager.Instance.QueryStatus(id);
            // These are the statuses that Start treats as a resume.
            return status == DownloadStatus.Paused || status == DownloadStatus.Aborted ||
                status == DownloadStatus.Failed;
        }

        private void Add_Click(object sender, EventArgs e)
        {
            Uri url;
            if (!Uri.TryCreate(address.Text.Trim(), UriKind.Absolute, out url) ||
                (url.Scheme != Uri.UriSchemeHttp && url.Scheme != Uri.UriSchemeHttps &&
                 url.Scheme != Uri.UriSchemeFtp))
            {
                MessageBox.Show("Enter an http, https or ftp address.", "Add download",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            QueueManager.Instance.Add(url);
            // The box is cleared only after the download has been queued.
            address.Text = "";
        }

        private void Resume_Click(object sender, EventArgs e)
        {
            SelectedDownloads.ForEach(QueueManager.Instance.Start);
        }

        private void Pause_Click(object sender, EventArgs e)
        {
            SelectedDownloads.ForEach(QueueManager.Instance.Pause);
        }

        private void Stop_Click(object sender, EventArgs e)
        {
            SelectedDownloads.ForEach(QueueManager.Instance.Stop);
        }

        private void Remove_Click(object sender, EventArgs e)
        {
            SelectedDownloads.ForEach(QueueManager.Instance.Remove);
            // Refreshing at once drops the rows of removed ids, so a later command cannot read a
            // Tag for a download that no longer exists.
            ProcessState();
        }

        /// <summary>
        /// Обновляет строки таблицы, меняя только изменившиеся ячейки.
        /// </summary>
        public override void ProcessState()
        {
            // A null Filter shows every download; otherwise the status must match exactly.
            List<DownloadProcess> shown = QueueManager.Instance.Downloads
                .Where(d => Filter == null || d.Status == Filter).ToList();
            DataGridViewRowCollection rows = DisplayControl.Rows;

            // Rows are reused by position: extra rows are cut from the end and missing ones are
            // added in one call, so row i always shows download i.
            while (rows.Count > shown.Count)
                rows.RemoveAt(rows.Count - 1);
            if (rows.Count < shown.Count)
                rows.Add(shown.Count - rows.Count);

            for (int i = 0; i < shown.Count; i++)
            {
                DownloadProcess d = shown[i];
                // Size is blank while Length is 0. Progress is an integer percentage, e.g. 2500 of
                // 10000 bytes gives "25%"; with no known length it shows the raw byte count.
                object[] values =
                {
                    Path.GetFileName(d.Properties.FileName), d.Properties.Url.AbsoluteUri,
                    d.Status.ToString(), (d.Length > 0) ? d.Length.ToString() : "",
                    (d.Length > 0) ? (d.Received * 100 / d.Length) + "%" : d.Received.ToString()
                };

                // The Tag is set again on every pass because positions shift when downloads are
                // removed or the filter changes.
                rows[i].Tag = d.Id;
                for (int j = 0; j < values.Length; j++)
                {
                    // Both values are strings, so Equals compares their text, and an unchanged
                    // cell is not assigned again on each refresh.
                    if (!Equals(rows[i].Cells[j].Value, values[j]))
                        rows[i].Cells[j].Value = values[j];
                }
            }
        }

        public void SaveQueue()
        {
            QueueManager.Instance.Save(QueueFile);
        }

        /// <summary>
        /// Состояние, по которому панель навигации отбирает закачки; null — все.
        /// </summary>
        public DownloadStatus? Filter { get; set; }

        public Guid SelectedDownload
        {
            get
            {
                // Guid.Empty unless exactly one row is selected.
                return (DisplayControl.SelectedRows.Count == 1) ?
                    (Guid)DisplayControl.SelectedRows[0].Tag : Guid.Empty;
            }
        }

        public List<Guid> SelectedDownloads
        {
            get { return DisplayControl.SelectedRows.Cast<DataGridViewRow>().Select(r => (Guid)r.Tag).ToList(); }
        }

        public List<Guid> AllDownloads
        {
            // Covers the rows as of the last ProcessState, i.e. only the downloads that passed the
            // filter.
            get { return DisplayControl.Rows.Cast<DataGridViewRow>().Select(r => (Guid)r.Tag).ToList(); }
        }

        public override string CurrentStatus
        {
            get
            {
                // Both numbers cover the whole queue and ignore Filter.
                return String.Format("{0} downloads, {1} active", QueueManager.Instance.Downloads.Count(),
                    QueueManager.Instance.Statistics.ActiveDownloadsAll);
            }
        }

        public override Page PageType
        {
            get { return Page.DownloadManager; }
        }
    }
}
