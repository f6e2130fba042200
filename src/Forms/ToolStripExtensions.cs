using System;
using System.Windows.Forms;

namespace DWLManager.Workspace.Forms
{
    /// <summary>
    /// Работа с элементами меню и панели кнопок.
    /// </summary>
    public static class ToolStripExtensions
    {
        public static void SetEnable(this ToolStripItem item, bool enable)
        {
            if (item.Enabled != enable)
                item.Enabled = enable;
        }

        public static void SetChecked(this ToolStripMenuItem item, bool check)
        {
            if (item.Checked != check)
                item.Checked = check;
        }

        /// <summary>
        /// Создаёт элемент с текстом, условием доступности (Tag) и обработчиком.
        /// </summary>
        public static T Create<T>(string text, string condition, EventHandler click)
            where T : ToolStripItem, new()
        {
            T item = new T();
            item.Text = text;
            item.Tag = condition;
            item.Click += click;
            return item;
        }
    }
}
