using System.Data;
using System.Data.OleDb;
using System.IO;

namespace FIUReporting.Classes
{
    #region Class Common

    public class ClsCommon
    {
        #region Methods

        /// <summary>
        /// Executing a query on the sheets of an excel file
        /// </summary>
        /// <param name="path">Path of the excel file (.xls or .xlsm)</param>
        /// <param name="sql">Query on [Sheet$] or [Sheet$A5:T1000]</param>
        /// <returns>Returns the query result</returns>
        public DataTable FunPubDTQueryOnExcel(string path, string sql)
        {
            // .xls goes through Jet 4.0, .xlsm/.xlsx through ACE 12.0; the first row of a range
            // holds the column names and mixed columns are read as text.
            string connStr = Path.GetExtension(path).ToUpper() == ".XLS"
                ? "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'"
                : "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + ";Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";
            DataTable dt = new DataTable();
            using (OleDbConnection con = new OleDbConnection(connStr))
            {
                // Fill opens and closes the connection itself.
                new OleDbDataAdapter(sql, con).Fill(dt);
            }
            return dt;
        }

        #endregion
    }

    #endregion
}
