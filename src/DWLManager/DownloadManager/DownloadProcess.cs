/*
 * Runs one download on its own background thread. Start works out whether to resume and launches
 * Run. Run sends an FTP or HTTP request, then copies the response into the target file, appending
 * only when the server honoured the byte offset. Stop may be called from another thread: it
 * records the wanted final status and aborts whichever request is in flight. The two fields shared
 * between threads are volatile. Status moves from Offering to Started, then to Finished, Failed or
 * the status passed to Stop.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using DWLManager.Configuration;
using DWLManager.DownloadManager.Network.Adapters;
using DWLManager.DownloadManager.Network.ObjectModel;
using DWLManager.DownloadManager.Network.Protocols.Http;
using DWLManager.FtpManager;
using DWLManager.Logging;

namespace DWLManager.DownloadManager
{
    /// <summary>
    /// Одна закачка в собственном потоке.
    /// </summary>
    public sealed class DownloadProcess : IDownloadProcess
    {
        /// <summary>
        /// The request currently in flight, published before each GetResponse so Stop can abort it
        /// while the worker is still waiting; Run clears it when it ends.
        /// </summary>
        volatile WebRequest request;
        /// <summary>
        /// Default means keep going. Stop sets Paused or Aborted, the copy loop checks it before
        /// every read, and it becomes the final status whether the run ends normally or with an
        /// exception.
        /// </summary>
        volatile DownloadStatus requested;

        public DownloadProcess(Guid id, Uri url, string fileName, DownloadStatus status)
        {
            Id = id;
            Status = status;
            Properties = new DownloadProperties { Url = url, FileName = fileName };

            // Every non-FTP download gets the same shared HttpOptions instance from Config, not a
            // copy of it.
            if (url.Scheme != Uri.UriSchemeFtp)
                Properties.ProtocolOptions.Add(Config.Query<HttpOptions>());
        }

        public Guid Id { get; private set; }
        public DownloadProperties Properties { get; private set; }
        public DownloadStatus Status { get; private set; }
        public long Received { get; private set; }
        public long Length { get; private set; }

        /// <summary>
        /// Запускает закачку; прерванная продолжается с уже полученных байтов.
        /// </summary>
        public void Start()
        {
            // Every status other than Default and Finished counts as a resume, e.g. Paused, Failed
            // or Aborted, so the bytes already on disk are kept.
            bool resume = Status != DownloadStatus.Default && Status != DownloadStatus.Finished;

            // The stop request is reset before the thread starts, so an earlier Pause does not end
            // the new run at once.
            requested = DownloadStatus.Default;
            // Offering is set on the calling thread, so the queue counts the download as active
            // before the worker has a response.
            Status = DownloadStatus.Offering;
            new Thread(() => Run(resume)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Останавливает закачку с состоянием Paused или Aborted.
        /// </summary>
        public void Stop(DownloadStatus status)
        {
            requested = status;
            FtpExplorer.Abort(request);
        }

        private void Run(bool resume)
        {
            string name = Path.GetFileName(Properties.FileName);

            try
            {
                // The length of the existing file becomes the resume offset; it is used as the FTP
                // ContentOffset and as the start of the HTTP Range.
                Received = (resume && File.Exists(Properties.FileName)) ?
                    new FileInfo(Properties.FileName).Length : 0;
                Log.Write("Downloading " + name);

                using (WebResponse response = (Properties.Url.Scheme == Uri.UriSchemeFtp) ?
                    RequestFtp() : RequestHttp())
                {
                    HttpWebResponse http = response as HttpWebResponse;
                    // Append only when bytes already exist and the server either is not HTTP or
                    // answered 206 Partial Content. E.g. with 1000 bytes on disk and a 200 reply,
                    // Received drops to 0 and the file is recreated.
                    bool append = Received > 0 &&
                        (http == null || http.StatusCode == HttpStatusCode.PartialContent);

                    if (!append)
                        Received = 0;
                    // ContentLength is -1 when the server does not give it; Length then keeps any
                    // value set by a discovery request. E.g. Received 1000 plus ContentLength 4000
                    // gives Length 5000.
                    if (response.ContentLength >= 0)
                        Length = Received + response.ContentLength;

                    Directory.CreateDirectory(Path.GetDirectoryName(Properties.FileName));
                    using (Stream input = response.GetResponseStream())
                    using (Stream output = new FileStream(Properties.FileName,
                        append ? FileMode.Append : FileMode.Create))
                    {
                        // Started is reported only once the response stream and the file are both
                        // open.
                        Status = DownloadStatus.Started;

                        byte[] buffer = new byte[65536];
                        int read;
                        // A stop request ends the loop before the next read. Read returns 0 at end
                        // of stream, which ends the loop too.
                        while (requested == DownloadStatus.Default &&
                               (read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            Received += read;
                        }
                    }
                }

                // A requested Pause or Abort wins over Finished, even when the last bytes have
                // already been written.
                Status = (requested == DownloadStatus.Default) ? DownloadStatus.Finished : requested;
                Log.Write(Status + " " + name);
            }
            catch (Exception ex)
            {
                // When Stop caused the failure by aborting the request, the recorded status is
                // Paused or Aborted, not Failed.
                Status = (requested == DownloadStatus.Default) ? DownloadStatus.Failed : requested;
                Log.Write(Status + " " + name + ": " + ex.Message);
            }
            finally
            {
                // Clearing the field keeps a later Stop from aborting a request that has already
                // been used.
                request = null;
            }
        }

        private WebResponse RequestFtp()
        {
            FtpWebRequest ftp = FtpExplorer.CreateRequest(Properties.Url,
                WebRequestMethods.Ftp.DownloadFile);
            // The FTP server is asked to start sending at the byte offset that is already on disk.
            ftp.ContentOffset = Received;
            request = ftp;

            return ftp.GetResponse();
        }

        private WebResponse RequestHttp()
        {
            IDownloadAdapter adapter = new DefaultAdapter();
            adapter.Initialize(this);

            // An empty discovery method skips the probe. Otherwise the probe response only
            // supplies Length and is disposed before the real GET is sent.
            if (adapter.DiscoveryMethod.Length > 0)
            {
                using (WebResponse response = Send(adapter, adapter.DiscoveryUrl, adapter.DiscoveryMethod))
                    Length = response.ContentLength;
            }

            // The actual transfer is always a GET to the adapter's download address.
            return Send(adapter, adapter.DownloadUrl, WebRequestMethods.Http.Get);
        }

        /// <summary>
        /// Выполняет запрос через адаптер; если адаптер просит, повторяет его один раз,
        /// чтобы вернуть серверу установленные им куки.
        /// </summary>
        private WebResponse Send(IDownloadAdapter adapter, Uri url, string method)
        {
            // Attempt 0 is the first request. At most one repeat follows, because the second
            // response is returned whatever the adapter says.
            for (int attempt = 0; ; attempt++)
            {
                HttpWebRequest http = (HttpWebRequest)WebRequest.Create(url);
                http.Method = method;
                // Only a GET that resumes gets a Range header ("bytes=N-" from N received bytes);
                // a discovery request never does.
                if (method == WebRequestMethods.Http.Get && Received > 0)
                    http.AddRange(Received);
                request = http;

                // The adapter can change the request before it is sent and inspects the headers
                // and response afterwards. HttpWebRequest.GetResponse throws WebException for
                // error statuses, and that exception reaches Run's catch.
                adapter.Negotiate(new HttpDownloadRequest(http));
                HttpWebResponse response = (HttpWebResponse)http.GetResponse();
                adapter.Analyze(new HttpHeaders(response.Headers), new HttpDownloadResponse(response));

                if (!adapter.RequiresRestart || attempt > 0)
                    return response;

                // The first response is closed before the retry so its connection is released.
                response.Close();
            }
        }
    }
}
