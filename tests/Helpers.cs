/*
 * Test helpers: polling with a time limit, picking a free loopback port, and updating tool strip
 * items through ConditionProcessor before finding one by its Tag string. The assembly runs tests
 * one at a time; they share QueueManager.Instance, FtpExplorer.Instance and Config.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DWLManager.Workspace.ComponentModel;
using DWLManager.Workspace.State;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DWLManager.Tests
{
    static class Helpers
    {
        public static void WaitFor(Func<bool> condition)
        {
            // The loop makes at most 400 checks 50 ms apart, about 20 seconds in all. It returns
            // without error on timeout, so callers assert afterwards.
            for (int i = 0; i < 400 && !condition(); i++)
                Thread.Sleep(50);
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a port. Stopping frees it, so another process could
            // take it before the caller uses it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Обрабатывает элементы через ConditionProcessor, как при простое, и возвращает элемент с этим условием.
        /// </summary>
        public static ToolStripItem Item(IPage page, ToolStripItemCollection items, string condition)
        {
            new ConditionProcessor(page).ProcessItems(items);
            // Single throws if no item, or more than one item, carries this condition.
            return items.Cast<ToolStripItem>().Single(i => (string)i.Tag == condition);
        }
    }
}
