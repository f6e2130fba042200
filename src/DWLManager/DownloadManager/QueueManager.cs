/*
 * Owns the single list of downloads and routes every command to a download by its Guid. Add,
 * ToggleSuspend and Load all end in StartQueued, which starts each Default download unless the
 * queue is suspended. Save and Load use one tab-separated line per download: id, address, file
 * path and status name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DWLManager.Configuration;
using DWLManager.DownloadManager.Configuration;
using DWLManager.DownloadManager.Network.ObjectModel;

namespace DWLManager.DownloadManager
{
    /// <summary>
    /// Очередь закачек.
    /// </summary>
    public sealed class QueueManager
    {
        /// <summary>
        /// Insertion order, which is the order of the grid rows.
        /// </summary>
        readonly List<DownloadProcess> downloads = new List<DownloadProcess>();

        public static QueueManager Instance { get; } = new QueueManager();

        public IEnumerable<DownloadProcess> Downloads
        {
            // Returns the live list itself, so an enumeration of it must not overlap Add, Remove
            // or Load.
            get { return downloads; }
        }

        public QueueStatistics Statistics
        {
            get
            {
                // Active means Offering or Started.
                return new QueueStatistics(downloads.Count(d =>
                    d.Status == DownloadStatus.Offering || d.Status == DownloadStatus.Started));
            }
        }

        /// <summary>
        /// Добавляет закачку в папку закачек под именем, которым кончается адрес.
        /// </summary>
        /// <returns>Идентификатор новой закачки.</returns>
        public Guid Add(Uri url)
        {
            string name = Path.GetFileName(Uri.UnescapeDataString(url.AbsolutePath));
            if (name.Length == 0)
                name = url.Host;

            // The download folder is read when the download is added; changing the option later
            // does not move downloads already queued.
            DownloadProcess download = new DownloadProcess(Guid.NewGuid(), url,
                Path.Combine(Config.Query<QueueManagerOptions>().DownloadFolder, name),
                DownloadStatus.Default);
            downloads.Add(download);
            // This starts every Default download, not only the new one, unless the queue is
            // suspended.
            StartQueued();

            return download.Id;
        }

        public DownloadProcess Find(Guid id)
        {
            // First throws InvalidOperationException when no download has that id, e.g.
            // Guid.Empty.
            return downloads.First(d => d.Id == id);
        }

        public DownloadStatus QueryStatus(Guid id)
        {
            return Find(id).Status;
        }

        public void Start(Guid id)
        {
            Find(id).Start();
        }

        public void Pause(Guid id)
        {
            Find(id).Stop(DownloadStatus.Paused);
        }

        public void Stop(Guid id)
        {
            Find(id).Stop(DownloadStatus.Aborted);
        }

        public void Remove(Guid id)
        {
            // Stopping first sets Aborted and aborts any running request; the partly written file
            // stays on disk.
            Stop(id);
            downloads.Remove(Find(id));
        }

        /// <summary>
        /// Переключает приостановку очереди; при возобновлении запускает ожидающие закачки.
        /// </summary>
        public void ToggleSuspend()
        {
            QueueManagerOptions options = Config.Query<QueueManagerOptions>();
            // This changes the shared options instance, which reaches disk only when Config.Save
            // runs. Suspending does not stop downloads that are already running.
            options.SuspendQueue = !options.SuspendQueue;
            StartQueued();
        }

        private void StartQueued()
        {
            if (Config.Query<QueueManagerOptions>().SuspendQueue)
                return;

            // Only Default downloads start here; Paused, Failed and Aborted ones wait for an
            // explicit Start.
            foreach (DownloadProcess download in downloads.Where(d => d.Status == DownloadStatus.Default))
                download.Start();
        }

        public void Save(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, downloads.Select(d => String.Join("\t", d.Id,
                d.Properties.Url.AbsoluteUri, d.Properties.FileName, d.Status)));
        }

        /// <summary>
        /// Загружает очередь; работавшие закачки загружаются приостановленными.
        /// </summary>
        public void Load(string file)
        {
            // Entries are appended to whatever the queue already holds.
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('\t');
                // Status is stored by name; an unknown name or a line with fewer than four fields
                // throws.
                DownloadStatus status = (DownloadStatus)Enum.Parse(typeof(DownloadStatus), fields[3]);

                // No thread survives a restart, so downloads that were running become Paused; a
                // later Start resumes them from the length of the file on disk.
                if (status == DownloadStatus.Offering || status == DownloadStatus.Started)
                    status = DownloadStatus.Paused;

                // new Guid(string) restores the saved id, so saved and loaded queues keep the same
                // identities.
                downloads.Add(new DownloadProcess(new Guid(fields[0]), new Uri(fields[1]), fields[2], status));
            }
            StartQueued();
        }
    }

    /// <summary>
    /// A snapshot, built anew on every read of Statistics.
    /// </summary>
    public sealed class QueueStatistics
    {
        public QueueStatistics(int activeDownloadsAll)
        {
            ActiveDownloadsAll = activeDownloadsAll;
        }

        public int ActiveDownloadsAll { get; private set; }
    }
}
