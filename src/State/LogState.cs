/*
 * Provides the condition for the log menu: HasAny enables an item only while Log holds at least
 * one line, so Clear turns disabled once the log is emptied.
 */
using DWLManager.Logging;
using DWLManager.Workspace.ComponentModel;

namespace DWLManager.Workspace.State
{
    /// <summary>
    /// Тестирование доступности обработчиков журнала.
    /// </summary>
    public static class LogState
    {
        [EnableCondition(EnableConditions.HasAny)]
        public static State HasAny(IPage page)
        {
            if (Log.Count <= 0)
                return State.Disabled;

            return State.Enabled;
        }
    }
}
