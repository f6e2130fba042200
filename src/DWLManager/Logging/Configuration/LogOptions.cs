/*
 * These settings control the log panel's display: which LogColumns are shown (time and message by
 * default) and whether columns may be resized or regrouped.
 */
using DWLManager.Core.ComponentModel;

namespace DWLManager.Logging.Configuration
{
    /// <summary>
    /// Настройки отображения журнала.
    /// </summary>
    public class LogOptions
    {
        public LogColumns LogColumns = LogColumns.Time | LogColumns.Message;
        public bool AllowResizeColumns = true;
        public bool AllowRegroupColumns = true;
    }
}
