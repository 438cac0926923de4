// Stand-in for System.Data.OleDb (OleDbConnection, OleDbDataAdapter) with the Excel providers
// (Jet 4.0 / ACE 12.0), compiled into src off Windows, where Mono's own OleDb throws
// NotImplementedException. Only the members ClsCommon calls.
// Fill runs the query for real: each [Sheet$] or [Sheet$A5:T1000] (also ['My Sheet$']) it names is
// read with NPOI from the workbook in "Data Source" (opened by content: .xls, .xlsx or .xlsm) into
// an in-memory SQLite table (Mono.Data.Sqlite); the names are rewritten to it and the query runs there.
// Dialect: SQLite's SQL; besides the [Sheet$range] names only Jet's & (outside quotes and brackets)
// is translated, to || (so a NULL operand gives NULL). [Col Name] works as in SQLite.
// Columns: HDR=Yes (the default) names them from the range's first row (blank or repeated names
// become F<position in range>), HDR=No names them F1..Fn. [Sheet$] is the sheet's used range; a
// fixed range stops at the sheet's last row. Rows whose cells are all empty are left out.
// Cells: empty and "" -> NULL; whole numbers -> INTEGER, other numbers -> REAL (dates are numbers);
// text -> TEXT; booleans -> 'TRUE'/'FALSE'; errors -> their text ('#N/A'); formulas -> their cached
// result (evaluated when the file has none). Columns in SQLite have no type, so values keep these;
// they compare text without case, as Jet does.
// Result: a column is Int64 when all its values are whole numbers, Double when all are numbers,
// else String (numbers in it as text: 5 -> "5", 2.5 -> "2.5"); NULL -> DBNull.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal string ConnStr;

        public OleDbConnection(string connectionString) { ConnStr = connectionString; }

        public void Dispose() { }
    }

    public class OleDbDataAdapter
    {
        string sql;
        OleDbConnection con;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            sql = selectCommandText;
            con = selectConnection;
        }

        public int Fill(DataTable dataTable)
        {
            DbConnectionStringBuilder csb = new DbConnectionStringBuilder { ConnectionString = con.ConnStr };
            string path = Convert.ToString(csb["Data Source"]).Trim('\'', '"', ' ');
            object ext;
            csb.TryGetValue("Extended Properties", out ext);
            bool hdr = !Regex.IsMatch(Convert.ToString(ext), @"HDR\s*=\s*No", RegexOptions.IgnoreCase);
            IWorkbook book;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                book = WorkbookFactory.Create(fs);
            IFormulaEvaluator ev = book.GetCreationHelper().CreateFormulaEvaluator();
            using (SqliteConnection db = new SqliteConnection("Data Source=:memory:"))
            {
                db.Open();
                Dictionary<string, string> tables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string query = Regex.Replace(sql, @"'(?:[^']|'')*'|""[^""]*""|\[\s*'?([^\]'$]+)\$([A-Za-z]+\d+(?::[A-Za-z]+\d+)?)?'?\s*\]|\[[^\]]*\]|&", m =>
                {
                    if (m.Value == "&")
                        return "||";
                    if (!m.Groups[1].Success)
                        return m.Value;
                    string key = m.Groups[1].Value.Trim() + "$" + m.Groups[2].Value, table;
                    if (!tables.TryGetValue(key, out table))
                    {
                        table = "t" + tables.Count;
                        tables.Add(key, table);
                        Load(book, ev, m.Groups[1].Value.Trim(), m.Groups[2].Value, hdr, db, table);
                    }
                    return table;
                });
                List<object[]> rows = new List<object[]>();
                using (SqliteCommand cmd = new SqliteCommand(query, db))
                using (SqliteDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        object[] vals = new object[rd.FieldCount];
                        rd.GetValues(vals);
                        rows.Add(vals);
                    }
                    for (int i = 0; i < rd.FieldCount; i++)
                    {
                        List<object> col = rows.Select(r => r[i]).Where(v => v != DBNull.Value).ToList();
                        Type type = col.Count > 0 && col.All(v => v is long) ? typeof(long)
                            : col.Count > 0 && col.All(v => v is long || v is double) ? typeof(double) : typeof(string);
                        string name = rd.GetName(i);
                        while (dataTable.Columns.Contains(name))
                            name += "1";
                        dataTable.Columns.Add(name, type);
                        foreach (object[] r in rows)
                            if (type == typeof(string) && r[i] != DBNull.Value)
                                r[i] = Convert.ToString(r[i], CultureInfo.InvariantCulture);
                    }
                }
                foreach (object[] r in rows)
                    dataTable.Rows.Add(r);
                return rows.Count;
            }
        }

        // Loads the sheet's range (or used range) into a SQLite table with untyped columns.
        static void Load(IWorkbook book, IFormulaEvaluator ev, string sheetName, string range, bool hdr, SqliteConnection db, string table)
        {
            ISheet sheet = book.GetSheet(sheetName);
            if (sheet == null)
                throw new ArgumentException("'" + sheetName + "$' is not a sheet of the workbook.");
            int r1 = int.MaxValue, c1 = int.MaxValue, r2 = -1, c2 = -1;
            if (range == "")
            {
                foreach (IRow row in sheet)
                    foreach (ICell cell in row.Cells.Where(c => c.CellType != CellType.Blank))
                    {
                        r1 = Math.Min(r1, row.RowNum); r2 = Math.Max(r2, row.RowNum);
                        c1 = Math.Min(c1, cell.ColumnIndex); c2 = Math.Max(c2, cell.ColumnIndex);
                    }
                if (r2 < 0)
                    r1 = r2 = c1 = c2 = 0;
            }
            else
            {
                CellRangeAddress a = CellRangeAddress.ValueOf(range);
                r1 = a.FirstRow; c1 = a.FirstColumn; c2 = a.LastColumn;
                r2 = Math.Min(a.LastRow, sheet.LastRowNum);
            }
            List<string> names = new List<string>();
            for (int c = c1; c <= c2; c++)
            {
                string name = hdr ? Convert.ToString(Value(sheet.GetRow(r1)?.GetCell(c), ev), CultureInfo.InvariantCulture) : "";
                if (name == "" || names.Contains(name, StringComparer.OrdinalIgnoreCase))
                    name = "F" + (c - c1 + 1);
                names.Add(name);
            }
            using (SqliteCommand cmd = new SqliteCommand("CREATE TABLE " + table + " (" + string.Join(",", names.Select(n => "\"" + n.Replace("\"", "\"\"") + "\" COLLATE NOCASE")) + ")", db))
                cmd.ExecuteNonQuery();
            using (SqliteTransaction tr = db.BeginTransaction())
            using (SqliteCommand cmd = new SqliteCommand("INSERT INTO " + table + " VALUES (" + string.Join(",", names.Select((n, i) => "@p" + i)) + ")", db, tr))
            {
                for (int r = hdr ? r1 + 1 : r1; r <= r2; r++)
                {
                    IRow row = sheet.GetRow(r);
                    object[] vals = names.Select((n, i) => Value(row?.GetCell(c1 + i), ev)).ToArray();
                    if (vals.All(v => v == null))
                        continue;
                    cmd.Parameters.Clear();
                    for (int i = 0; i < vals.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, vals[i] ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }
                tr.Commit();
            }
        }

        // A cell's value as described at the top of this file; null when empty.
        static object Value(ICell cell, IFormulaEvaluator ev)
        {
            if (cell == null)
                return null;
            CellType type = cell.CellType;
            if (type == CellType.Formula)
            {
                // A file that was never calculated holds <v/> or no value: evaluate then.
                type = cell.CachedFormulaResultType;
                if (cell is XSSFCell && type != CellType.String && string.IsNullOrEmpty(((XSSFCell)cell).GetRawValue()))
                    type = ev.EvaluateFormulaCell(cell);
            }
            switch (type)
            {
                case CellType.Numeric:
                    double d = cell.NumericCellValue;
                    return d == Math.Floor(d) && Math.Abs(d) < 9007199254740992 ? (object)(long)d : d;
                case CellType.String:
                    return cell.StringCellValue == "" ? null : cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue ? "TRUE" : "FALSE";
                case CellType.Error:
                    return FormulaError.ForInt(cell.ErrorCellValue).String;
            }
            return null;
        }
    }
}
