/*
 * Browses FTP folders through a single shared instance that remembers the current folder. List
 * sends a detailed directory listing request, turns each Unix-style line into an FtpEntry and
 * makes the folder current only after the whole listing is read. Parent and Combine build
 * addresses from Current. The static CreateRequest and Abort are also used by DownloadProcess.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using DWLManager.Logging;

namespace DWLManager.FtpManager
{
    /// <summary>
    /// Обзор папок сервера FTP.
    /// </summary>
    public sealed class FtpExplorer
    {
        /// <summary>
        /// The latest listing request, stored before GetResponse so Abort can cancel it from
        /// another thread.
        /// </summary>
        volatile FtpWebRequest request;

        public static FtpExplorer Instance { get; } = new FtpExplorer();

        /// <summary>
        /// Текущая папка.
        /// </summary>
        public Uri Current { get; private set; }

        public bool HasParent
        {
            get { return Current != null && Current.AbsolutePath.Trim('/').Length > 0; }
        }

        public Uri Parent
        {
            get
            {
                string path = Current.AbsoluteUri.TrimEnd('/');
                return new Uri(path.Substring(0, path.LastIndexOf('/') + 1));
            }
        }

        /// <summary>
        /// Получает содержимое папки и делает её текущей.
        /// </summary>
        public List<FtpEntry> List(Uri folder)
        {
            List<FtpEntry> entries = new List<FtpEntry>();
            request = CreateRequest(folder, WebRequestMethods.Ftp.ListDirectoryDetails);

            Log.Write("Listing " + folder.AbsolutePath);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    FtpEntry entry = FtpEntry.Parse(line);
                    // Lines that do not match the Unix layout, such as a "total 12" header, are
                    // skipped.
                    if (entry != null)
                        entries.Add(entry);
                }
            }

            // Current changes only after a full listing, so an exception leaves the previous
            // folder in place.
            Current = folder;
            return entries;
        }

        public void Abort()
        {
            Abort(request);
        }

        /// <summary>
        /// Прерывает запрос; Mono при этом бросает WebException в вызывающем потоке.
        /// </summary>
        public static void Abort(WebRequest current)
        {
            try
            {
                // A null request (none sent yet, or already cleared) is ignored, and a
                // WebException thrown by Abort is swallowed.
                if (current != null)
                    current.Abort();
            }
            catch (WebException)
            { }
        }

        /// <summary>
        /// Адрес элемента текущей папки.
        /// </summary>
        public Uri Combine(string name)
        {
            return new Uri(Current.AbsoluteUri.TrimEnd('/') + "/" + Uri.EscapeDataString(name));
        }

        /// <summary>
        /// Создаёт запрос FTP с именем и паролем из адреса.
        /// </summary>
        public static FtpWebRequest CreateRequest(Uri uri, string method)
        {
            FtpWebRequest ftp = (FtpWebRequest)WebRequest.Create(uri);
            ftp.Method = method;

            if (uri.UserInfo.Length > 0)
            {
                // Splitting into at most two parts keeps any further colons inside the password.
                // E.g. "user:p%40ss" gives "user" and "p@ss", and user info with no colon gives an
                // empty password.
                string[] info = uri.UserInfo.Split(new[] { ':' }, 2);
                ftp.Credentials = new NetworkCredential(Uri.UnescapeDataString(info[0]),
                    (info.Length > 1) ? Uri.UnescapeDataString(info[1]) : "");
            }
            return ftp;
        }
    }

    /// <summary>
    /// Элемент папки FTP.
    /// </summary>
    public sealed class FtpEntry
    {
        /// <summary>
        /// Group 1 is the first permission character ('d' for a folder). The link count, owner and
        /// group are skipped. Group 2 is the size, group 3 is the month, day and time or year, and
        /// group 4 is the rest after one space. E.g. "drwxr-xr-x 2 u g 4096 Jan 5 12:30 pub" gives
        /// a folder, 4096, "Jan 5 12:30" and "pub".
        /// </summary>
        static readonly Regex UnixLine = new Regex(
            @"^(\S)\S*\s+\S+\s+\S+\s+\S+\s+(\d+)\s+(\S+\s+\d+\s+[\d:]+)\s(.+)$");

        public string Name { get; private set; }
        public long Size { get; private set; }
        public DateTime Modified { get; private set; }
        public bool IsFolder { get; private set; }

        /// <summary>
        /// Разбирает строку списка в стиле Unix; null, если это не элемент папки.
        /// </summary>
        public static FtpEntry Parse(string line)
        {
            Match match = UnixLine.Match(line);
            if (!match.Success)
                return null;

            DateTime modified;
            // Runs of spaces are collapsed first, so "Jan  5 12:30" matches "MMM d HH:mm". If
            // neither format fits, TryParseExact leaves modified as DateTime.MinValue.
            DateTime.TryParseExact(Regex.Replace(match.Groups[3].Value, @"\s+", " "),
                new[] { "MMM d HH:mm", "MMM d yyyy" }, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out modified);

            return new FtpEntry
            {
                IsFolder = match.Groups[1].Value == "d",
                Size = long.Parse(match.Groups[2].Value),
                Modified = modified,
                Name = match.Groups[4].Value
            };
        }
    }
}
