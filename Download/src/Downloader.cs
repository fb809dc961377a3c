/*
 * Performs the HTTP requests. GetFileSize sends a HEAD request and returns Content-Length.
 * Download sends a ranged GET and collects the body into a byte list in 1000-byte reads, returning
 * the count. Both use the Url property when the argument is null or empty, and throw
 * ArgumentException if that is empty too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Download.Interfaces;

namespace Download
{
    public class Downloader : IDownloader, IDisposable
    {
        public string Url { get; set; }

        public long FileSize { get; set; }

        public long GetFileSize(string url = "")
        {
            if (string.IsNullOrEmpty(url))
                url = Url;

            if (string.IsNullOrEmpty(url))
                throw new ArgumentException("没有指定Url");

            var req = (HttpWebRequest)HttpWebRequest.Create(url);
            req.KeepAlive = false;
            req.Method = "HEAD";
            // GetResponse throws WebException on error status codes, and ContentLength is -1 when
            // the header is absent.
            var resp = (HttpWebResponse)req.GetResponse();
            var len = resp.ContentLength;
            resp.Close();
            req.Abort();
            return len;
        }

        public int Download(string url, long start, long end, ref List<byte> bytes)
        {
            if (string.IsNullOrEmpty(url))
                url = Url;

            if (string.IsNullOrEmpty(url))
                throw new ArgumentException("没有指定Url");

            // A fresh list replaces the caller's, which is why the parameter is passed by ref.
            bytes = new List<byte>();
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.KeepAlive = false;
            req.Method = "GET";
            // Sends "Range: bytes=start-end", with both ends inclusive.
            req.AddRange(start, end);
            var resp = (HttpWebResponse)req.GetResponse();
            Stream stream = resp.GetResponseStream();
            int bufferSize = 1000;
            var buffer = new byte[bufferSize];
            int totalCount = 0;
            var contentLen = stream.Read(buffer, 0, buffer.Length);
            while (contentLen > 0)
            {
                totalCount += contentLen;
                // A short read of 400 bytes appends only those 400; a full read appends all 1000.
                if (contentLen < bufferSize)
                    bytes.AddRange(buffer.Take(contentLen));
                else
                    bytes.AddRange(buffer);
                contentLen = stream.Read(buffer, 0, buffer.Length);
            }
            resp.Close();
            return totalCount;
        }

        public void Dispose()
        {
        }
    }
}
