/*
 * Keeps a list of FTP hosts in a tab-separated text file, with one row per line in the order host,
 * user name, password. The constructor loads the file, and every cell change, removal or clearing
 * rewrites the whole file through Save. Connect builds an ftp address from the selected row and
 * passes it to the callback supplied by the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DWLManager.HostManager.Configuration;
using DWLManager.Workspace.ComponentModel;
using static DWLManager.Workspace.Forms.ToolStripExtensions;

namespace DWLManager.HostManager.Presentation
{
    /// <summary>
    /// Страница Менеджера Хостов: список серверов FTP.
    /// </summary>
    public sealed class HostManagerPage : GridPage
    {
        readonly string hostsFile;
        readonly Action<Uri> connect;

        /// <param name="hostsFile">Файл списка хостов.</param>
        /// <param name="connect">Открывает адрес хоста в Файловом Менеджере.</param>
        public HostManagerPage(string hostsFile, Action<Uri> connect)
            : base(typeof(HostManagerColumns), "$Hosts")
        {
            this.hostsFile = hostsFile;
            this.connect = connect;

            // A missing file just gives an empty list, and each line is split on tabs into the
            // row's cells.
            if (File.Exists(hostsFile))
            {
                foreach (string line in File.ReadAllLines(hostsFile))
                    DisplayControl.Rows.Add(line.Split('\t'));
            }
            DisplayControl.CellValueChanged += (o, e) => Save();
        }

        protected override ToolStripItem[] Commands()
        {
            return new ToolStripItem[]
            {
                Create<ToolStripMenuItem>("$Add", null, (o, e) =>
                    DisplayControl.CurrentCell = DisplayControl.Rows[DisplayControl.Rows.Add()].Cells[0]),
                Create<ToolStripMenuItem>("$Connect", "HostManager, HasCurrentOnlyOne", (o, e) =>
                    connect(HostUri(DisplayControl.SelectedRows[0]))),
                Create<ToolStripMenuItem>("$Remove", "HostManager, HasCurrentAny", (o, e) =>
                {
                    foreach (DataGridViewRow row in DisplayControl.SelectedRows)
                        DisplayControl.Rows.Remove(row);
                    Save();
                }),
                Create<ToolStripMenuItem>("$Clear", "HostManager, HasAny", (o, e) =>
                {
                    DisplayControl.Rows.Clear();
                    Save();
                })
            };
        }

        /// <summary>
        /// Адрес ftp://имя:пароль@хост/ строки списка.
        /// </summary>
        private static Uri HostUri(DataGridViewRow row)
        {
            // Empty cells become "", so cells[0] is the host, cells[1] the user and cells[2] the
            // password.
            string[] cells = row.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value ?? "").ToArray();
            // With user "a b" and password "p@ss" this gives "a%20b:p%40ss@". With no user the
            // password is dropped and no credentials are sent.
            string user = (cells[1].Length > 0) ?
                Uri.EscapeDataString(cells[1]) + ":" + Uri.EscapeDataString(cells[2]) + "@" : "";

            return new Uri("ftp://" + user + cells[0] + "/");
        }

        public void Save()
        {
            // The folder is created first so that WriteAllLines does not fail on a missing
            // directory.
            Directory.CreateDirectory(Path.GetDirectoryName(hostsFile));
            // Cell values are joined with tabs, and null values come out empty, which matches how
            // the constructor splits lines back.
            File.WriteAllLines(hostsFile, DisplayControl.Rows.Cast<DataGridViewRow>().Select(r =>
                String.Join("\t", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
        }

        public override void ProcessState()
        {
        }

        public override string CurrentStatus
        {
            get { return DisplayControl.Rows.Count + " hosts"; }
        }

        public override Page PageType
        {
            get { return Page.HostManager; }
        }
    }
}
