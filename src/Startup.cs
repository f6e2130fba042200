/*
 * Program entry point. It turns on visual styles, shows ActivateDlg modally unless
 * ActivateDlg.GetCodeFromReg returns "REG", and then runs the main window's message loop.
 * Resources.StringTable reads strings from the DWLManager.Workspace.StringTable resource in this
 * assembly.
 */
using System;
using System.Resources;
using System.Windows.Forms;

namespace DWLManager.Workspace
{
    /// <summary>
    /// Точка входа программы.
    /// </summary>
    public static class Startup
    {
        /// <summary>
        /// Ресурсы программы.
        /// </summary>
        public static class Resources
        {
            public static readonly ResourceManager StringTable =
                new ResourceManager("DWLManager.Workspace.StringTable", typeof(Startup).Assembly);
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            // This must be called before any window is created, or WinForms throws.
            Application.SetCompatibleTextRenderingDefault(false);

            if (ActivateDlg.GetCodeFromReg() != "REG")
            {
                using (ActivateDlg dialog = new ActivateDlg())
                    dialog.ShowDialog();
            }

            Application.Run(new Main());
        }
    }
}
