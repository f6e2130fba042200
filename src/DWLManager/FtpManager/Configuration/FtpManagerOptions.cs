/*
 * Defines the FTP explorer's column flags and display defaults; by default all three columns (1 |
 * 2 | 4 = 7) are shown.
 */
using System;

namespace DWLManager.FtpManager.Configuration
{
    [Flags]
    public enum ExplorerColumns
    {
        Name = 1,
        Size = 2,
        Modified = 4
    }

    /// <summary>
    /// Настройки отображения Файлового Менеджера.
    /// </summary>
    public class FtpManagerOptions
    {
        public ExplorerColumns ExplorerColumns = ExplorerColumns.Name | ExplorerColumns.Size |
            ExplorerColumns.Modified;
        public bool AllowResizeColumns = true;
        public bool AllowRegroupColumns = true;
    }
}
