/*
 * Moves tabular data between Excel files and ADO.NET DataSet/DataTable objects with NPOI. Every
 * public entry point picks HSSF for a lowercased ".xls" extension and XSSF for ".xlsx", and throws
 * for anything else. Reading turns each sheet into a DataTable of string columns through
 * ReadFromSheet, CreateDataTableColumns, FillDataRow and GetCellValue. Writing goes through
 * DataTableToSheet, which starts after the sheet's last existing row and stores every value as a
 * text cell.
 */
namespace Helpers
{
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.XSSF.UserModel;
    using System;
    using System.Data;
    using System.IO;
    public class ExcelHelper
    {
        /// <summary>
        /// 获取指定excel文档的工作簿，用于读取操作
        /// </summary>
        /// <param name="filename">文件名</param>
        public static IWorkbook GetReadWorkbook(string filename)
        {
            // The file is opened before the extension is checked, so a missing file throws from
            // File.OpenRead before the format error can be raised.
            using (FileStream fs = File.OpenRead(filename))
            {
                // Lowercasing the name lets "Book.XLSX" match ".xlsx"; only the extension decides
                // the format, not the file's contents.
                FileInfo fi = new FileInfo(filename.ToLower());
                string extension = fi.Extension;
                IWorkbook workbook = null;

                if (extension == ".xls")
                    workbook = new HSSFWorkbook(fs);
                else if (extension == ".xlsx")
                    workbook = new XSSFWorkbook(fs);
                else
                    throw new Exception("文件格式不正确");

                return workbook;
            }

        }

        /// <summary>
        /// Builds an empty in-memory workbook in the format named by the extension; no file is
        /// touched, and the caller must write the workbook out.
        /// </summary>
        public static IWorkbook GetWriteWorkbook(string filename)
        {
            IWorkbook workbook = null;
            FileInfo fi = new FileInfo(filename.ToLower());
            string extension = fi.Extension;

            if (extension == ".xls")
                workbook = new HSSFWorkbook();
            else if (extension == ".xlsx")
                workbook = new XSSFWorkbook();
            else
                throw new Exception("文件格式不正确");

            return workbook;
        }

        public static DataSet ReadExcel(string filename, bool hasHeaderRow = false)
        {
            using (FileStream fs = File.OpenRead(filename))
            {
                DataSet ds = new DataSet();

                FileInfo fi = new FileInfo(filename.ToLower());
                string extension = fi.Extension;
                IWorkbook workbook = null;

                if (extension == ".xls")
                    workbook = new HSSFWorkbook(fs);
                else if (extension == ".xlsx")
                    workbook = new XSSFWorkbook(fs);
                else
                    throw new Exception("文件格式不正确");

                // Produces one DataTable per sheet, in sheet order, each named after its sheet.
                for (int i = 0; i < workbook.NumberOfSheets; ++i)
                {
                    ISheet sheet = workbook.GetSheetAt(i);
                    DataTable dt = ReadFromSheet(sheet, hasHeaderRow);
                    ds.Tables.Add(dt);
                }

                return ds;
            }

        }

        /// <summary>
        /// Builds the table's columns from row 0 and then adds one DataRow for each row that
        /// exists. A sheet with no physical rows gives a table with no columns.
        /// </summary>
        private static DataTable ReadFromSheet(ISheet sheet, bool hasHeaderRow = false)
        {

            DataTable dt = new DataTable()
            {
                TableName = sheet.SheetName
            };

            if (sheet.PhysicalNumberOfRows == 0)
                return dt;

            CreateDataTableColumns(dt, sheet.GetRow(0), hasHeaderRow);

            int i = 0;

            // 如果存在标题行，则跳过第一行，否则添加第一行
            if (hasHeaderRow)
                i = 1;

            // 读到最后一行为止，中间的空行没有 IRow，跳过
            while (i <= sheet.LastRowNum)
            {
                // Because missing rows are skipped, table row indexes can differ from sheet row
                // numbers: sheet rows 0, 1 and 4 become table rows 0, 1 and 2.
                IRow row = sheet.GetRow(i++);
                if (row == null)
                    continue;
                DataRow dr = dt.NewRow();

                FillDataRow(row, dr);
                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// LastCellNum is one past the last cell index, so a row whose cells end at index 2 yields
        /// three columns. Without a header they are named Column1 to Column3; with a header they
        /// take the trimmed cell text. DataTable throws on duplicate column names.
        /// </summary>
        private static void CreateDataTableColumns(DataTable dt, IRow row, bool hasHeader)
        {
            for (int i = 0; i < row.LastCellNum; ++i)
            {
                string columnName = string.Format("Column{0}", i + 1);
                if (hasHeader)
                    columnName = GetCellValue(row.GetCell(i)).Trim();

                dt.Columns.Add(new DataColumn(columnName));
            }
        }

        /// <summary>
        /// Fills only min(column count, LastCellNum) cells. With 5 columns and a row whose
        /// LastCellNum is 3, cells 0 to 2 are written and columns 3 and 4 keep DBNull; cells past
        /// the last column are dropped.
        /// </summary>
        private static void FillDataRow(IRow row, DataRow dr)
        {
            int i = 0;

            int count = dr.Table.Columns.Count;
            if (count > row.LastCellNum)
                count = row.LastCellNum;

            while (i < count)
            {
                string val = GetCellValue(row.GetCell(i));
                dr[i++] = val;
            }
        }

        /// <summary>
        /// Turns any cell into text; a missing or blank cell gives an empty string.
        /// </summary>
        private static string GetCellValue(ICell cell)
        {
            if (cell == null)
                return string.Empty;

            CellType type = cell.CellType;
            switch (type)
            {
                case CellType.String: // 字符串类型
                    return cell.StringCellValue;
                case CellType.Boolean: // 布尔类型
                    return cell.BooleanCellValue.ToString();
                case CellType.Numeric: // 数值型
                    if (DateUtil.IsCellDateFormatted(cell))
                        return cell.DateCellValue.ToString();
                    else
                        return cell.NumericCellValue.ToString();
                case CellType.Unknown:
                    return cell.ToString();
                case CellType.Blank:
                    return string.Empty;
                case CellType.Formula:
                    try
                    {
                        // EvaluateInCell replaces the formula in the loaded workbook with its
                        // computed value, and ToString then reads that value.
                        IFormulaEvaluator e = cell.Sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator();
                        e.EvaluateInCell(cell);
                        return cell.ToString();
                    }
                    catch
                    {
                        // 无法计算时读取缓存的结果，文本结果不能按数值读取
                        if (cell.CachedFormulaResultType == CellType.String)
                            return cell.StringCellValue;
                        // Any cached result type other than string is read as a number here.
                        return cell.NumericCellValue.ToString();
                    }
                case CellType.Error:
                    return cell.ErrorCellValue.ToString();
                default:
                    return cell.ToString();
            }
        }

        /// <summary>
        /// 将DataSet中的所有DataTable，输出到以filename指定的文件中
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="ds">一个包含数据的DataSet对象</param>
        /// <param name="addHeader">是否生成标题行</param>
        public static void DataSetToExcel(string filename, DataSet ds, bool addHeader = false)
        {
            // Unnamed tables get generated names Sheet0, Sheet1 and so on; the counter advances
            // only for unnamed tables, so tables "A", "" and "" become sheets A, Sheet0 and
            // Sheet1.
            using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                IWorkbook workbook = null;
                FileInfo fi = new FileInfo(filename.ToLower());
                string extension = fi.Extension;

                if (extension == ".xls")
                    workbook = new HSSFWorkbook();
                else if (extension == ".xlsx")
                    workbook = new XSSFWorkbook();
                else
                    throw new Exception("文件格式不正确");

                int j = 0;
                foreach (DataTable dt in ds.Tables)
                {
                    string sheetName = dt.TableName;

                    // 如果DataTable没有名称，则生成一个名称
                    if (string.IsNullOrEmpty(sheetName))
                        sheetName = string.Format("Sheet{0}", j++);

                    ISheet sheet = workbook.CreateSheet(sheetName);
                    DataTableToSheet(sheet, dt, addHeader);
                }

                // The whole workbook is built in memory and then written to the file stream in one
                // call.
                workbook.Write(fs);
            }

        }

        /// <summary>
        /// 将一个DataTable写入到指定名称的Excel文件中
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="dt">一个包含数据的DataTable</param>
        /// <param name="addHeader">是否生成标题行</param>
        public static void DataTableToExcel(string filename, DataTable dt, bool addHeader = false)
        {
            // FileMode.Create replaces any existing file; the table goes to a single sheet named
            // after it, or Sheet1 if it has no name.
            using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                IWorkbook workbook = null;
                FileInfo fi = new FileInfo(filename.ToLower());
                string extension = fi.Extension;

                if (extension == ".xls")
                    workbook = new HSSFWorkbook();
                else if (extension == ".xlsx")
                    workbook = new XSSFWorkbook();
                else
                    throw new Exception("文件格式不正确");

                string sheetName = dt.TableName;
                if (string.IsNullOrEmpty(sheetName))
                    sheetName = "Sheet1";

                ISheet sheet = workbook.CreateSheet(sheetName);
                DataTableToSheet(sheet, dt, addHeader);

                workbook.Write(fs);
                workbook = null;
            }

        }

        /// <summary>
        /// 将一个DataTable写入到指定名称的Excel文件的一个Sheet中，追加写入
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="dt">一个包含数据的DataTable</param>
        public static void AppendToExcel(string filename, DataTable dt)
        {
            // The extension is checked first, so a bad name throws before any file is created or
            // read.
            FileInfo fi = new FileInfo(filename.ToLower());
            string extension = fi.Extension;

            if (extension != ".xls" && extension != ".xlsx")
                throw new Exception("文件格式不正确");

            if (!File.Exists(filename))
            {
                // A new file is written without a header row, and later appends also add no
                // header.
                DataTableToExcel(filename, dt, false);
            }
            else
            {
                IWorkbook workbook = null;
                // 先读文件
                FileStream readStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                // Only the two accepted extensions reach this point, so anything that is not
                // ".xls" here is ".xlsx".
                if (extension == ".xls")
                    workbook = new HSSFWorkbook(readStream);
                else
                    workbook = new XSSFWorkbook(readStream);

                ISheet sheet = null;

                string sheetName = dt.TableName;
                if (string.IsNullOrEmpty(sheetName))
                    sheetName = "Sheet1";

                // Rows are appended to the first sheet whatever its name; the table name is used
                // only when the workbook has no sheets.
                if (workbook.NumberOfSheets <= 0)
                    sheet = workbook.CreateSheet(sheetName);
                else
                    sheet = workbook.GetSheetAt(0);

                DataTableToSheet(sheet, dt);

                // 再写文件
                FileStream writeStream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                writeStream.Flush();

                workbook.Write(writeStream);
                workbook = null;

                writeStream.Close();
                writeStream.Dispose();

                readStream.Close();
                readStream.Dispose();
            }          
        }

        /// <summary>
        /// 将一个DataTable写入到一个IWorkbook中，workbook中的第一个Sheet中
        /// </summary>
        public static void DataTableToWorkbook(FileStream fs, IWorkbook workbook, DataTable dt)
        {
           

            ISheet sheet = null;

            if (workbook.NumberOfSheets > 0)
                sheet = workbook.GetSheetAt(0);
            else
            {
                string sheetName = dt.TableName;
                if (string.IsNullOrEmpty(sheetName))
                    sheetName = "Sheet1";

                sheet = workbook.CreateSheet(sheetName);
            }


            DataTableToSheet(sheet, dt);
        }

        /// <summary>
        /// 将一个DataTable写入到一个指定的Sheet中
        /// </summary>
        public static void DataTableToSheet(ISheet sheet, DataTable dt, bool addHeader = false)
        {
            // 追加在最后一行之后，中间有空行时也不会覆盖已有的行
            int n = sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.LastRowNum + 1;
            if (addHeader)
            {
                IRow headerRow = sheet.CreateRow(n++);
                DataColumnsToSheet(dt, headerRow);
            }

            foreach (DataRow dr in dt.Rows)
            {
                IRow row = sheet.CreateRow(n++);

                DataRowToExcelRow(dr, row);
            }
        }

        /// <summary>
        /// Writes the column names into the given row, one cell per column, in column order.
        /// </summary>
        private static void DataColumnsToSheet(DataTable dt, IRow row)
        {
            int i = 0;

            foreach (DataColumn dc in dt.Columns)
            {
                ICell cell = row.CreateCell(i++);
                cell.SetCellValue(dc.ColumnName);
            }
        }

        /// <summary>
        /// Each value goes through ToString and is stored as a string cell, so numbers and dates
        /// become text and DBNull becomes an empty string.
        /// </summary>
        private static void DataRowToExcelRow(DataRow dr, IRow row)
        {
            int count = dr.Table.Columns.Count;

            int i = 0;
            while (i < count)
            {
                string value = dr[i].ToString();

                ICell cell = row.CreateCell(i++);
                cell.SetCellValue(value);
            }
        }
    }
}
