/*
 * Adapts HttpWebRequest and HttpWebResponse to the download object model. HttpHeaders pulls every
 * Set-Cookie value out of a response, and HttpCookies cuts each one down to its name=value pair
 * and can join them all into the value of a Cookie request header.
 */
using System;
using System.Collections.Generic;
using System.Net;
using DWLManager.DownloadManager.Network.ObjectModel;

namespace DWLManager.DownloadManager.Network.Protocols.Http
{
    public sealed class HttpDownloadRequest : IDownloadRequest
    {
        public HttpDownloadRequest(HttpWebRequest request)
        {
            Request = request;
        }

        public HttpWebRequest Request { get; private set; }
    }

    public sealed class HttpDownloadResponse : IDownloadResponse
    {
        public HttpDownloadResponse(HttpWebResponse response)
        {
            Response = response;
        }

        public HttpWebResponse Response { get; private set; }
    }

    /// <summary>
    /// Заголовки ответа HTTP.
    /// </summary>
    public sealed class HttpHeaders : IConnectionInformation
    {
        public HttpHeaders(WebHeaderCollection headers)
        {
            // GetValues returns null when the header is absent, and Cookies then stays null.
            string[] setCookies = headers.GetValues("Set-Cookie");
            if (setCookies != null)
                Cookies = new HttpCookies(setCookies);
        }

        /// <summary>
        /// Куки, установленные ответом; null, если их нет.
        /// </summary>
        public HttpCookies Cookies { get; private set; }
    }

    public sealed class HttpCookies
    {
        readonly List<string> cookies = new List<string>();

        public HttpCookies(IEnumerable<string> setCookies)
        {
            foreach (string setCookie in setCookies)
                cookies.Add(setCookie.Split(';')[0].Trim());
        }

        public int Count
        {
            get { return cookies.Count; }
        }

        /// <summary>
        /// Значение заголовка запроса Cookie.
        /// </summary>
        public override string ToString()
        {
            // Pairs are joined the way a Cookie header expects, e.g. "a=1" and "b=2" give "a=1;
            // b=2"; an empty list gives "".
            return String.Join("; ", cookies);
        }
    }

    /// <summary>
    /// Настройки протокола HTTP.
    /// </summary>
    public class HttpOptions
    {
        /// <summary>
        /// False unless set, because bool fields default to false.
        /// </summary>
        public bool SendGet;
    }
}
