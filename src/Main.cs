/*
 * Hosts one page at a time in the central panel, creating the download, FTP and host pages when
 * first asked and merging each page's menu and toolbar into the window's own. Around the page sit
 * a navigation list that filters the download page by status, a log grid fed from Log whenever the
 * application is idle, a status bar and a tray icon with its menu. Menu items carry condition
 * strings in Tag, and an ItemStateManager is constructed on this window. On closing, the window
 * saves the configuration, plus the download queue and host list of whichever of those pages were
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DWLManager.Configuration;
using DWLManager.Core.ComponentModel;
using DWLManager.DownloadManager;
using DWLManager.DownloadManager.Configuration;
using DWLManager.DownloadManager.Network.ObjectModel;
using DWLManager.DownloadManager.Presentation;
using DWLManager.FtpManager.Presentation;
using DWLManager.HostManager.Presentation;
using DWLManager.Logging;
using DWLManager.Workspace.ComponentModel;
using DWLManager.Workspace.Configuration;
using DWLManager.Workspace.State;
using static DWLManager.Workspace.Forms.ToolStripExtensions;

namespace DWLManager.Workspace
{
    /// <summary>
    /// Главное окно программы.
    /// </summary>
    public sealed class Main : Form, IControl
    {
        /// <summary>
        /// Pages created so far are kept by type, so each page type is created at most once and
        /// keeps its state between visits.
        /// </summary>
        readonly Dictionary<Page, IPage> pages = new Dictionary<Page, IPage>();
        readonly Panel pageArea = new Panel { Dock = DockStyle.Fill };
        readonly ListBox navigation = new ListBox { Dock = DockStyle.Left, Width = 120 };
        readonly ToolStripStatusLabel statusText = new ToolStripStatusLabel();
        readonly NotifyIcon trayIcon = new NotifyIcon { Icon = SystemIcons.Application };

        public Main()
        {
            Text = "Download Manager";
            Size = new Size(900, 600);

            LogView = new DataGridView
            {
                Dock = DockStyle.Bottom,
                Height = 150,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false
            };
            // The grid gets one column per LogColumns name; log lines fill them as time then
            // message.
            foreach (string name in Enum.GetNames(typeof(LogColumns)))
                LogView.Columns.Add(name, "$" + name);
            // Column 1, which receives the message, takes up the remaining width.
            LogView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            LogMenu = new ContextMenuStrip();
            LogMenu.Items.Add(Create<ToolStripMenuItem>("$Clear", "LogPanel, HasAny", (o, e) =>
            {
                // Both lists must be cleared together, because the idle handler uses the grid's
                // row count as its position in Log. Clearing only the grid would re-add every
                // line, and clearing only Log would hide new lines.
                Log.Clear();
                LogView.Rows.Clear();
            }));
            LogView.ContextMenuStrip = LogMenu;

            navigation.Items.Add("All");
            navigation.Items.AddRange(Enum.GetNames(typeof(DownloadStatus)));
            // Index 0 ("All") clears the filter, and index k gives (DownloadStatus)(k - 1), so
            // index 1 selects the first name listed.
            navigation.SelectedIndexChanged += (o, e) =>
                ((DownloadPage)ObtainPageIfLoaded(Page.DownloadManager)).Filter =
                    (navigation.SelectedIndex > 0) ? (DownloadStatus?)(navigation.SelectedIndex - 1) : null;

            // The View toggles flip these option objects, and the check marks come from the
            // VisibleElementsState conditions, which read the same options.
            WorkspaceOptions workspace = Config.Query<WorkspaceOptions>();
            DownloadManagerDisplayOptions display = Config.Query<DownloadManagerDisplayOptions>();
            ToolStripMenuItem file = new ToolStripMenuItem("$File");
            file.DropDownItems.Add(Create<ToolStripMenuItem>("$Exit", null, (o, e) => Close()));
            ToolStripMenuItem view = new ToolStripMenuItem("$View");
            view.DropDownItems.AddRange(new ToolStripItem[]
            {
                Create<ToolStripMenuItem>("$DownloadManager", null, (o, e) =>
                    ShowPage(Page.DownloadManager)),
                Create<ToolStripMenuItem>("$FtpExplorer", null, (o, e) => ShowPage(Page.FtpExplorer)),
                Create<ToolStripMenuItem>("$HostManager", null, (o, e) => ShowPage(Page.HostManager)),
                new ToolStripSeparator(),
                Create<ToolStripMenuItem>("$Toolbar", "ElementVisible, IsToolbarVisible", (o, e) =>
                    workspace.ToolbarVisible = !workspace.ToolbarVisible),
                Create<ToolStripMenuItem>("$StatusBar", "ElementVisible, IsStatusBarVisible", (o, e) =>
                    workspace.StatusBarVisible = !workspace.StatusBarVisible),
                Create<ToolStripMenuItem>("$Log", "ElementVisible, IsLogVisible", (o, e) =>
                    workspace.LogVisible = !workspace.LogVisible),
                Create<ToolStripMenuItem>("$NavigationPane", "ElementVisible, IsNavigationPaneVisible",
                    (o, e) => display.ShowNavigationPane = !display.ShowNavigationPane)
            });
            MainMenuStrip = new MenuStrip();
            MainMenuStrip.Items.AddRange(new ToolStripItem[] { file, view });

            ToolBar = new ToolStrip();
            StatusBar = new StatusStrip();
            StatusBar.Items.Add(statusText);

            TrayMenu = new ContextMenuStrip();
            TrayMenu.Items.AddRange(new ToolStripItem[]
            {
                Create<ToolStripMenuItem>("Show", null, (o, e) =>
                {
                    Show();
                    WindowState = FormWindowState.Normal;
                    Activate();
                }),
                Create<ToolStripMenuItem>("Suspend queue", "DownloadManager, IsQueueSuspended",
                    (o, e) => QueueManager.Instance.ToggleSuspend()),
                Create<ToolStripMenuItem>("Exit", null, (o, e) => Close())
            });
            trayIcon.ContextMenuStrip = TrayMenu;

            // The Fill panel is added first, so WinForms docks it last and it takes the space left
            // by the menu, toolbar, status bar, log and navigation list.
            Controls.AddRange(new Control[] { pageArea, navigation, LogView, StatusBar, ToolBar, MainMenuStrip });

            // The state manager is only constructed with this window; no reference to it is kept
            // here.
            new ItemStateManager(this);
            Application.Idle += (o, e) =>
            {
                foreach (object[] line in Log.Since(LogView.Rows.Count))
                    LogView.Rows.Add(line);
            };
            LocalizationManager.Localize(this);
            // The download page is created here, before any navigation change can look it up.
            ShowPage(Page.DownloadManager);
        }

        /// <summary>
        /// Показывает страницу, создавая её при первом показе.
        /// </summary>
        public IPage ShowPage(Page type)
        {
            IPage page = ObtainPageIfLoaded(type);

            if (page == null)
            {
                // Any type other than the download and FTP pages gets the host page. Its connect
                // callback shows the FTP page (creating it if needed) and calls Go there.
                if (type == Page.DownloadManager)
                    page = new DownloadPage();
                else if (type == Page.FtpExplorer)
                    page = new FtpManagerPage();
                else
                    page = new HostManagerPage(Path.Combine(Config.Folder, "hosts.txt"), uri =>
                        ((FtpManagerPage)ShowPage(Page.FtpExplorer)).Go(uri));

                LocalizationManager.Localize(page);
                pages.Add(type, page);
            }

            // The previous page's items are unmerged and its control removed before merging the
            // new page, so menus and toolbars do not pile up.
            if (CurrentPage != null)
            {
                ToolStripManager.RevertMerge(MainMenuStrip, CurrentPage.MainMenu);
                ToolStripManager.RevertMerge(ToolBar, CurrentPage.ToolBar);
                pageArea.Controls.Clear();
            }

            CurrentPage = page;
            pageArea.Controls.Add(page.DisplayControl);
            ToolStripManager.Merge(page.MainMenu, MainMenuStrip);
            ToolStripManager.Merge(page.ToolBar, ToolBar);

            return page;
        }

        public IPage ObtainPageIfLoaded(Page type)
        {
            IPage page;
            pages.TryGetValue(type, out page);
            return page;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The tray icon is hidden so it does not stay in the notification area after exit.
            trayIcon.Visible = false;
            Config.Save();

            // Only pages that were opened get saved, so an unopened host page leaves its file
            // untouched.
            DownloadPage downloads = ObtainPageIfLoaded(Page.DownloadManager) as DownloadPage;
            if (downloads != null)
                downloads.SaveQueue();

            HostManagerPage hosts = ObtainPageIfLoaded(Page.HostManager) as HostManagerPage;
            if (hosts != null)
                hosts.Save();

            base.OnFormClosed(e);
        }

        public IPage CurrentPage { get; private set; }
        public DataGridView LogView { get; private set; }
        public ContextMenuStrip LogMenu { get; private set; }
        public ContextMenuStrip TrayMenu { get; private set; }
        public ToolStrip ToolBar { get; private set; }
        public StatusStrip StatusBar { get; private set; }

        public bool LogVisible
        {
            get { return LogView.Visible; }
            set { LogView.Visible = value; }
        }

        public bool NavigationPaneVisible
        {
            get { return navigation.Visible; }
            set { navigation.Visible = value; }
        }

        public string StatusText
        {
            get { return statusText.Text; }
            set { statusText.Text = value; }
        }

        public string TrayIconToolTip
        {
            get { return trayIcon.Text; }
            set { trayIcon.Text = value; }
        }

        public bool TrayIconVisible
        {
            get { return trayIcon.Visible; }
            set { trayIcon.Visible = value; }
        }

        /// <summary>
        /// Through IControl, the window presents the log grid and its menu as its display control,
        /// with no columns menu.
        /// </summary>
        DataGridView IControl.DisplayControl
        {
            get { return LogView; }
        }

        ContextMenuStrip IControl.ColumnsMenu
        {
            get { return null; }
        }

        ContextMenuStrip IControl.ContextMenu
        {
            get { return LogMenu; }
        }

        MenuStrip IControl.MainMenu
        {
            get { return MainMenuStrip; }
        }
    }
}
