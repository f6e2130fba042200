/*
 * Supplies the conditions for the HostManager category from the page's grid without casting the
 * page; row counts and selected-row counts decide each state.
 */
using System.Windows.Forms;
using DWLManager.Workspace.ComponentModel;

namespace DWLManager.Workspace.State
{
    public static class HostManagerState
    {
        [EnableCondition(EnableConditions.HasCurrentOnlyOne)]
        public static State HasCurrentOnlyOne(IPage page)
        {
            // Exactly one selected row is required; zero rows or several rows disable the item.
            if (page.DisplayControl.SelectedRows.Count != 1)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.HasCurrentAny)]
        public static State HasCurrentAny(IPage page)
        {
            if (page.DisplayControl.SelectedRows.Count <= 0)
                return State.Disabled;

            return State.Enabled;
        }

        [EnableCondition(EnableConditions.HasAny)]
        public static State HasAny(IPage page)
        {
            if (page.DisplayControl.Rows.Count <= 0)
                return State.Disabled;

            return State.Enabled;
        }
    }
}
