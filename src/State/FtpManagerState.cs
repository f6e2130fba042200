/*
 * Supplies the conditions for the FtpManager category. Most methods cast the page to
 * FtpManagerPage and enable when a selection, an address or status text is present. HasAny and
 * HasParent ask singletons instead of the page.
 */
using System;
using System.Linq;
using DWLManager.DownloadManager;
using DWLManager.DownloadManager.Network.ObjectModel;
using DWLManager.DownloadManager.Presentation;
using DWLManager.FtpManager;
using DWLManager.FtpManager.Presentation;
using DWLManager.Workspace.ComponentModel;

namespace DWLManager.Workspace.State
{
    /// <summary>
    /// Тестирование доступности обработчиков для Файлового Менеджера.
    /// </summary>
    public static class FtpManagerState
    {
        [EnableCondition(EnableConditions.HasCurrentOnlyOne)]
        public static State HasCurrentOnlyOne(IPage page)
        {
            if (((FtpManagerPage)page).SelectedFile == null)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.HasCurrentAny)]
        public static State HasCurrentAny(IPage page)
        {
            if (((FtpManagerPage)page).SelectedFiles.Count <= 0)
                return State.Disabled;

            return State.Enabled;
        }

        /// <summary>
        /// Ignores the page: Enabled when any download known to QueueManager has finished. An
        /// exception counts as none found.
        /// </summary>
        [EnableCondition(EnableConditions.HasAny)]
        public static State HasAny(IPage page)
        {
            bool cond = false;

            try
            {
                foreach (Guid guid in QueueManager.Instance.Downloads.Select(d => d.Id))
                {
                    if (QueueManager.Instance.QueryStatus(guid) ==
                        DownloadStatus.Finished)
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

        [EnableCondition(EnableConditions.HasUri)]
        public static State HasUri(IPage page)
        {
            if (((FtpManagerPage)page).GetUri() == null)
                return State.Disabled;

            return State.Enabled;
        }

        /// <summary>
        /// Asks the FtpExplorer singleton, not the page, whether a parent location exists.
        /// </summary>
        [EnableCondition(EnableConditions.HasParent)]
        public static State HasParent(IPage page)
        {
            if (FtpExplorer.Instance.HasParent == false)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.CanStop)]
        public static State CanStop(IPage page)
        {
            // Enabled whenever the page's status text is not empty.
            if (((FtpManagerPage)page).CurrentStatus.Length <= 0)
                return State.Disabled;

            return State.Enabled;
        }
    }
}
