/*
 * Supplies the conditions registered under the DownloadManager category. Most methods cast the
 * page to DownloadPage and answer from its selection, or from statuses and statistics held by the
 * QueueManager singleton. All of them return Enabled or Disabled except IsQueueSuspended, which
 * returns Checked or Unchecked from the queue options.
 */
using System;
using DWLManager.DownloadManager;
using DWLManager.DownloadManager.Network.ObjectModel;
using DWLManager.DownloadManager.Presentation;
using DWLManager.Workspace.ComponentModel;
using DWLManager.Configuration;
using DWLManager.DownloadManager.Configuration;

namespace DWLManager.Workspace.State
{
    /// <summary>
    /// Тестирование доступности обработчиков для Менеджера Закачек.
    /// </summary>
    public static class DownloadManagerState
    {
        /// <summary>
        /// A single selection counts as present when its Guid is not Guid.Empty.
        /// </summary>
        [EnableCondition(EnableConditions.HasCurrentOnlyOne)]
        public static State HasCurrentOnlyOne(IPage page)
        {
            DownloadPage dp = 
                (DownloadPage)page;

            if (dp.SelectedDownload == Guid.Empty)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.HasCurrentAny)]
        public static State HasCurrentAny(IPage page)
        {
            DownloadPage dp =
                (DownloadPage)page;

            // Enabled when at least one download is selected.
            if (dp.SelectedDownloads.Count <= 0)
                return State.Disabled;
            
            return State.Enabled;
        }

        [EnableCondition(EnableConditions.HasAnyStarted)]
        public static State HasAnyStarted(IPage page)
        {
            // Uses the global count of active downloads; the page argument is not read.
            if (QueueManager.Instance.Statistics.ActiveDownloadsAll <= 0)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.HasAnyPaused)]
        public static State HasAnyPaused(IPage page)
        {
            bool cond = false;

            // Any exception while enumerating or querying leaves cond false, so the result is
            // Disabled.
            try
            {
                DownloadStatus stat = DownloadStatus.Default;
                foreach (Guid guid in ((DownloadPage)page).AllDownloads)
                {
                    stat = QueueManager.Instance.QueryStatus(guid);

                    // Failed, Aborted and Paused all count, and the loop stops at the first match.
                    if (stat == DownloadStatus.Failed || stat == DownloadStatus.Aborted ||
                        stat == DownloadStatus.Paused)
                    {
                        cond = true;
                        break;
                    }
                }
            }
            catch (Exception)
            { }

            if (cond == false)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.IsQueueSuspended)]
        public static State IsQueueSuspended(IPage page)
        {
            // Reads the configured option, not the queue itself; Checked means the queue is set to
            // suspended.
            return (Config.Query<QueueManagerOptions>().SuspendQueue) ?
                State.Checked : State.Unchecked;
        }

        [EnableCondition(EnableConditions.CanPause)]
        public static State CanPause(IPage page)
        {
            bool cond = false;
            DownloadStatus status;

            // Every selected download must be Started or Offering, and one other status ends the
            // loop with Disabled. An empty selection never sets cond, so it also gives Disabled.
            foreach (Guid guid in ((DownloadPage)page).SelectedDownloads)
            {
                status = QueueManager.Instance.QueryStatus(guid);
                if (status == DownloadStatus.Started || status == DownloadStatus.Offering)
                    cond = true;
                else
                {
                    cond = false;
                    break;
                }
            }

            if (cond == false)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.CanStop)]
        public static State CanStop(IPage page)
        {
            bool cond = false;

            // Stricter than CanPause: only Started qualifies.
            foreach (Guid guid in ((DownloadPage)page).SelectedDownloads)
            {
                if (QueueManager.Instance.QueryStatus(guid)
                    == DownloadStatus.Started)
                    cond = true;
                else
                {
                    cond = false;
                    break;
                }
            }

            if (cond == false)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.CanResume)]
        public static State CanResume(IPage page)
        {
            bool cond = false;
            DownloadStatus status = DownloadStatus.Default;

            foreach (Guid guid in ((DownloadPage)page).SelectedDownloads)
            {
                status = QueueManager.Instance.QueryStatus(guid);
                // Finished also qualifies, so completed downloads enable this item along with
                // Failed, Aborted and Paused ones.
                if (status == DownloadStatus.Finished || status == DownloadStatus.Failed ||
                    status == DownloadStatus.Aborted || status == DownloadStatus.Paused)
                    cond = true;
                else
                {
                    cond = false;
                    break;
                }
            }

            if (cond == false)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.IsFinished)]
        public static State IsFinished(IPage page)
        {
            Guid guid = ((DownloadPage)page).SelectedDownload;

            // Short-circuit evaluation keeps QueryStatus from being called with Guid.Empty.
            if (guid == Guid.Empty ||
                QueueManager.Instance.QueryStatus(guid) != DownloadStatus.Finished)
                return State.Disabled;

            return State.Enabled;
        }
    }
}
