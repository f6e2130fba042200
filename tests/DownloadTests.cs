/*
 * Integration tests of downloads through the shared QueueManager.Instance against a local
 * HttpListener. Serve answers with a login message and a session cookie until a request sends that
 * cookie back, so Content arrives only if the client keeps cookies between requests. Finish polls
 * a download's status until it moves past Started. Other tests check DownloadPage's context-menu
 * conditions after one finished and one failed download, and check that reloading a saved queue
 * turns a Started entry into Paused.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DWLManager.Configuration;
using DWLManager.DownloadManager;
using DWLManager.DownloadManager.Configuration;
using DWLManager.DownloadManager.Network.ObjectModel;
using DWLManager.DownloadManager.Presentation;
using DWLManager.FtpManager.Presentation;
using DWLManager.Workspace.State;
using Xunit;

namespace DWLManager.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// The 200000 bytes cycle through 0 to 255, so a truncated or shifted file differs from it.
        /// </summary>
        static readonly byte[] Content = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();

        public DownloadTests()
        {
            // Each test instance points downloads at a temp subfolder.
            Config.Query<QueueManagerOptions>().DownloadFolder = Path.Combine(Path.GetTempPath(), "DWLManager.Tests");
        }

        /// <summary>
        /// Отдаёт Content только запросу, вернувшему куки, установленные первым ответом.
        /// </summary>
        static Uri Serve(string name)
        {
            string prefix = "http://127.0.0.1:" + Helpers.FreePort() + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = Content;
                    // Only the exact header "session=42" gets Content; anything else gets the
                    // cookie and the 12-byte body "log in first".
                    if (context.Request.Headers["Cookie"] != "session=42")
                    {
                        context.Response.AppendHeader("Set-Cookie", "session=42; Path=/");
                        body = Encoding.ASCII.GetBytes("log in first");
                    }
                    context.Response.ContentLength64 = body.Length;
                    // The length is sent for every method but the body only for GET, so a HEAD
                    // request learns the size without any data.
                    if (context.Request.HttpMethod == "GET")
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return new Uri(prefix + name);
        }

        static DownloadStatus Finish(Guid id)
        {
            // Any status ordered above Started ends the wait. WaitFor gives up silently after
            // about 20 seconds, so the caller's assert reports the failure.
            Helpers.WaitFor(() => QueueManager.Instance.QueryStatus(id) > DownloadStatus.Started);
            return QueueManager.Instance.QueryStatus(id);
        }

        [Fact]
        public void DownloadSendsBackTheCookieTheServerSet()
        {
            Guid id = QueueManager.Instance.Add(Serve("cookie.bin"));

            Assert.Equal(DownloadStatus.Finished, Finish(id));
            // The saved file is compared byte for byte with Content.
            Assert.Equal(Content, File.ReadAllBytes(QueueManager.Instance.Find(id).Properties.FileName));
        }

        [Fact]
        public void PageConditionsFollowAFinishedAndAFailedDownload()
        {
            DownloadPage page = new DownloadPage();
            Guid finished = QueueManager.Instance.Add(Serve("finished.bin"));
            // Nothing listens on a port that was just found free, so this download fails to
            // connect.
            Guid failed = QueueManager.Instance.Add(new Uri("http://127.0.0.1:" + Helpers.FreePort() + "/failed.bin"));
            Assert.Equal(DownloadStatus.Finished, Finish(finished));
            Assert.Equal(DownloadStatus.Failed, Finish(failed));
            // The functor is looked up by the combined flags and must return Enabled for a new FTP
            // page.
            Assert.Equal(State.Enabled, ConditionProcessor.Functors[EnableConditions.FtpManager |
                EnableConditions.HasAny](new FtpManagerPage()));
            page.ProcessState();
            Func<string, bool> enabled = condition =>
                Helpers.Item(page, page.ContextMenu.Items, "DownloadManager, " + condition).Enabled;

            // Only the finished row is selected; rows left in the shared queue by other tests stay
            // unselected.
            foreach (DataGridViewRow row in page.DisplayControl.Rows)
                row.Selected = (Guid)row.Tag == finished;
            Assert.True(enabled("IsFinished"));
            Assert.True(enabled("CanResume"));
            Assert.False(enabled("CanPause"));

            foreach (DataGridViewRow row in page.DisplayControl.Rows)
                row.Selected = (Guid)row.Tag == failed;
            Assert.False(enabled("IsFinished"));
            Assert.True(enabled("CanResume"));
            Assert.True(enabled("HasAnyPaused"));
        }

        [Fact]
        public void QueueIsSavedAndLoadedWithARunningDownloadPaused()
        {
            string file = Path.GetTempFileName();
            string[] lines =
            {
                Guid.NewGuid() + "\thttp://127.0.0.1/a.bin\t/tmp/a.bin\tStarted",
                Guid.NewGuid() + "\thttp://127.0.0.1/b.bin\t/tmp/b.bin\tFinished"
            };
            File.WriteAllLines(file, lines);

            // A fresh QueueManager keeps these entries out of the shared queue.
            QueueManager queue = new QueueManager();
            queue.Load(file);
            queue.Save(file);

            // The round trip keeps both lines unchanged except that Started becomes Paused.
            Assert.Equal(new[] { lines[0].Replace("Started", "Paused"), lines[1] }, File.ReadAllLines(file));
        }
    }
}
