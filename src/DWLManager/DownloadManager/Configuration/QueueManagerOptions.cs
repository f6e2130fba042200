/*
 * Defines the queue's options and column flags. The autosave interval is stored directly as
 * milliseconds, and the column enum uses one bit per column.
 */
using System;
using System.IO;

namespace DWLManager.DownloadManager.Configuration
{
    /// <summary>
    /// Интервал автосохранения очереди, в миллисекундах.
    /// </summary>
    public enum AutoSaveInterval
    {
        /// <summary>
        /// Zero means no interval; the other values are minutes times 60000, e.g. FiveMinutes = 5 ×
        /// 60000.
        /// </summary>
        None = 0,
        OneMinute = 60000,
        FiveMinutes = 300000
    }

    /// <summary>
    /// Each column has its own power-of-two bit, so any set of columns fits in one value.
    /// </summary>
    [Flags]
    public enum QueueColumns
    {
        FileName = 1,
        Url = 2,
        Status = 4,
        Size = 8,
        Progress = 16
    }

    /// <summary>
    /// Настройки очереди закачек.
    /// </summary>
    public class QueueManagerOptions
    {
        /// <summary>
        /// False by default, so new downloads start as soon as they are added.
        /// </summary>
        public bool SuspendQueue;
        public AutoSaveInterval AutoSaveInterval = AutoSaveInterval.OneMinute;
        /// <summary>
        /// Resolved when the options object is created; downloads added later are placed here under
        /// their own file names.
        /// </summary>
        public string DownloadFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
    }

    /// <summary>
    /// Настройки отображения Менеджера Закачек.
    /// </summary>
    public class DownloadManagerDisplayOptions
    {
        /// <summary>
        /// All five flags together make 1 + 2 + 4 + 8 + 16 = 31, so every queue column is shown by
        /// default.
        /// </summary>
        public QueueColumns QueueColumns = QueueColumns.FileName | QueueColumns.Url |
            QueueColumns.Status | QueueColumns.Size | QueueColumns.Progress;
        public bool AllowResizeColumns = true;
        public bool AllowRegroupColumns = true;
        public bool ShowNavigationPane = true;
    }
}
