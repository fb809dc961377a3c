/*
 * Tests the Helpers library. They write, append and read Excel files in both .xls and .xlsx form.
 * They unpack zips and work with compressed number files and plain text or byte files. They store
 * logins with encrypted passwords, check email, phone and data-URI input, and route each log
 * level. NewFolder and WriteZip are also used by the download and update tests.
 */
using Helpers;
using ICSharpCode.SharpZipLib.Zip;
using log4net;
using log4net.Appender;
using log4net.Config;
using Models.BaseModels;
using Models.Models;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Tests
{
    public class HelpersTests
    {
        /// <summary>
        /// Each call makes a new GUID-named folder under the temp path, so tests never share files;
        /// DownloadTests append ".bin" to use the name as a file path.
        /// </summary>
        internal static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "helpers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Writes a zip whose entries are name/text pairs.</summary>
        internal static void WriteZip(string file, params string[] entries)
        {
            // Disposing the ZipOutputStream writes the archive's central directory and closes the
            // file.
            using (var zip = new ZipOutputStream(File.Create(file)))
            {
                // The entries are read in pairs, a name at each even index and its text at the
                // next; an odd count makes entries[i + 1] throw.
                for (int i = 0; i < entries.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(entries[i]));
                    byte[] bs = Encoding.UTF8.GetBytes(entries[i + 1]);
                    zip.Write(bs, 0, bs.Length);
                }
            }
        }

        /// <summary>
        /// The phone is "1380000" followed by the name's length; for example, "王小五" has 3
        /// characters and gives "13800003".
        /// </summary>
        static DataTable Table(string name, params string[] names)
        {
            var dt = new DataTable(name);
            dt.Columns.Add("Name");
            dt.Columns.Add("Phone");
            foreach (var n in names)
                dt.Rows.Add(n, "1380000" + n.Length);
            return dt;
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void Excel_WrittenAppendedAndReadBack(string ext)
        {
            string folder = NewFolder();
            string file = Path.Combine(folder, "contacts" + ext);
            // The file is created with two rows, and the append below must add a third row to the
            // same sheet.
            ExcelHelper.DataTableToExcel(file, Table("联系人", "张三", "李四"), true);
            ExcelHelper.AppendToExcel(file, Table("联系人", "王小五"));

            // Reading with true turns the first row into column names, as the Name and Phone check
            // shows.
            DataTable read = ExcelHelper.ReadExcel(file, true).Tables[0];
            Assert.Equal("联系人", read.TableName);
            Assert.Equal(new[] { "Name", "Phone" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "张三", "李四", "王小五" }, read.Rows.Cast<DataRow>().Select(r => (string)r[0]));
            // The appended row's phone comes from Table: "13800003" for the three-character name.
            Assert.Equal("13800003", read.Rows[2][1]);

            var ds = new DataSet();
            ds.Tables.Add(Table("A", "x"));
            ds.Tables.Add(Table("B", "y", "z"));
            string both = Path.Combine(folder, "both" + ext);
            ExcelHelper.DataSetToExcel(both, ds);
            // Each sheet becomes one table named after the sheet. Read without the flag, the
            // columns get DataTable's default names, so the second row of B is found under
            // "Column1".
            DataSet back = ExcelHelper.ReadExcel(both);
            Assert.Equal(new[] { "A", "B" }, back.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal("z", back.Tables[1].Rows[1]["Column1"]);
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void Excel_EmptyRowsMissingCellsNumericHeaderAndFormulas(string ext)
        {
            string file = Path.Combine(NewFolder(), "gaps" + ext);
            // The workbook is built directly with NPOI so it can hold cells ExcelHelper itself
            // never writes.
            IWorkbook wb = ext == ".xls" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = wb.CreateSheet("S");
            IRow header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("Name");
            // The numeric header cell has to come back as the column name "2024".
            header.CreateCell(1).SetCellValue(2024);
            header.CreateCell(2).SetCellValue("Note");
            IRow a = sheet.CreateRow(1);
            a.CreateCell(0).SetCellValue("a");
            // The formula joins A2 with "x", so the expected cell value is "ax".
            a.CreateCell(2).SetCellFormula("A2&\"x\"");
            // Row index 2 is left out, and row index 3 holds only a formula in column B, which
            // evaluates to 3.
            sheet.CreateRow(3).CreateCell(1).SetCellFormula("1+2");
            using (var fs = File.Create(file))
                wb.Write(fs);

            ExcelHelper.AppendToExcel(file, Table("t", "new"));

            DataTable read = ExcelHelper.ReadExcel(file, true).Tables[0];
            Assert.Equal(new[] { "Name", "2024", "Note" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The expected rows show the pattern: the missing row is skipped, missing cells read
            // as empty, and formulas read as their values. The appended row follows the last row
            // and leaves the third column empty.
            Assert.Equal(new[] { "a||ax", "|3|", "new|13800003|" }, read.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void AppendToExcel_ToALargerFileLeavesNoStaleBytes()
        {
            string folder = NewFolder();
            string packed = Path.Combine(folder, "packed.xlsx"), file = Path.Combine(folder, "stored.xlsx");
            ExcelHelper.DataTableToExcel(packed, Table("t", "a", "b"));
            // The same workbook stored without compression, as some programs save it.
            using (var zin = new ZipFile(packed))
            using (var zout = new ZipOutputStream(File.Create(file)))
                foreach (ZipEntry e in zin)
                {
                    // Each entry is copied uncompressed, with its size and CRC taken from the
                    // compressed original.
                    zout.PutNextEntry(new ZipEntry(e.Name) { CompressionMethod = CompressionMethod.Stored, Size = e.Size, Crc = e.Crc });
                    zin.GetInputStream(e).CopyTo(zout);
                }

            // The append rewrites a file whose new contents are larger than the stored copy.
            ExcelHelper.AppendToExcel(file, Table("t", "c"));

            using (var zip = new ZipFile(file))
                Assert.True(zip.TestArchive(true));
            // Three rows: a and b from the stored copy, plus the appended c.
            Assert.Equal(3, ExcelHelper.ReadExcel(file).Tables[0].Rows.Count);
        }

        [Fact]
        public void Excel_OtherExtensionIsRefused()
        {
            string file = Path.Combine(NewFolder(), "contacts.csv");
            // Any extension other than .xls or .xlsx throws a plain Exception with this message;
            // the other two calls check only the type.
            Assert.Equal("文件格式不正确", Assert.Throws<Exception>(() => ExcelHelper.DataTableToExcel(file, Table("t", "a"))).Message);
            Assert.Throws<Exception>(() => ExcelHelper.AppendToExcel(file, Table("t", "a")));
            Assert.Throws<Exception>(() => ExcelHelper.ReadExcel(file));
        }

        [Fact]
        public void UnZip_WritesNestedEntriesAndSkipsThoseLeavingTheFolder()
        {
            string folder = NewFolder();
            string zip = Path.Combine(folder, "pkg.zip");
            // The "../escaped.txt" entry points one level above the target folder.
            WriteZip(zip, "top.txt", "top", "sub/dir/inner.txt", "inner", "../escaped.txt", "bad");
            string target = Path.Combine(folder, "out");

            // The "out" folder and its nested sub/dir folders do not exist yet, and UnZip has to
            // create them.
            CompressHelper.UnZip(zip, target);

            Assert.Equal("top", File.ReadAllText(Path.Combine(target, "top.txt")));
            Assert.Equal("inner", File.ReadAllText(Path.Combine(target, "sub", "dir", "inner.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "escaped.txt")));
        }

        [Fact]
        public void NumberFile_CompressedWrittenAndReadBack_PlainFileRefused()
        {
            string folder = NewFolder();
            string file = Path.Combine(folder, "numbers", "list.dat");
            // The "numbers" folder is missing beforehand; the text, including its CRLF, has to
            // come back unchanged.
            FileHelper.BuilderZipFile(file, "13800000000\r\n13900000001");
            Assert.Equal("13800000000\r\n13900000001", FileHelper.DecompressFile(file));

            string plain = Path.Combine(folder, "plain.txt");
            File.WriteAllText(plain, "not a number file");
            // A file that is not a compressed number file is refused with this message, not
            // returned as text.
            Assert.Equal("不是有效的电话号码文件！！！", Assert.Throws<Exception>(() => FileHelper.DecompressFile(plain)).Message);
        }

        [Fact]
        public void FileHelpers_WriteAndReadFiles()
        {
            string folder = NewFolder();
            string text = Path.Combine(folder, "a", "lines.txt");
            // The folder "a" is created by the write, and lines are split on CRLF, keeping leading
            // spaces and the empty line.
            FileHelper.WriteToFile(text, "第一行\r\n second\r\n\r\nafter blank");
            Assert.Equal(new List<string> { "第一行", " second", "", "after blank" }, FileHelper.ReadFileContent(text));

            string bin = Path.Combine(folder, "data.bin");
            Utils.WriteToFile(bin, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, FileHelper.ReadFileBytes(bin));

            string created = Path.Combine(folder, "b", "c", "empty.txt");
            // Both missing folders, b and c, are created, and the file is left empty.
            FileHelper.CreateFile(created);
            Assert.Equal(0, new FileInfo(created).Length);
        }

        [Fact]
        public void SaveLogin_KeepsTheLastUsedLoginFirst()
        {
            // SaveLogin keeps its list next to the test assembly, and deleting it first stops
            // earlier runs from counting.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "userlogin.dat");
            File.Delete(file);

            Utils.SaveLogin("first@example.com", "1");
            Utils.SaveLogin("second@example.com", "2");
            // Saving the first user again moves that user to the front and replaces the password,
            // so the order is first then second, with passwords 3 and 2.
            Utils.SaveLogin("first@example.com", "3");

            var saved = SerializeHelper.BinaryDeserialize<List<UserModel>>(file);
            Assert.Equal(new[] { "first@example.com", "second@example.com" }, saved.Select(u => u.UserName));
            // Passwords are never stored as plain text: each is Base64 DPAPI data for the current
            // user, decoded here with no extra entropy.
            Assert.DoesNotContain("3", saved.Select(u => u.Password));
            Assert.Equal(new[] { "3", "2" }, saved.Select(u => Encoding.UTF8.GetString(
                ProtectedData.Unprotect(Convert.FromBase64String(u.Password), null, DataProtectionScope.CurrentUser))));
            // Ids follow list position, 0 then 1, after the reordering.
            Assert.Equal(new[] { 0, 1 }, saved.Select(u => u.Id));
        }

        [Fact]
        public void Input_EmailPhoneAndBase64()
        {
            Assert.True(Utils.IsEmail("zhang.san@mail.com"));
            // An address whose domain has no dot is refused.
            Assert.False(Utils.IsEmail("zhang@mail"));
            Assert.True(Utils.IsMobilePhone("13912345678"));
            // A number starting with 12 is refused, and so is one with ten digits.
            Assert.False(Utils.IsMobilePhone("12012345678"));
            Assert.False(Utils.IsMobilePhone("1391234567"));
            // Only the text after the comma is decoded: "AQID" gives bytes 1, 2, 3.
            Assert.Equal(new byte[] { 1, 2, 3 }, Utils.GetBytesFromBase64("data:image/png;base64,AQID"));
        }

        [Fact]
        public void GetBytesFromBase64_EmptyOrWithoutCommaIsRefused()
        {
            // Both an empty string and one with no comma throw CustomerException.
            Assert.Throws<CustomerException>(() => Utils.GetBytesFromBase64(""));
            Assert.Throws<CustomerException>(() => Utils.GetBytesFromBase64("AQID"));
        }

        [Fact]
        public void Log_EachLevelReachesItsLogger()
        {
            var memory = new MemoryAppender();
            // The MemoryAppender collects events in memory for the repository of Log4NetHelper's
            // assembly.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log4NetHelper).Assembly), memory);

            Log4NetHelper.Info("i");
            Log4NetHelper.Warning("w");
            Log4NetHelper.Debug("d");
            Log4NetHelper.Error("e", new InvalidOperationException());

            // Other tests log too, so only this test's messages are read.
            var events = memory.GetEvents().Where(e => new[] { "i", "w", "d", "e" }.Contains(e.RenderedMessage)).ToArray();
            // Each level goes through a logger named after its method, at the matching level.
            Assert.Equal(new[] { "Info:INFO:i", "Warning:WARN:w", "Debug:DEBUG:d", "Error:ERROR:e" },
                events.Select(e => e.LoggerName + ":" + e.Level + ":" + e.RenderedMessage));
            // The exception passed to Error stays attached to the fourth event.
            Assert.IsType<InvalidOperationException>(events[3].ExceptionObject);
        }
    }
}
