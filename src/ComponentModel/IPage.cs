using System.Windows.Forms;

namespace DWLManager.Workspace.ComponentModel
{
    /// <summary>
    /// Страницы рабочей области.
    /// </summary>
    public enum Page
    {
        DownloadManager,
        FtpExplorer,
        HostManager
    }

    /// <summary>
    /// Элемент рабочей области с таблицей данных, меню и панелью кнопок.
    /// </summary>
    public interface IControl
    {
        DataGridView DisplayControl { get; }
        ContextMenuStrip ColumnsMenu { get; }
        ContextMenuStrip ContextMenu { get; }
        MenuStrip MainMenu { get; }
        ToolStrip ToolBar { get; }
    }

    /// <summary>
    /// Страница рабочей области.
    /// </summary>
    public interface IPage : IControl
    {
        Page PageType { get; }
        string CurrentStatus { get; }

        /// <summary>
        /// Обновляет страницу; вызывается при каждом простое приложения.
        /// </summary>
        void ProcessState();
    }
}
