/*
 * Provides the conditions behind the View menu's check marks. Each method reads an option from
 * Config and returns Checked or Unchecked, never Enabled or Disabled. The page argument is not
 * used, so the result is the same whatever page is shown. The toolbar, status bar and log flags
 * come from WorkspaceOptions and the navigation pane flag from DownloadManagerDisplayOptions, the
 * objects that Main's View items toggle.
 */
using DWLManager.Configuration;
using DWLManager.DownloadManager.Configuration;
using DWLManager.Workspace.ComponentModel;
using DWLManager.Workspace.Configuration;

namespace DWLManager.Workspace.State
{
    /// <summary>
    /// Тестирование видимости элементов рабочего пространства.
    /// </summary>
    public static class VisibleElementsState
    {
        [EnableCondition(EnableConditions.IsLogVisible)]
        public static State IsLogVisible(IPage page)
        {
            return Config.Query<WorkspaceOptions>().LogVisible ? State.Checked : State.Unchecked;
        }

        [EnableCondition(EnableConditions.IsToolbarVisible)]
        public static State IsToolbarVisible(IPage page)
        {
            return Config.Query<WorkspaceOptions>().ToolbarVisible ? State.Checked : State.Unchecked;
        }

        [EnableCondition(EnableConditions.IsStatusBarVisible)]
        public static State IsStatusBarVisible(IPage page)
        {
            return Config.Query<WorkspaceOptions>().StatusBarVisible ? State.Checked : State.Unchecked;
        }

        [EnableCondition(EnableConditions.IsNavigationPaneVisible)]
        public static State IsNavigationPaneVisible(IPage page)
        {
            return Config.Query<DownloadManagerDisplayOptions>().ShowNavigationPane ?
                State.Checked : State.Unchecked;
        }
    }
}
