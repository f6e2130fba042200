/*
 * Replaces display text that begins with '$' with the string-table entry whose key is the whole
 * text, prefix included. Localize visits the grid's column headers and every item of the control's
 * columns menu, context menu, main menu and toolbar, skipping any of them that is null.
 * ScanMenuItems recurses into drop-down children so nested items are handled too.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DWLManager.Workspace.ComponentModel;

namespace DWLManager.Workspace.State
{
    /// <summary>
    /// Всё что касается елементов интерфейса.
    /// </summary>
    public static class LocalizationManager
    {
        const char PREFIX = '$';

        /// <summary>
        /// Настраивает интерфейс на местную культуру.
        /// </summary>
        public static void Localize(IControl control)
        {
            if (control.DisplayControl != null)
            {
                foreach (DataGridViewColumn col in control.DisplayControl.Columns)
                    CheckText(col);
            }
            if (control.ColumnsMenu != null)
                ScanMenuItems(control.ColumnsMenu.Items);
            if (control.ContextMenu != null)
                ScanMenuItems(control.ContextMenu.Items);
            if (control.MainMenu != null)
                ScanMenuItems(control.MainMenu.Items);
            if (control.ToolBar != null)
                ScanMenuItems(control.ToolBar.Items);
        }

        /// <summary>
        /// Производит сканирование всех под-menuitems
        /// </summary>
        /// <param name="items">Начиная с этих.</param>
        private static void ScanMenuItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                CheckText(item);
                // The parent's own text is handled before its children, and the recursion reaches
                // drop-downs of any depth.
                if (item is ToolStripDropDownItem)
                    ScanMenuItems((item as ToolStripDropDownItem).DropDownItems);
            }
        }

        /// <summary>
        /// Заполняет следующие поля: Text
        /// </summary>
        private static void CheckText(ToolStripItem mi)
        {
            // The full text is the lookup key, so "$Name" is looked up as "$Name", not "Name".
            if (mi.Text.Length > 0 && mi.Text[0] == PREFIX)
                mi.Text = Startup.Resources.StringTable.GetString(mi.Text);

            // Tooltips follow the same rule, and a null or empty tooltip is left unchanged.
            if (!String.IsNullOrEmpty(mi.ToolTipText) &&
                mi.ToolTipText[0] == PREFIX)
                mi.ToolTipText = Startup.Resources.StringTable.GetString(mi.ToolTipText);
        }

        /// <summary>
        /// Заполняет следующие поля: HeaderText
        /// </summary>
        private static void CheckText(DataGridViewColumn col)
        {
            // Headers follow the same rule, and an empty header is left unchanged.
            if (col.HeaderText.Length > 0 &&
                col.HeaderText[0] == PREFIX)
                col.HeaderText = Startup.Resources.StringTable.GetString(col.HeaderText);
        }
    }
}
