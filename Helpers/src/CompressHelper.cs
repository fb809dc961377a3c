/*
 * Extracts a zip archive into a folder, one entry at a time, using SharpZipLib's streaming reader.
 * Directory entries become folders and file entries are copied out in 2 KB chunks. Before either
 * happens, each entry name goes through GetEntryPath, which resolves it against the destination
 * folder and drops any entry whose path would land outside that folder.
 */
namespace Helpers
{
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.IO;

    public class CompressHelper
    {
        /// <summary>
        /// 解压一个 zip 文件。
        /// </summary>
        /// <param name="zipfilepath">要解压的 zip 文件全名。</param>
        /// <param name="unzippath">解压出来的文件保存的路径。</param>
        public static void UnZip(string zipfilepath, string unzippath)
        {
            FileStream fs = new FileStream(zipfilepath, FileMode.Open, FileAccess.Read);
            ZipInputStream s = new ZipInputStream(fs);

            ZipEntry theEntry;

            // GetNextEntry moves the stream to the next entry's data, so the inner read loop takes
            // only the current file's bytes and then gets 0.
            while ((theEntry = s.GetNextEntry()) != null)
            {
                string fileName = Path.GetFileName(theEntry.Name);
                if (theEntry.IsDirectory)
                {
                    // A directory entry that resolves outside the target folder gets null here and
                    // is skipped rather than created.
                    string pathToCreate = GetEntryPath(unzippath, theEntry.Name);
                    if (pathToCreate == null)
                        continue;
                    Directory.CreateDirectory(pathToCreate);
                }
                else if (fileName != string.Empty)
                {
                    // An entry with a compressed size of zero is skipped, so no file is created
                    // for it at all.
                    if (theEntry.CompressedSize == 0)
                        continue;
                    string writefilepath = GetEntryPath(unzippath, theEntry.Name);
                    if (writefilepath == null)
                        continue;
                    // Parent folders are created here even when the archive has no directory entry
                    // of its own for them.
                    Directory.CreateDirectory(Path.GetDirectoryName(writefilepath));
                    FileStream streamWriter = File.Create(writefilepath);

                    int size = 2048;
                    byte[] data = new byte[size];
                    while (true)
                    {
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

        /// <summary>
        /// Resolves entryName under baseFolder and returns null when the result falls outside it; a
        /// null or empty baseFolder means the current directory. For example, root C:\work\out\
        /// with entry a/../../x.txt resolves to C:\work\x.txt, which lacks the root prefix, so the
        /// result is null.
        /// </summary>
        private static string GetEntryPath(string baseFolder, string entryName)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops a sibling path such as C:\work\outside from passing the
            // prefix check for root C:\work\out.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            string fullPath = Path.GetFullPath(Path.Combine(root, entryName));
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }
    }
}
