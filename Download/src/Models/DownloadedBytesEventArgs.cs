/*
 * Data for each DownloadedBytes event: the chunk, its length and the running and total counts.
 */
namespace Download.Models
{
    public class DownloadedBytesEventArgs
    {
        public string Url { get; set; }
        public long Total { get; set; }
        public long Count { get; set; }
        public long DownloadedCount { get; set; }
        public byte[] Bytes { get; set; }
    }
}
