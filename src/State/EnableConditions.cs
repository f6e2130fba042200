/*
 * State holds the flags a condition callback returns. EnableConditions names the conditions: bits
 * 0 to 15 are single conditions and bits 24 to 28 are categories, so a key such as FtpManager |
 * HasAny combines both. ConditionCallBack is the signature every condition method has, taking the
 * current page.
 */
using System;
using DWLManager.Workspace.ComponentModel;

namespace DWLManager.Workspace.State
{
    /// <summary>
    /// Состояние управляемого элемента.
    /// </summary>
    [Flags]
    public enum State
    {
        Default = 0,
        Enabled = 1,
        Disabled = 2,
        Checked = 4,
        Unchecked = 8
    }

    /// <summary>
    /// Условия доступности элементов и их категории.
    /// </summary>
    [Flags]
    public enum EnableConditions
    {
        None = 0,
        HasCurrentOnlyOne = 1 << 0,
        HasCurrentAny = 1 << 1,
        HasAnyStarted = 1 << 2,
        HasAnyPaused = 1 << 3,
        IsQueueSuspended = 1 << 4,
        CanPause = 1 << 5,
        CanStop = 1 << 6,
        CanResume = 1 << 7,
        IsFinished = 1 << 8,
        HasAny = 1 << 9,
        HasUri = 1 << 10,
        HasParent = 1 << 11,
        IsLogVisible = 1 << 12,
        IsToolbarVisible = 1 << 13,
        IsStatusBarVisible = 1 << 14,
        IsNavigationPaneVisible = 1 << 15,

        /// <summary>
        /// The gap after bit 15 keeps the category flags apart from the conditions.
        /// </summary>
        ElementVisible = 1 << 24,
        LogPanel = 1 << 25,
        DownloadManager = 1 << 26,
        FtpManager = 1 << 27,
        HostManager = 1 << 28
    }

    public delegate State ConditionCallBack(IPage page);
}
