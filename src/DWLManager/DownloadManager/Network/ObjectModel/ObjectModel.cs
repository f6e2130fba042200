/*
 * Defines the contracts between a download and its protocol adapters: the status enum, empty
 * marker interfaces that protocol code fills with concrete request, response and header wrappers,
 * and the properties every download carries.
 */
using System;
using System.Collections.Generic;

namespace DWLManager.DownloadManager.Network.ObjectModel
{
    /// <summary>
    /// The queue starts only Default downloads automatically, and it counts Offering and Started as
    /// active.
    /// </summary>
    public enum DownloadStatus
    {
        Default,
        Offering,
        Started,
        Paused,
        Finished,
        Failed,
        Aborted
    }

    public enum AdapterResult
    {
        Default
    }

    /// <summary>
    /// Сведения о соединении, полученные с ответом сервера.
    /// </summary>
    public interface IConnectionInformation
    {
    }

    /// <summary>
    /// An empty marker; the HTTP code implements it by wrapping an HttpWebRequest.
    /// </summary>
    public interface IDownloadRequest
    {
    }

    /// <summary>
    /// An empty marker; the HTTP code implements it by wrapping an HttpWebResponse.
    /// </summary>
    public interface IDownloadResponse
    {
    }

    public interface IDownloadProcess
    {
        DownloadProperties Properties { get; }
    }

    /// <summary>
    /// Адаптер, согласующий запросы и разбирающий ответы закачки.
    /// </summary>
    public interface IDownloadAdapter
    {
        /// <summary>
        /// DownloadProcess calls this once, before it reads any other adapter member.
        /// </summary>
        void Initialize(IDownloadProcess process);
        AdapterResult Analyze(IConnectionInformation information, IDownloadResponse response);
        AdapterResult Negotiate(IDownloadRequest request);
        /// <summary>
        /// Read after Analyze; true makes Send repeat the request once.
        /// </summary>
        bool RequiresRestart { get; }
        Uri DiscoveryUrl { get; }
        Uri DownloadUrl { get; }
        /// <summary>
        /// An empty string means no discovery request is sent before the download.
        /// </summary>
        string DiscoveryMethod { get; }
    }

    /// <summary>
    /// Свойства закачки.
    /// </summary>
    public class DownloadProperties
    {
        public Uri Url { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// The property initializer creates the list, so it is never null. It holds option objects
        /// of any type, e.g. HttpOptions.
        /// </summary>
        public List<object> ProtocolOptions { get; private set; } = new List<object>();
    }
}
