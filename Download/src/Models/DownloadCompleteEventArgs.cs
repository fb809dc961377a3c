/*
 * Data sent with DownloadComplete: the URL and its total size.
 */
namespace Download.Models
{
    public class DownloadCompleteEventArgs
    {
        public string Url { get; set; }
        public long Total { get; set; }
    }
}
