/*
 * File system helpers used by the other classes. Create folders and empty files, copy between
 * streams, read a file as UTF-8 lines or as raw bytes, and write text with Encoding.Default.
 * BuilderZipFile and DecompressFile form a pair: one writes a string as a raw Deflate stream in
 * Encoding.Default, and the other reverses both steps. That output is not a zip archive, so
 * CompressHelper.UnZip cannot read it.
 */
namespace Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public static class FileHelper
    {
        public static void CreateFolder(string folder)
        {
            // A null, empty or whitespace name throws ArgumentNullException. An IOException is
            // rethrown as a plain Exception carrying only its message, while other exception types
            // pass through unchanged.
            if (string.IsNullOrWhiteSpace(folder))
                throw new ArgumentNullException("folder");
            
            try
            {
                Directory.CreateDirectory(folder);                    
            }
            catch (IOException fex)
            {
                throw new Exception(fex.Message);
            }
        }

        public static void CreateFile(string filePath)
        {
            // The parent folder comes from the full path, so a bare file name creates it under the
            // current directory.
            CreateFolder(Path.GetDirectoryName(Path.GetFullPath(filePath)));

            // An existing file is left as it is and is not truncated.
            if (File.Exists(filePath))
                return;
            try
            {
                // Dispose releases the handle that File.Create opens, so the new empty file is not
                // left locked.
                File.Create(filePath).Dispose();
            }
            catch (IOException fex)
            {
                throw new Exception(fex.Message);
            }
        }

        /// <summary>
        /// Copies from the current position of source to its end in 16 KB blocks; neither stream is
        /// rewound, flushed or closed.
        /// </summary>
        public static void CopyStream(Stream source, Stream dest)
        {
            int length;
            byte[] buffer = new byte[16384];
            while ((length = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                dest.Write(buffer, 0, length);
            }
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        public static bool FileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>
        /// 判断文件夹是否存在
        /// </summary>
        public static bool FolderExists(string folder)
        {
            return Directory.Exists(folder);
        }

        /// <summary>
        /// 生成经过压缩的文件
        /// </summary>
        public static void BuilderZipFile(string destFilePath, string content)
        {
            // Encoding.Default must match the decoding in DecompressFile, or non-ASCII text will
            // not round-trip.
            byte[] b = Encoding.Default.GetBytes(content);
            string folder = Path.GetDirectoryName(Path.GetFullPath(destFilePath));

            if (!FolderExists(folder))
                CreateFolder(folder);

            using (FileStream fs = new FileStream(destFilePath, FileMode.Create))
            using (System.IO.Compression.DeflateStream compressedStream = new System.IO.Compression.DeflateStream(fs, System.IO.Compression.CompressionMode.Compress))
            {
                compressedStream.Write(b, 0, b.Length);
            }
        }

        public static void WriteToFile(string filename, string content)
        {
            FileInfo fi = new FileInfo(filename);

            if (!Directory.Exists(fi.DirectoryName))
                Directory.CreateDirectory(fi.DirectoryName);

            // FileMode.Create overwrites an existing file, and FileShare.None keeps other handles
            // out until it is closed.
            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(content);

            sw.Close();
            sw.Dispose();

            fs.Close();
            fs.Dispose();
        }

        /// <summary>
        /// Inflates a file written by BuilderZipFile and decodes it with Encoding.Default.
        /// </summary>
        public static string DecompressFile(string originalFile)
        {
            try
            {
                byte[] retData = null;

                FileStream fs = new FileStream(originalFile, FileMode.Open, FileAccess.Read);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (System.IO.Compression.DeflateStream uncompressedStream = new System.IO.Compression.DeflateStream(fs, System.IO.Compression.CompressionMode.Decompress))
                    {
                        CopyStream(uncompressedStream, ms);
                        ms.Seek(0, SeekOrigin.Begin);

                        retData = ms.ToArray();
                    }
                }

                fs.Dispose();

                return Encoding.Default.GetString(retData);
            }
            catch
            {
                // Every failure, including a missing file or data that is not Deflate, becomes
                // this one Exception with a fixed message; the original exception is discarded.
                throw new Exception("不是有效的电话号码文件！！！");
            }
        }

        public static List<string> ReadFileContent(string filename)
        {
            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader sr = new StreamReader(fs, Encoding.UTF8);

                List<string> ls = new List<string>();
                string s = sr.ReadLine();
                while (s != null)
                {
                    ls.Add(s);
                    s = sr.ReadLine();
                }

                sr.Close();
                sr.Dispose();

                fs.Close();
                fs.Dispose();

                return ls;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);

                // The bare throw rethrows the original exception with its stack trace after it is
                // printed to the console.
                throw;
            }
        }

        public static byte[] ReadFileBytes(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // The buffer is sized to the file length at the moment the file is opened.
            byte[] bs = new byte[fs.Length];
            fs.Read(bs, 0, bs.Length);

            fs.Close();
            fs.Dispose();

            return bs;
        }
    }
}
