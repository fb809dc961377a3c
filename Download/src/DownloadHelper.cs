/*
 * Downloads one URL to a file in 1 MiB pieces using HTTP range requests. Each piece is written at
 * its own offset in a single file stream, and the class raises a progress event per piece and a
 * completion event at the end. Setting Url does the setup: it builds a Downloader, takes the file
 * name from the URL, opens the file under SavePath and blocks on a HEAD request for the size.
 * DownloadAsync then fetches the ranges one after another, each through Download. Url and SavePath
 * cannot be changed while a download runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Download.Models;

namespace Download
{
    public class DownloadHelper : PropertyChangedBase, IDisposable
    {
        /// <summary>
        /// Replaced each time Url is set and released by Dispose.
        /// </summary>
        private Downloader _downloader;
        /// <summary>
        /// Opened with FileMode.Create, so an existing file of that name is truncated. Every range
        /// writes through it, and it is closed on completion or by Dispose.
        /// </summary>
        private FileStream _stream;

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                if (_isDownloading)
                    throw new InvalidOperationException();
                SetValue(ref _url, value);
                // The downloader and file name must exist before GetFileStream and GetFileSize use
                // them.
                GetDownloader(value);
                GetFileName(value);
                GetFileStream(SavePath);
                // Waits synchronously for the HEAD request, so a network error surfaces here
                // wrapped in an AggregateException.
                _filesize = GetFileSize().Result;
            }
        }
        public string FileName { get { return _filename; } }
        /// <summary>
        /// Holds the full path set by GetFileStream; assigning it does not move the open stream.
        /// </summary>
        public string DownloadedFileName { get { return _downloadedFileName; } set { SetValue(ref _downloadedFileName, value); } }
        public string SavePath { get { return _savePath; }
            set { if (_isDownloading) throw new InvalidOperationException();
                SetValue(ref _savePath, value);
                // Reopens the file in the new directory; the file already created under the old
                // path is closed but stays on disk.
                GetFileStream(value);
            }
        }
        public long FileSize { get { return _filesize; } }

        /// <summary>
        /// Updated only after a range's worker task finishes, so it trails the bytes already
        /// written.
        /// </summary>
        public long DownloadedBytesCount
        {
            get
            {
                return _downloadedBytesCount;
            }
        }

        public bool IsComplete { get { return _isComplete; } set { SetValue(ref _isComplete, value); } }

        private string _url = "";
        private string _filename = "";
        private string _downloadedFileName = "";
        private string _savePath = "";
        private long _filesize = 0;
        private long _downloadedBytesCount = 0;
        private bool _isComplete = false;
        private bool _isDownloading = false;
        /// <summary>
        /// Bytes per range request, 1048576; because range ends are inclusive, every range except
        /// possibly the last spans exactly this many bytes.
        /// </summary>
        private int _lengthPerDownload = 1024 * 1024;

        public event Action<object, DownloadedBytesEventArgs> DownloadedBytes;
        public event Action<object, DownloadCompleteEventArgs> DownloadComplete;

        /// <summary>
        /// The save path goes straight into the field because the Url setter needs it to open the
        /// file, so construction can throw on a malformed URL or a failed HEAD request.
        /// </summary>
        public DownloadHelper(string url,string savePath)
        {
            _savePath = savePath;
            Url = url;
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it and must watch
        /// DownloadComplete or IsComplete instead.
        /// </summary>
        public async void DownloadAsync()
        {
            // Rounds up, so a 2.5 MB file takes 3 ranges, the last running from 2097152 to
            // 3145727; an empty file takes one pass that fetches nothing, so that it completes.
            long times = FileSize / _lengthPerDownload;
            if (FileSize % _lengthPerDownload > 0 || FileSize == 0)
                times++;
            _isDownloading = true;
            for (int i = 0; i < times; i++)
            {
                // long arithmetic, so offsets past 2 GB do not overflow.
                long start = (long)i * _lengthPerDownload;
                // For i = 0 the range is 0 to 1048575; a last range that runs past the file is cut
                // off by the server at the final byte.
                long end = (i + 1L) * _lengthPerDownload - 1;
                // With a zero size no request is sent, and a completed null task lets the
                // completion check run once.
                var t = FileSize == 0 ? Task.FromResult<DownloadedModel>(null) : Download(start, end);
                await t;
                if (t.IsCompleted)
                {
                    // Completion is decided by the running byte total, not the loop index; with
                    // FileSize 0 it holds on the first pass.
                    if (_downloadedBytesCount >= FileSize)
                    {
                        _stream.Close();
                        _stream.Dispose();
                        if (DownloadComplete != null)
                        {
                            DownloadComplete(this, new DownloadCompleteEventArgs
                            {
                                Url = this.Url,
                                Total = FileSize
                            });
                        }
                        // These flags are cleared only after handlers have run, so a handler that
                        // sets Url or SavePath still gets InvalidOperationException.
                        _isDownloading = false;
                        IsComplete = true;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the directory if it is missing and writes the full path to the field directly
        /// rather than through the setter. It closes any earlier stream first, and FileShare.None
        /// keeps other opens of the file out while the stream is held.
        /// </summary>
        private void GetFileStream(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            var fileName = Path.Combine(path, FileName);
            _downloadedFileName = fileName;

            if (_stream!=null)
            {
                _stream.Close();
                _stream.Dispose();
                _stream = null;
            }
            _stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        private void GetDownloader(string url)
        {
            _downloader = new Downloader
            {
                Url = url
            };
        }

        private void GetFileName(string url)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentException("没有指定Url");
            var lastSlash = url.LastIndexOf("/");
            if (lastSlash <= 0)
                throw new ArgumentException("Url格式不正确");
            _filename = url.Substring(lastSlash + 1);
        }

        private async Task<long> GetFileSize()
        {
            var t = Task.Factory.StartNew(() => _downloader.GetFileSize());
            // The Url setter blocks on this task, so the continuation must not wait for the
            // caller's (possibly UI) thread.
            await t.ConfigureAwait(false);
            if (t.IsCompleted)
            {
                return t.Result;
            }
            return 0;
        }

        /// <summary>
        /// The fetch and the positioned write run on a thread-pool task. After the await, the byte
        /// count is added to the total and DownloadedBytes is raised, but only for ranges that
        /// returned data.
        /// </summary>
        private async Task<DownloadedModel> Download(long start,long end)
        {
            var t = Task.Factory.StartNew(() =>
            {
                List<byte> bytes = new List<byte>();
                int count = _downloader.Download(Url, start, end, ref bytes);
                // Seeking to the range start places each chunk at its own offset whatever the
                // write order.
                _stream.Seek(start, SeekOrigin.Begin);
                _stream.Write(bytes.ToArray(), 0, count);
                DownloadedModel model = new DownloadedModel
                {
                    Url = Url,
                    Bytes = bytes.ToArray(),
                    Count = count,
                    Total = FileSize
                };
                return model;
            });
            await t;
            if (t.IsCompleted)
            {
                DownloadedModel model = t.Result;
                _downloadedBytesCount += model.Count;
                if (model.Count > 0)
                {
                    if (DownloadedBytes != null)
                    {
                        DownloadedBytes(this, new DownloadedBytesEventArgs
                        {
                            Url = model.Url,
                            Bytes = model.Bytes,
                            Count = model.Count,
                            DownloadedCount = _downloadedBytesCount,
                            Total = model.Total
                        });
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both fields are nulled, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_downloader != null)
            {
                _downloader.Dispose();
                _downloader = null;
            }
            if (_stream != null)
            {
                _stream.Close();
                _stream.Dispose();
                _stream = null;
            }
        }
    }
}
