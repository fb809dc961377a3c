/*
 * Result of one range fetch, carrying its bytes, count, URL and file size.
 */
namespace Download.Models
{
    public class DownloadedModel
    {
        public string Url { get; set; }
        public long Total { get; set; }
        public long Count { get; set; }
        public byte[] Bytes { get; set; }
    }
}
