/*
 * Defines two exception types and an HTTP download adapter that carries cookies from a response
 * into later requests. Analyze casts the connection information to HttpHeaders, stores the
 * response cookies as a string and flags a restart when any arrived; Negotiate then adds that
 * string as a Cookie header and clears the flag. Responses or requests that are not HTTP get the
 * default result untouched. Initialize must run first, because the URL and method properties read
 * the stored process.
 */
using System;
using System.Linq;
using DWLManager.DownloadManager.Network.Protocols.Http;
using DWLManager.DownloadManager.Network.ObjectModel;

namespace DWLManager.DownloadManager.Network.Adapters {
	public class VideoNotAvailableException : Exception {
		public VideoNotAvailableException() { }
		public VideoNotAvailableException(string message) : base(message) { }
	}

	public class YoutubeParseException : Exception {
        public YoutubeParseException(string message, Exception innerException) : base(message, innerException) { }
	}

	public sealed class DefaultAdapter : IDownloadAdapter {
		private bool _requiresRestart;

        internal IDownloadProcess Process { get; private set; }
		internal string CookieString { get; private set; }

		public DefaultAdapter() { }

        public void Initialize(IDownloadProcess process) {
            Process = process;
		}

		public AdapterResult Analyze(IConnectionInformation information, IDownloadResponse response) {
			var r = response as HttpDownloadResponse;
			return r == null ? AdapterResult.Default : InternalAnalyze((HttpHeaders)information, r);
		}

		public AdapterResult Negotiate(IDownloadRequest request) {
            var r = request as HttpDownloadRequest;
			return r == null ? AdapterResult.Default : InternalNegotiate(r);
		}

		private AdapterResult InternalAnalyze(HttpHeaders headers, HttpDownloadResponse response) {
            HttpCookies cookies = headers.Cookies;

			CookieString = cookies != null ? cookies.ToString() : null;
			// A present but empty cookie collection still sets CookieString, yet requests no
			// restart.
			_requiresRestart = cookies != null && cookies.Count > 0;

			return AdapterResult.Default;
		}

		private AdapterResult InternalNegotiate(HttpDownloadRequest request) {
			if (!String.IsNullOrEmpty(CookieString)) {
				request.Request.Headers.Add("Cookie", CookieString);
				// An empty or null CookieString skips this, leaving the flag as Analyze set it.
				_requiresRestart = false;
			}

			return AdapterResult.Default;
		}

		public bool RequiresRestart { get { return _requiresRestart; } }
		public Uri DiscoveryUrl { get { return DownloadUrl; } }
		public Uri DownloadUrl { get { return Process.Properties.Url; } }
		public int? MaximumConnections { get { return default(int?); } }

		public string DiscoveryMethod {
			get {
                var httpOptions = Process.Properties.ProtocolOptions.FirstOrDefault(o => o is HttpOptions);

				// Uses the first HttpOptions entry: GET when SendGet is set, otherwise HEAD;
				// without one, an empty string.
				return httpOptions != null ? 
					((HttpOptions)httpOptions).SendGet ? 
						"GET" : "HEAD"
					: String.Empty;
			}
		}
	}
}
