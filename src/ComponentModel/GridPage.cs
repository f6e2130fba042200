/*
 * Builds the shared frame of a table page: a grid whose columns come from the member names of an
 * enum type, a context menu, a main menu with one drop-down, and an empty toolbar for derived
 * pages to fill. The derived class supplies the page kind, the status text, the refresh logic and,
 * through Commands, the menu items. Commands runs twice inside this constructor, before the
 * derived constructor body runs.
 */
using System;
using System.Windows.Forms;

namespace DWLManager.Workspace.ComponentModel
{
    /// <summary>
    /// Страница с таблицей данных, колонки которой названы по перечню колонок,
    /// и командами в меню страницы и в контекстном меню таблицы.
    /// </summary>
    public abstract class GridPage : IPage
    {
        protected GridPage(Type columns, string menuText)
        {
            DisplayControl = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            // Columns follow the order of Enum.GetNames, so code that fills cells by index must
            // list its values in the enum's declared order. Each column is keyed by the member
            // name, and its header is that name with a "$" prefix.
            foreach (string name in Enum.GetNames(columns))
                DisplayControl.Columns.Add(name, "$" + name);

            ContextMenu = new ContextMenuStrip();
            // Commands is called once for each menu because a ToolStripItem belongs to one owner
            // at a time; sharing one array would pull the items out of the first menu.
            ContextMenu.Items.AddRange(Commands());
            DisplayControl.ContextMenuStrip = ContextMenu;

            ToolStripMenuItem menu = new ToolStripMenuItem(menuText);
            menu.DropDownItems.AddRange(Commands());
            MainMenu = new MenuStrip();
            MainMenu.Items.Add(menu);
            // The toolbar starts empty; derived constructors add their own buttons.
            ToolBar = new ToolStrip();
        }

        /// <summary>
        /// Создаёт команды страницы; вызывается для каждого меню.
        /// </summary>
        protected abstract ToolStripItem[] Commands();

        public abstract Page PageType { get; }
        public abstract string CurrentStatus { get; }
        public abstract void ProcessState();

        public DataGridView DisplayControl { get; private set; }
        public ContextMenuStrip ColumnsMenu { get; private set; }
        public ContextMenuStrip ContextMenu { get; private set; }
        public MenuStrip MainMenu { get; private set; }
        public ToolStrip ToolBar { get; private set; }
    }
}
