/*
 * Keeps the main window in step with the configuration and the current page on every
 * Application.Idle. Each pass creates a new ConditionProcessor for the current page, so condition
 * results are shared only within that pass. A pass matches the visibility of the log, status bar,
 * toolbar and tray icon to the options and sets the tray tooltip. It shows grid columns according
 * to option bit masks, updates menus and the toolbar through the processor, and lets the page
 * update its own state. For a loaded download page it also saves the queue periodically, timed by
 * lastRunTime.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DWLManager.DownloadManager.Configuration;
using DWLManager.DownloadManager.Network.ObjectModel;
using DWLManager.DownloadManager.Presentation;
using DWLManager.FtpManager.Configuration;
using DWLManager.Logging.Configuration;
using DWLManager.Workspace.ComponentModel;
using DWLManager.Workspace.Configuration;
using DWLManager.Configuration;

namespace DWLManager.Workspace.State
{
    internal sealed class ItemStateManager
    {
        Main form;
        /// <summary>
        /// Time of the last queue save, or of the first pass. default(DateTime) means it is not set
        /// yet.
        /// </summary>
        DateTime lastRunTime;
        Dictionary<EnableConditions, bool> conditions;

        /// <summary>
        /// Конструктор класса <see cref="ItemStateManager"/>.
        /// </summary>
        /// <param name="form">Ссылка на родительскую форму <see cref="Main"/>.</param>
        public ItemStateManager(Main form)
        {
            this.form = form;
            this.conditions = new Dictionary<EnableConditions, bool>();

            // The lambda is attached to a static event and never removed, so this manager and its
            // form stay referenced for as long as the application runs.
            Application.Idle += new EventHandler((o, e) => { ProcessControls(); });
        }

        private void ProcessControls()
        {
            InternalProcessControls();
        }

        /// <summary>
        /// Внутренние обработчики состояния управляемых элементов.
        /// </summary>
        private void InternalProcessControls()
        {
            // Options are read again on every pass, so a changed setting takes effect at the next
            // idle.
            WorkspaceOptions workspaceOptions = Config.Query<WorkspaceOptions>();
            ConditionProcessor proc = new ConditionProcessor(form.CurrentPage);

            // Видимость компонентов рабочего пространства
            if (form.LogVisible != workspaceOptions.LogVisible)
                form.LogVisible = workspaceOptions.LogVisible;

            // Each property is written only when it differs, so a pass with nothing changed sets
            // nothing.
            if (form.StatusBar.Visible != workspaceOptions.StatusBarVisible)
                form.StatusBar.Visible = workspaceOptions.StatusBarVisible;

            if (form.ToolBar.Visible != workspaceOptions.ToolbarVisible)
                form.ToolBar.Visible = workspaceOptions.ToolbarVisible;


            // Текст подсказки иконки в системном трее
            DownloadPage controller = form.ObtainPageIfLoaded(Page.DownloadManager) as DownloadPage;
            // The tray tooltip shows the download page's status only when that page has been
            // loaded; otherwise it shows a resource string.
            form.TrayIconToolTip = (controller != null) ? controller.CurrentStatus :
                                                          Startup.Resources.StringTable.GetString("Tray.NoInfo");

            // Видимость в системном трее
            form.TrayIconVisible = (Config.Query<WorkspaceOptions>().MinimizedState !=
                                    MinimizedState.HideIcon);

            // Обработка журнала
            LogOptions logOpt = Config.Query<LogOptions>();
            // Log columns are processed whatever page is current.
            this.ProcessGridColumns<Core.ComponentModel.LogColumns>(form.LogView, (int)logOpt.LogColumns,
                logOpt.AllowResizeColumns, logOpt.AllowRegroupColumns);

            // В зависимости от выбранной страницы выполняется обработка
            // всех перечисленных элементов.
            if (form.CurrentPage != null)
            {
                string currentStatus = form.CurrentPage.CurrentStatus;
                if (form.StatusText != currentStatus)
                    form.StatusText = currentStatus;

                // The page menus and the toolbar share one processor, so a condition named by
                // several items is evaluated once in this pass.
                proc.ProcessItems(form.CurrentPage.MainMenu.Items);
                proc.ProcessItems(form.CurrentPage.ContextMenu.Items);
                proc.ProcessItems(form.ToolBar.Items);
            }

            // Only the download page shows the navigation pane, as its option says; the FTP and
            // host pages hide it.
            if (form.CurrentPage != null && form.CurrentPage.PageType == Page.DownloadManager)
            {
                DownloadManagerDisplayOptions dmo = Config.Query<DownloadManagerDisplayOptions>();
                this.ProcessGridColumns<QueueColumns>(form.CurrentPage.DisplayControl,
                    (int)dmo.QueueColumns, dmo.AllowResizeColumns, dmo.AllowRegroupColumns);

                if (dmo.ShowNavigationPane != form.NavigationPaneVisible)
                    form.NavigationPaneVisible = dmo.ShowNavigationPane;
            }
            else if (form.CurrentPage != null && form.CurrentPage.PageType == Page.FtpExplorer)
            {
                FtpManagerOptions ftpOpt = Config.Query<FtpManagerOptions>();
                this.ProcessGridColumns<ExplorerColumns>(form.CurrentPage.DisplayControl,
                    (int)ftpOpt.ExplorerColumns, ftpOpt.AllowResizeColumns, ftpOpt.AllowRegroupColumns);

                if (form.NavigationPaneVisible == true)
                    form.NavigationPaneVisible = false;
            }
            else if (form.CurrentPage != null && form.CurrentPage.PageType == Page.HostManager)
            {
                HostManagerOptions hostOptions = Config.Query<HostManagerOptions>();
                this.ProcessGridColumns<HostManager.Configuration.HostManagerColumns>(
                    form.CurrentPage.DisplayControl, (int)hostOptions.DisplayColumns,
                    hostOptions.AllowResizeColumns, hostOptions.AllowRegroupColumns);

                if (form.NavigationPaneVisible == true)
                    form.NavigationPaneVisible = false;
            }

            // The page runs its own state update after its columns have been adjusted.
            if (form.CurrentPage != null)
                form.CurrentPage.ProcessState();

            // The form's own menus are processed even when no page is current, and the processor
            // then holds a null page.
            proc.ProcessItems(form.MainMenuStrip.Items);
            proc.ProcessItems(form.LogMenu.Items);
            proc.ProcessItems(form.TrayMenu.Items);

            DownloadPage dm = (DownloadPage)form.ObtainPageIfLoaded(Page.DownloadManager);

            // Если это Менеджер Закачек, проверить интервал сохранения очереди закачек
            if (dm != null)
            {
                AutoSaveInterval timeToSave = Config.Query<QueueManagerOptions>().AutoSaveInterval;

                if (timeToSave != AutoSaveInterval.None)
                {
                    // On the first pass with saving turned on, the timer only starts and no save
                    // happens.
                    if (lastRunTime == default(DateTime))
                        lastRunTime = DateTime.Now;

                    // The enum value is compared as milliseconds. For example, a value of 60000
                    // saves once at least a minute has passed since lastRunTime, then restarts the
                    // timer.
                    if ((int)timeToSave <= (DateTime.Now - lastRunTime).TotalMilliseconds)
                    {
                        lastRunTime = DateTime.Now;
                        dm.SaveQueue();
                    }
                }
            }

            // Starts the timer even when saving is off or the page isn't loaded. If saving is
            // turned on later, elapsed time counts from this first pass, which can cause an
            // immediate save.
            if (lastRunTime == default(DateTime))
                lastRunTime = DateTime.Now;
        }

        /// <summary>
        /// Обработать выводимые и перетаскиваемые колонки в таблице данных.
        /// </summary>
        /// <typeparam name="T">Тип перечня колонок.</typeparam>
        /// <param name="grid">Таблица данных.</param>
        /// <param name="displayed">Видимые колонки.</param>
        /// <param name="allowResize">Разрешить пользователю изменение размеров колонок.</param>
        /// <param name="allowRegroup">Разрешить пользователю перегруппировку колонок.</param>
        private void ProcessGridColumns<T>(DataGridView grid, int displayed, bool allowResize,
            bool allowRegroup) where T : struct
        {
            // Resize and reorder permissions are also written only when they change.
            if (grid.AllowUserToResizeColumns != allowResize)
                grid.AllowUserToResizeColumns = allowResize;

            if (grid.AllowUserToOrderColumns != allowRegroup)
                grid.AllowUserToOrderColumns = allowRegroup;

            // The int[] cast needs T to be an int-based enum; the struct constraint alone does not
            // ensure that.
            int[] values = (int[])Enum.GetValues(typeof(T));

            foreach (DataGridViewColumn col in grid.Columns)
            {
                bool? cond = null;

                foreach (int item in values)
                {
                    // A column matches a member by case-insensitive name and is shown only if all
                    // of that member's bits are set in displayed. For example, with members A=1
                    // and B=2 and displayed 1, column "a" is shown and column "B" is hidden.
                    // Columns matching no member keep their visibility, and a zero-valued member
                    // always counts as shown.
                    if (string.Compare(col.Name, ((T)(object)item).ToString(), true) == 0)
                        cond = ((displayed & item) == item);
                }

                // Если это колонка отображается в списке выводимых, но спецификацией
                // не заявлена как отображаемая, динамически удалить её из таблицы данных.
                // Если это колонка не присутствует в списке выводимых, а спецификацией
                // заявлена как отображаемая, динамически добавить её в таблицу данных.
                if (cond.HasValue && col.Visible != cond.Value)
                    col.Visible = cond.Value;
            }
        }
    }
}
