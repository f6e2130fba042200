/*
 * Holds workspace and Host Manager display settings as public fields with parameterless
 * constructors, which is the shape XmlSerializer reads and writes; the field initializers give the
 * defaults.
 */
using DWLManager.HostManager.Configuration;

namespace DWLManager.Workspace.Configuration
{
    public enum MinimizedState
    {
        ShowIcon,
        HideIcon
    }

    /// <summary>
    /// Настройки рабочего пространства.
    /// </summary>
    public class WorkspaceOptions
    {
        public bool LogVisible = true;
        public bool StatusBarVisible = true;
        public bool ToolbarVisible = true;
        /// <summary>
        /// No initializer, so the default is ShowIcon, the enum's first member (value 0).
        /// </summary>
        public MinimizedState MinimizedState;
    }

    /// <summary>
    /// Настройки отображения Менеджера Хостов.
    /// </summary>
    public class HostManagerOptions
    {
        /// <summary>
        /// By default the Host, UserName and Password columns are shown together.
        /// </summary>
        public HostManagerColumns DisplayColumns = HostManagerColumns.Host | HostManagerColumns.UserName |
            HostManagerColumns.Password;
        public bool AllowResizeColumns = true;
        public bool AllowRegroupColumns = true;
    }
}
