/*
 * Extracts a zip archive's entries into a target folder, reading them one at a time through
 * SharpZipLib's ZipInputStream. Each entry's resolved path is checked against the normalized
 * target root before anything is written. Directory entries are created, file entries are copied
 * in 2 KB chunks, and entries resolving outside the root are passed over.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace update
{
    public class CompressHelper
    {
        /// <summary>  
        /// 解压zip文件
        /// </summary>  
        /// <param name="zipfilepath">zip文件</param>  
        /// <param name="unzippath">解压到目录</param>  
        public static void UnZip(string zipfilepath, string unzippath)
        {
            FileStream fs = new FileStream(zipfilepath, FileMode.Open, FileAccess.Read);
            ZipInputStream s = new ZipInputStream(fs);
            // Root is normalized to exactly one trailing directory separator, so the prefix test
            // below cannot match a sibling folder whose name merely starts with the same text.
            string root = Path.GetFullPath(unzippath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            ZipEntry theEntry;
            // GetNextEntry moves the stream to the next entry's data and returns null after the
            // last one, which ends the loop.
            while ((theEntry = s.GetNextEntry()) != null)
            {
                //解压文件到指定的目录  
                string fileName = Path.GetFileName(theEntry.Name);
                string fullPath = Path.GetFullPath(Path.Combine(unzippath, theEntry.Name));
                // Keeps an entry only if it resolves to the root itself or lies beneath it; with
                // root C:\app\, the name ..\x.txt resolves to C:\x.txt and is skipped.
                if (!fullPath.TrimEnd(Path.DirectorySeparatorChar).Equals(root.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase)
                    && !fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (theEntry.IsDirectory)
                {
                    string path = Path.Combine(unzippath, theEntry.Name);
                    Directory.CreateDirectory(path);
                }
                else if (fileName != String.Empty)
                {
                    // No file is created for an entry whose compressed size is zero.
                    if (theEntry.CompressedSize == 0)
                    {
                        continue;
                    }

                    string path = Path.Combine(unzippath, theEntry.Name);
                    Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                    FileStream streamWriter = File.Create(path);

                    int size = 2048;
                    byte[] data = new byte[size];
                    while (true)
                    {
                        // Read returns 0 at the end of the current entry, so this loop copies
                        // exactly one entry.
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    streamWriter.Close();
                }
            }
            s.Close();
        }
    }
}
