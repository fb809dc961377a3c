/*
 * Contract for a size lookup and a ranged fetch that returns the byte count.
 */
using System.Collections.Generic;

namespace Download.Interfaces
{
    public interface IDownloader
    {
        long GetFileSize(string url);
        int Download(string url, long start, long end, ref List<byte> bytes);
    }
}
