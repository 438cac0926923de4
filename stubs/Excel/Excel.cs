// Stand-in for Excel's interop assembly (Microsoft.Office.Interop.Excel): only the members the program calls,
// working on .xls/.xlsx/.xlsm files (told apart by content) and HTML tables through NPOI instead of Excel.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlWindows = 2 }
    public enum XlSaveAsAccessMode { xlNoChange = 1, xlExclusive = 3 }
    public enum XlFileFormat { xlWorkbookNormal = -4143 }

    public interface _Application
    {
        Application Application { get; }
        int Hwnd { get; }
    }

    public interface Application : _Application { }

    public class ApplicationClass : Application
    {
        public Application Application { get { return this; } }
        // No Excel window exists: the process id found for it is 0, so no process is killed.
        public int Hwnd { get { return 0; } }
        /// <summary>
        /// These two are plain stored flags with no effect here, whereas in Excel DisplayAlerts
        /// false suppresses prompts and Visible true shows the application window.
        /// </summary>
        public bool DisplayAlerts { get; set; }
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            // Every argument but Filename is ignored, so ReadOnly, Password and the rest change
            // nothing, unlike Excel, which opens read-only or uses the password to open a
            // protected workbook.
            return new Workbook(Filename);
        }
    }

    public class Workbook
    {
        private IWorkbook book;
        private IFormulaEvaluator eval;
        private bool html;
        private string path;

        internal Workbook(string filename)
        {
            path = filename;
            byte[] bytes = File.ReadAllBytes(filename);
            // OLE2 (.xls) or zip (.xlsx/.xlsm) by content, whatever the name; otherwise an HTML table.
            if (bytes.Length > 3 && ((bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0) || (bytes[0] == 'P' && bytes[1] == 'K')))
                book = WorkbookFactory.Create(new MemoryStream(bytes));
            else
            {
                string text = File.ReadAllText(filename).Replace("\0", "");
                if (text.IndexOf("<table", StringComparison.OrdinalIgnoreCase) < 0)
                    throw new COMException("The file format or extension of '" + filename + "' is not valid.");
                html = true;
                book = new HSSFWorkbook();
                // One sheet named after the file name without extension, cut to 31 characters.
                ISheet sheet = book.CreateSheet(WorkbookUtil.CreateSafeSheetName(Path.GetFileNameWithoutExtension(filename.Replace('\\', '/'))));
                int r = 0;
                foreach (Match tr in Regex.Matches(text, @"<tr\b[^>]*>(.*?)</tr>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                {
                    IRow row = sheet.CreateRow(r++);
                    int c = 0;
                    foreach (Match td in Regex.Matches(tr.Groups[1].Value, @"<t([hd])\b[^>]*>(.*?)</t\1>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                    {
                        string s = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(td.Groups[2].Value, "<[^>]*>", ""), @"\s+", " ")).Trim();
                        double d;
                        if (s.Length > 0 && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsNaN(d) && !double.IsInfinity(d))
                            row.CreateCell(c).SetCellValue(d);
                        else if (s.Length > 0)
                            row.CreateCell(c).SetCellValue(s);
                        c++;
                    }
                }
            }
            eval = book.GetCreationHelper().CreateFormulaEvaluator();
        }

        /// <summary>
        /// Only stored; nothing reads it, while Excel turns autorecover saving on or off for the
        /// workbook.
        /// </summary>
        public bool EnableAutoRecover { get; set; }

        public Sheets Sheets { get { return new Sheets(this); } }

        internal ISheet FunGetSheet(string name)
        {
            ISheet sheet = book.GetSheet(name);
            if (sheet == null)
                throw new COMException("Invalid index. (Exception from HRESULT: 0x8002000B (DISP_E_BADINDEX))", unchecked((int)0x8002000B));
            return sheet;
        }

        // Value2 as Excel gives it: double, string, bool, error code (int), null for empty; formulas give their result.
        internal object FunGetValue(ISheet sheet, int r, int c)
        {
            ICell cell = sheet.GetRow(r)?.GetCell(c);
            if (cell == null)
                return null;
            CellType type = cell.CellType;
            if (type == CellType.Formula)
            {
                try { eval.EvaluateFormulaCell(cell); } catch { }
                type = cell.CachedFormulaResultType;
            }
            switch (type)
            {
                case CellType.Numeric: return cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue;
                case CellType.Boolean: return cell.BooleanCellValue;
                case CellType.Error: return -2146826288 + cell.ErrorCellValue;
                default: return null;
            }
        }

        // null or "" empties the cell; text stays text; other values are stored as numbers.
        internal void FunSetValue(ISheet sheet, int r, int c, object value)
        {
            IRow row = sheet.GetRow(r);
            if (value == null || value as string == "")
            {
                row?.GetCell(c)?.SetBlank();
                return;
            }
            if (row == null)
                row = sheet.CreateRow(r);
            ICell cell = row.GetCell(c) ?? row.CreateCell(c);
            if (cell.CellType == CellType.Formula)
                cell.SetBlank();
            if (value is string)
                cell.SetCellValue((string)value);
            else
                cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        internal void FunChanged()
        {
            eval.ClearAllCachedResultValues();
        }

        // Keeps the opened format (FileFormat Missing); formulas are recalculated first, as Excel does.
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru,
            object TextCodepage, object TextVisualLayout, object Local)
        {
            if (FileFormat is XlFileFormat && (html || !(book is HSSFWorkbook)))
                throw new NotSupportedException("Converting a workbook to another file format is not supported.");
            // Password, AccessMode and the other arguments are ignored here, while Excel applies a
            // given password and access mode to the saved file.
            path = (string)Filename;
            Save();
        }

        public void Save()
        {
            if (html)
            {
                ISheet sheet = book.GetSheetAt(0);
                StringBuilder sb = new StringBuilder("<html><body><table border=\"1\">\r\n");
                for (int r = 0; sheet.PhysicalNumberOfRows > 0 && r <= sheet.LastRowNum; r++)
                {
                    sb.Append("<tr>");
                    IRow row = sheet.GetRow(r);
                    for (int c = 0; row != null && c < row.LastCellNum; c++)
                        sb.Append("<td>" + WebUtility.HtmlEncode(Convert.ToString(FunGetValue(sheet, r, c), CultureInfo.InvariantCulture)) + "</td>");
                    sb.Append("</tr>\r\n");
                }
                File.WriteAllText(path, sb.Append("</table></body></html>\r\n").ToString());
                return;
            }
            for (int i = 0; i < book.NumberOfSheets; i++)
                foreach (IRow row in book.GetSheetAt(i))
                    foreach (ICell cell in row)
                        if (cell.CellType == CellType.Formula)
                            try { eval.EvaluateFormulaCell(cell); } catch { }
            using (FileStream fs = File.Create(path))
                book.Write(fs, false);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            // Filename and RouteWorkbook are ignored, so the save goes to the opened or last
            // SaveAs path, while Excel saves under Filename when SaveChanges is true.
            if (SaveChanges is bool && (bool)SaveChanges)
                Save();
            book.Close();
        }
    }

    public class Sheets
    {
        private Workbook book;

        internal Sheets(Workbook book) { this.book = book; }

        /// <summary>
        /// Only a sheet name is accepted, whereas Excel's Sheets also takes a 1-based index.
        /// </summary>
        public object this[string Index] { get { return new Worksheet(book, book.FunGetSheet(Index)); } }
    }

    public class _Worksheet
    {
        private Workbook book;
        private ISheet sheet;

        internal _Worksheet(Workbook book, ISheet sheet) { this.book = book; this.sheet = sheet; }

        // Both give the whole sheet; their indexers pick cells from A1.
        public Range Cells { get { return new Range(book, sheet, 0, 0, sheet.Workbook.SpreadsheetVersion.LastRowIndex, sheet.Workbook.SpreadsheetVersion.LastColumnIndex); } }
        public Range Range { get { return Cells; } }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(Workbook book, ISheet sheet) : base(book, sheet) { }
    }

    public class Range
    {
        private Workbook book;
        private ISheet sheet;
        private int row1, col1, row2, col2;

        internal Range(Workbook book, ISheet sheet, int row1, int col1, int row2, int col2)
        {
            this.book = book; this.sheet = sheet;
            this.row1 = row1; this.col1 = col1; this.row2 = row2; this.col2 = col2;
        }

        // Cells[row, "C"]: one cell, row counted from 1.
        public object this[int RowIndex, string ColumnIndex]
        {
            get
            {
                int r = row1 + RowIndex - 1, c = col1 + CellReference.ConvertColStringToIndex(ColumnIndex);
                return new Range(book, sheet, r, c, r, c);
            }
        }

        // Range["A6", "T10"]: the corners may come in any order, as in Excel.
        public Range this[string Cell1, string Cell2]
        {
            get
            {
                CellReference a = new CellReference(Cell1), b = new CellReference(Cell2);
                return new Range(book, sheet, row1 + Math.Min(a.Row, b.Row), col1 + Math.Min(a.Col, b.Col), row1 + Math.Max(a.Row, b.Row), col1 + Math.Max(a.Col, b.Col));
            }
        }

        // One cell gives its value; more give a 1-based object[,]. A 2-D array is written into the
        // overlap with the range (extra rows/columns are cut); a single value goes into every cell.
        public object Value2
        {
            get
            {
                if (row1 == row2 && col1 == col2)
                    return book.FunGetValue(sheet, row1, col1);
                Array values = Array.CreateInstance(typeof(object), new[] { row2 - row1 + 1, col2 - col1 + 1 }, new[] { 1, 1 });
                for (int r = row1; r <= row2; r++)
                    for (int c = col1; c <= col2; c++)
                        values.SetValue(book.FunGetValue(sheet, r, c), r - row1 + 1, c - col1 + 1);
                return values;
            }
            set
            {
                Array values = value as Array;
                if (values != null && values.Rank == 2)
                {
                    // When the array is smaller than the range, the cells it does not reach keep
                    // their old values, whereas Excel fills them with #N/A.
                    for (int r = 0; r < Math.Min(row2 - row1 + 1, values.GetLength(0)); r++)
                        for (int c = 0; c < Math.Min(col2 - col1 + 1, values.GetLength(1)); c++)
                            book.FunSetValue(sheet, row1 + r, col1 + c, values.GetValue(values.GetLowerBound(0) + r, values.GetLowerBound(1) + c));
                }
                else
                {
                    for (int r = row1; r <= row2; r++)
                        for (int c = col1; c <= col2; c++)
                            book.FunSetValue(sheet, r, c, value);
                }
                book.FunChanged();
            }
        }
    }
}
