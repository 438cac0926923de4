/*
 * Drives two jobs from one form: turning a chosen source workbook into report XML on BGWorker, and
 * extracting five fixed-width text files into an Excel template on ExtractBg, then listing
 * mandatory cells left empty. For XML, BtnGenerateOutput_Click copies the combo value and both
 * paths into static properties, BGWorker_DoWork validates them and hands them with the report's
 * XSD and XSLT files to ClsGenerateXml, and BGWorker_ProgressChanged logs each step in txtResult.
 * For extraction, button1_Click passes the two folders to ExtractBg_DoWork, which checks the file
 * names, fills the template through Excel interop with the Paste methods, reorders four sheets
 * through a temporary copy read by OLE DB, saves the result and runs the Check methods into a text
 * log. Progress value 200 then carries the saved workbook back to the XML panel, and the menu
 * items switch between panel2 and panel3.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Linq;
using FIUReporting.Classes;
using FIUReporting.Resources;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Management;
using System.Runtime.CompilerServices;

using System.Runtime.InteropServices;

namespace FIUReporting
{
    public partial class FrmCreateXml : Form
    {
        #region Declarations

        #region UserDefined

        /// <summary>
        /// These three values are what BGWorker_DoWork reads on the worker thread.
        /// BtnGenerateOutput_Click sets them on the UI thread just before starting the worker, so
        /// the worker works from plain strings and never reads the controls. Being static, they are
        /// shared by every instance of the form.
        /// </summary>
        public static string CmbReportTypeText { get; set; }
        public static string TxtSourcePathText { get; set; }
        public static string TxtOutputPathText { get; set; }
        /// <summary>
        /// Win32 call that maps a window handle to the id of the process that owns it. ExcelKiller
        /// uses it to find the process behind the Excel instance this form started.
        /// </summary>
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        #endregion

        #endregion

        string InputFileNm = "";
        string fileToOpen = "";

        

        /// <summary>
        /// InitializeComponent must run first, because it creates BGWorker and the other controls
        /// used below.
        /// </summary>
        public FrmCreateXml()
        {
            InitializeComponent();
            #region Enabling properties

            // The designer sets WorkerReportsProgress only for ExtractBg. Without this line every
            // BGWorker.ReportProgress call in BGWorker_DoWork would throw
            // InvalidOperationException.
            BGWorker.WorkerReportsProgress = true;
            BGWorker.WorkerSupportsCancellation = true;

            #endregion
        }

        /// <summary>
        /// Loads the report types into CmbReportType. Any failure, such as in ClsReports, is shown
        /// with its stack trace and leaves the combo unfilled.
        /// </summary>
        private void FrmCreateXml_Load(object sender, EventArgs e)
        {
            try
            {
                //include a blank row in the beginning
                List<ClsReport> lstReport = new ClsReports().FunPubSelectAll().ToList();
                // The placeholder has id 0 so BGWorker_DoWork can reject it by checking for "0".
                // ExtractBg_ProgressChanged selects it again by its text "--Select--".
                lstReport.Insert(0, new ClsReport() { PropPubIntReportId = 0, PropPubStrReportName = "--Select--" });

                // With ValueMember set, SelectedValue becomes the report's PropPubIntReportId,
                // which BtnGenerateOutput_Click turns into a string and BGWorker_DoWork later
                // parses back with int.Parse.
                CmbReportType.DataSource = lstReport;
                CmbReportType.DisplayMember = "PropPubStrReportName";
                CmbReportType.ValueMember = "PropPubIntReportId";

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// TxtOutputPath is read-only, so this dialog is the only way the user can set it. A
        /// cancelled dialog leaves the current text in place.
        /// </summary>
        private void BtnBrowseOutput_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog fd1 = new System.Windows.Forms.FolderBrowserDialog();
                fd1.ShowNewFolderButton = true;
                DialogResult d = fd1.ShowDialog();
                if (d == DialogResult.OK)
                {
                    TxtOutputPath.Text = fd1.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        private void BtnBrowseSource_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog result is not checked, so the text box takes whatever FileName holds
                // once the dialog closes. TxtSourcePath is not read-only, so the user can also
                // type a path.
                OpenFileDialog OpenFile = new System.Windows.Forms.OpenFileDialog();
                OpenFile.ShowDialog();
                TxtSourcePath.Text = OpenFile.FileName;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts the XML run. The log is cleared first so only this run's lines show, then the
        /// control values are copied for the worker.
        /// </summary>
        private void BtnGenerateOutput_Click(object sender, EventArgs e)
        {
           
            txtResult.Clear();

            try
            {
                

                // If nothing is selected, SelectedValue is null and ToString throws; the catch
                // below shows the error and the worker is not started.
                CmbReportTypeText = CmbReportType.SelectedValue.ToString();
                TxtSourcePathText = TxtSourcePath.Text;
                TxtOutputPathText = TxtOutputPath.Text;

                // RunWorkerAsync throws InvalidOperationException if BGWorker is still busy, so a
                // second click during a run lands in the catch instead of starting a second run.
                BGWorker.RunWorkerAsync();

               
            }
            catch (Exception ex)
            {
                

                MessageBox.Show(ex.Message + ex.StackTrace);
            }
            finally
            {
               
            }


        }     

        /// <summary>
        /// Checks run in this order: report type, blank source path, source existence, blank output
        /// folder, then file extension. Each failure shows a message and returns before any
        /// progress is reported, so progressBar1 keeps whatever value it had from the last run.
        /// </summary>
        private void BGWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                if (CmbReportTypeText == "" || CmbReportTypeText == "0")
                {
                    MessageBox.Show(ResFrmCreateXml.ValBlankReportType, "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (TxtSourcePathText == "")
                {
                    MessageBox.Show(ResFrmCreateXml.ValBlankSourceFile, "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!File.Exists(TxtSourcePathText))
                {
                    MessageBox.Show("File Does not Exist", "File Does not Exist", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (TxtOutputPathText == "")
                {
                    MessageBox.Show(ResFrmCreateXml.ValBlankOutputFolder, "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Path.GetExtension returns an empty string when the name has no extension, which
                // then fails the check below.
                string FileExtension = Path.GetExtension(TxtSourcePathText);

                // Comparison is done on the upper-cased extension, so "data.Xlsm" gives ".XLSM"
                // and passes, while "data.xlsx" gives ".XLSX" and is rejected.
                if (FileExtension.ToUpper() != ".XLS" && FileExtension.ToUpper() != ".XLSM")
                {
                    MessageBox.Show("Please Select .xls or .xlsm file", "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // First progress step of a run; the message becomes the first timestamped line in
                // txtResult.
                BGWorker.ReportProgress(5, ResFrmCreateXml.XMLGenStarted);

                // The source file is checked again here after the earlier check; if it has gone
                // missing in between, the else branch at the end reports it without any further
                // progress.
                if (File.Exists(TxtSourcePathText))
                {

                    // Only the output folder's existence is checked here; the earlier check only
                    // ruled out a blank path.
                    if (Directory.Exists(TxtOutputPathText))
                    {

                        #region New Code

                        // The report row is looked up by the same id the combo holds, and its XSD
                        // and XSLT file entries are passed on to the generator.
                        ClsReport objclsreport = new ClsReports().FunPubSelectByReportId(int.Parse(CmbReportTypeText));

                        // The worker itself is passed in, which gives FunPubGenerateXml the same
                        // progress channel that BGWorker_ProgressChanged displays.
                        new ClsGenerateXml().FunPubGenerateXml(TxtSourcePathText, TxtOutputPathText, CmbReportTypeText

                            ,  objclsreport .PropPubStrXSDFile , objclsreport .PropPubStrXSLTFile ,BGWorker  
                            );

                        #endregion
                    }
                    else
                    {
                        MessageBox.Show("Output path does not Exist", "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Reporting 100 with a message fills the bar and writes the reason into
                        // the log, so the run visibly ends.
                        BGWorker.ReportProgress(100, "Output Path does not Exist!");                        
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(ResFrmCreateXml.ValFileNotExists, "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }



            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);

                // An exception also ends the run at 100, with its message as the last log line.
                BGWorker.ReportProgress(100, "" + ex.Message);                
            }
        }

        /// <summary>
        /// Runs on the UI thread for every ReportProgress call from BGWorker. For example
        /// ReportProgress(5, text) sets the bar to 5 and appends a line made of the current time, "
        /// : " and the text.
        /// </summary>
        private void BGWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A value of 0 starts a fresh log, so the line appended below is the only one shown.
            if (e.ProgressPercentage == 0)
            {
                txtResult.Text = string.Empty;
            }

             // progressBar1 keeps its default 0 to 100 range, so every value reported on BGWorker
             // must stay in that range.
             progressBar1.Value = e.ProgressPercentage;
             txtResult.Text = txtResult.Text + DateTime.Now + " : " + e.UserState + Environment.NewLine;
        }

        private void FrmCreateXml_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Hides this form instead of closing it, so it stays in memory while the new login form is
        /// shown.
        /// </summary>
        private void LnkLogout_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Hide();
            LoginPage frmLogin = new LoginPage();
            frmLogin.Show();
        }

        private void CmbReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            TxtSourcePathText =string.Empty;
            TxtSourcePath.Text =string.Empty;
            TxtOutputPathText = string.Empty;
            TxtOutputPath.Text = string.Empty;            
            txtResult.Text = string.Empty;
        }


        protected virtual bool IsFileinUse(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        private void progressBar1_Click(object sender, EventArgs e)
        {

        }
        
        /// <summary>
        /// Shows the extraction panel and hides the XML panel; the two menu items keep exactly one
        /// of the two panels visible.
        /// </summary>
        private void extractToolStripMenuItem_Click(object sender, EventArgs e)
        {
            panel3.Visible = true;
            panel2.Visible = false;
        }

        /// <summary>
        /// Shows the XML panel and hides the extraction panel.
        /// </summary>
        private void iREPORTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            panel2.Visible = true;
            panel3.Visible = false;
        }


        /// <summary>
        /// Chooses the input folder that holds the five text files. TxtClientExcel is read-only, so
        /// this dialog is the only way to set it, and a cancelled dialog keeps the old value.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog fd1 = new System.Windows.Forms.FolderBrowserDialog();
                fd1.ShowNewFolderButton = true;
                DialogResult d = fd1.ShowDialog();
                if (d == DialogResult.OK)
                {
                    TxtClientExcel.Text = fd1.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Chooses the folder where the extracted workbook, its temporary copy and the
        /// missing-fields log are written.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog fd1 = new System.Windows.Forms.FolderBrowserDialog();
                fd1.ShowNewFolderButton = true;
                DialogResult d = fd1.ShowDialog();
                if (d == DialogResult.OK)
                {
                    TxtOutputExcelPath.Text = fd1.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same behaviour as LnkLogout, for the link on the extraction panel.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Hide();
            LoginPage frmLogin = new LoginPage();
            frmLogin.Show();
        }
       

        /// <summary>
        /// Both folders are checked for blank text on the UI thread and passed to the worker as a
        /// two-item array, folder first and output second, so ExtractBg_DoWork never reads a
        /// control.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            //generate and save excel file in selected location
            
            if (TxtClientExcel.Text == "")
            {
                MessageBox.Show("Please Select Input Folder", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (TxtOutputExcelPath.Text == "")
            {
                MessageBox.Show("Please Select Output Folder","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }
            
           ExtractBg.RunWorkerAsync(new string[] { TxtClientExcel.Text, TxtOutputExcelPath.Text });

        }

        private void ExtractBg_DoWork(object sender, DoWorkEventArgs e)
        {
            // The input and output folders come from button1_Click, read on the UI thread.
            string outputdir = ((string[])e.Argument)[1];
            // The five required names are kept in upper case because the names found in the folder
            // are upper-cased before they are compared with these.
            List<string> filelist = new List<string>();

            filelist.Add("ARFBRC.TXT");
            filelist.Add("ARFACC.TXT");
            filelist.Add("ARFTRN.TXT");
            filelist.Add("ARFINP.TXT");
            filelist.Add("ARFLPE.TXT");
          
            List<string> totalfiles = new List<string>();
            string strShortFileName;
            int cnt = 0;

            string strSB = null;
            

            

            // Only files ending in .TXT in the input folder are listed; other files are ignored.
            string[] Files = Directory.GetFiles(((string[])e.Argument)[0],"*.TXT");

            
            // Fewer than five text files ends the run at once. With five or more text files whose
            // names do not match, the check below reports which names are absent.
            if (Files.LongLength < 5)
            {
                if (MessageBox.Show("Input folder should contain 5 text files i.e, ARFBRC, ARFACC, ARFTRN, ARFINP, ARFLPE", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                {
                    // The progress bars belong to the UI thread, so they are reset through Invoke
                    // from this worker thread.
                    Invoke((MethodInvoker)delegate { progressBar1.Value = 0; progressBar2.Value = 0; });
                }
            }
            else
            {
                foreach (string filename in Files)
                {
                    strShortFileName = filename;
                    // Keeps only the part after the last backslash, upper-cased, so
                    // "C:\in\arftrn.txt" becomes "ARFTRN.TXT" and matches the list above.
                    totalfiles.Add(strShortFileName.ToUpper().Split('\\').Last());
                }

                // Counts the required names that are present and builds a comma-separated list of
                // the missing ones. For example, if ARFINP and ARFLPE are absent, cnt is 3 and
                // strSB is "ARFINP.TXT,ARFLPE.TXT".
                foreach (string filename in filelist)
                {
                    strShortFileName = filename;

                    if (totalfiles.Contains(strShortFileName))
                    {
                        cnt++;
                    }
                    else
                    {
                        if (strSB == null || strSB == string.Empty)
                        {
                            strSB = strSB + strShortFileName;
                        }
                        else
                        {
                            strSB = strSB + "," + strShortFileName;
                        }


                    }
                }


                // cnt reaches 5 only when every required name was found, so the Excel work below
                // starts only with all five files in the folder.
                if (cnt != 5)
                {
                    if (MessageBox.Show("Input folder does not contain " + strSB, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                    {
                        Invoke((MethodInvoker)delegate { progressBar1.Value = 0; progressBar2.Value = 0; });
                    }
                }
                else
                {

                    // No user state is passed here, because ExtractBg_ProgressChanged only sets
                    // the bar for values other than 200.
                    ExtractBg.ReportProgress(10);

                    Excel.ApplicationClass excelApp = null;
                    Excel.Workbook oWB = null;
                    // The template workbook is found relative to the program's base directory,
                    // inside the folder named by the "Path" app setting.
                    string ExcelFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\" + ConfigurationManager.AppSettings["Path"] + "\\AccountBased Excel.xls";
                    try
                    {
                        // Starts a new Excel process through interop. The template is only ever
                        // saved under new names below, so the file itself is not changed by these
                        // saves.
                        excelApp = new Excel.ApplicationClass();
                        oWB = excelApp.Workbooks.Open(ExcelFilePath, 0,
                            false, 5,
                            "", "",
                            true, Excel.XlPlatform.xlWindows, "\t", false,
                            false, 0, true, null, null);


                        ExtractBg.ReportProgress(20);


                        // Sheets are looked up by name, so the template must hold sheets named
                        // exactly ARFTRN, ARFINP, ARFACC, ARFBRC, ARFLPE and ARFRPT.
                        Excel.Worksheet WsTrn = oWB.Sheets["ARFTRN"] as Excel.Worksheet;
                        Excel.Worksheet WsINP = oWB.Sheets["ARFINP"] as Excel.Worksheet;
                        Excel.Worksheet WsAcc = oWB.Sheets["ARFACC"] as Excel.Worksheet;
                        Excel.Worksheet WsBrc = oWB.Sheets["ARFBRC"] as Excel.Worksheet;
                        Excel.Worksheet WsLpe = oWB.Sheets["ARFLPE"] as Excel.Worksheet;
                        Excel.Worksheet WsRpt = oWB.Sheets["ARFRPT"] as Excel.Worksheet;

                        // Each file adds 5 and ARFACC adds 10 because it also fills the report
                        // sheet. With all five files: 10 + 5 (BRC) + 10 (ACC) + 5 (TRN) + 5 (INP)
                        // + 5 (LPE) = 40, before the fixed step to 45 after the loop.
                        int ProgressValue = 10;

                        // Files are handled in the order GetFiles returns them. That order does
                        // not matter: PasteRpt reads the other files straight from the folder, and
                        // it writes only columns A and B of the four data sheets, while the Paste
                        // method for each of those sheets writes from column C on.
                        foreach (string filename in Files)
                        {
                            strShortFileName = filename;
                            string FileName = strShortFileName.ToUpper().Split('\\').Last();

                            if (FileName.ToUpper() == "ARFBRC.TXT")
                            {
                                PasteBrc(filename, WsBrc);
                                ExtractBg.ReportProgress(ProgressValue + 5);
                                ProgressValue = ProgressValue + 5;
                            }
                            else if (FileName.ToUpper() == "ARFACC.TXT")
                            {
                                PasteAcc(filename, WsAcc);
                                ExtractBg.ReportProgress(ProgressValue + 5);
                                ProgressValue = ProgressValue + 5;
                                string flpath = Path.GetDirectoryName(filename);
                                // The report sheet is built from ARFACC and linked back to the
                                // other files in the same folder, which is why the directory of
                                // the ARFACC file is passed on.
                                PasteRpt(filename, WsRpt, WsAcc, WsTrn, WsINP, WsLpe, flpath);
                                ExtractBg.ReportProgress(ProgressValue + 5);
                                ProgressValue = ProgressValue + 5;
                            }
                            else if (FileName.ToUpper() == "ARFTRN.TXT")
                            {
                                PasteTrn(filename, WsTrn);
                                ExtractBg.ReportProgress(ProgressValue + 5);
                                ProgressValue = ProgressValue + 5;
                            }
                            else if (FileName.ToUpper() == "ARFINP.TXT")
                            {
                                PasteInp(filename, WsINP);
                                ExtractBg.ReportProgress(ProgressValue + 5);
                                ProgressValue = ProgressValue + 5;
                            }
                            else if (FileName.ToUpper() == "ARFLPE.TXT")
                            {
                                PasteLpe(filename, WsLpe);
                                ExtractBg.ReportProgress(ProgressValue + 5);
                                ProgressValue = ProgressValue + 5;
                            }

                        }

                        ExtractBg.ReportProgress(45);

                        // Turning off alerts keeps the SaveAs calls below from stopping on a
                        // dialog, such as one asking whether to replace a file.
                        excelApp.DisplayAlerts = false;                        
                        // The HH format is a 24-hour clock, so 14:05:09 stays 14_05_09. Each
                        // DateTime.Now call is made separately, so the workbook, temporary and log
                        // names can differ by a second.
                        string ExtractedPath = outputdir + "\\AccountBased Excel_Extracted_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".xls";
                        string TempPath = outputdir + "\\AccountBased Excel_Extracted_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + "_temp.xls";

                        // The filled workbook is saved to a temporary file so the OLE DB
                        // connection below can read the pasted data back from disk.
                        oWB.SaveAs(TempPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);

                        DataSet ds = new DataSet();
                        OleDbCommand myCommand = new OleDbCommand();
                        OleDbDataAdapter MyDataAdapter = new OleDbDataAdapter();

                        // The Jet 4.0 provider with Excel 8.0 properties reads the .xls temporary
                        // copy as a database, one table per sheet.
                        string ConnStr = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + TempPath + "; Extended Properties =Excel 8.0;";
                        OleDbConnection OLDB_CON = new OleDbConnection(ConnStr);
                        try
                        {
                            OLDB_CON.Open();


                            // Only four sheets are read back and reordered; ARFBRC and ARFRPT keep
                            // the layout their Paste methods gave them.
                            foreach (Excel.Worksheet Sheet in oWB.Worksheets)
                            {
                                DataTable ndt = new DataTable(Sheet.Name);
                                DataTable ndt1 = new DataTable(Sheet.Name);
                                if (Sheet.Name == "ARFACC" || Sheet.Name == "ARFTRN" || Sheet.Name == "ARFINP" || Sheet.Name == "ARFLPE")
                                {
                                    // A sheet is read as the table named after the sheet with a
                                    // trailing "$".
                                    myCommand = new OleDbCommand("SELECT * FROM [" + Sheet.Name + "$] where F1 <> null or F1 <> ''", OLDB_CON);
                                    MyDataAdapter.SelectCommand = myCommand;
                                    MyDataAdapter.Fill(ndt);
                                    // FillSchema gives ndt1 the same columns as the query but no
                                    // rows. The loop below then copies all but the first three
                                    // rows, so a fill of 10 rows imports rows 4 to 10, seven in
                                    // all.
                                    MyDataAdapter.FillSchema(ndt1, SchemaType.Mapped);

                                    Int32 rowcount = 0;
                                    foreach (DataRow r in ndt.Rows)
                                    {
                                        if (rowcount < 3) { rowcount++; }
                                        else
                                            ndt1.ImportRow(r);
                                    }


                                    // Rows are sorted by ReportSerialNum read as a number, so "10"
                                    // comes after "9", not before "2". A value that does not
                                    // parse, or an empty result for which CopyToDataTable throws,
                                    // ends up in the inner catch and stops the run.
                                    DataTable dtsorted = ndt1.AsEnumerable().OrderBy(r => int.Parse(r.Field<string>("ReportSerialNum"))).CopyToDataTable();
                                    dtsorted.TableName = Sheet.Name;
                                    // The first column is dropped after sorting, so each row holds
                                    // one value fewer than was read.
                                    dtsorted.Columns.RemoveAt(0);
                                    ds.Tables.Add(dtsorted);
                                }

                            }

                            // Each array is one column wider than the range it is written to. The
                            // fill loop below stops at col - 1, so 14, 19, 32 and 31 columns are
                            // filled, matching the ranges B to O, B to T, B to AG and B to AF.
                            string[,] accstrarr = new string[ds.Tables["ARFACC"].Rows.Count, 15];
                            string[,] trnstrarr = new string[ds.Tables["ARFTRN"].Rows.Count, 20];
                            string[,] inpstrarr = new string[ds.Tables["ARFINP"].Rows.Count, 33];
                            string[,] lpestrarr = new string[ds.Tables["ARFLPE"].Rows.Count, 32];


                            foreach (Excel.Worksheet Sheet in oWB.Worksheets)
                            {
                                int col = 0;

                                if (Sheet.Name == "ARFACC" || Sheet.Name == "ARFTRN" || Sheet.Name == "ARFINP" || Sheet.Name == "ARFLPE")
                                {
                                    // The first test sets ARFACC to 15; the if and else-if chain
                                    // after it leaves that value alone, since ARFACC matches none
                                    // of its names.
                                    if (Sheet.Name == "ARFACC")
                                    {
                                        col = 15;
                                    }
                                    if (Sheet.Name == "ARFTRN")
                                    {
                                        col = 20;
                                    }
                                    else if (Sheet.Name == "ARFINP")
                                    {
                                        col = 33;
                                    }
                                    else if (Sheet.Name == "ARFLPE")
                                    {
                                        col = 32;
                                    }

                                    // Row o of the sorted table becomes array row o, which is
                                    // written to sheet row o + 6 below.
                                    for (int o = 0; o < ds.Tables[Sheet.Name].Rows.Count; o++)
                                    {
                                        for (int p = 0; p < col - 1; p++)
                                        {
                                            if (Sheet.Name == "ARFACC")
                                            {
                                                accstrarr[o, p] = Convert.ToString(ds.Tables[Sheet.Name].Rows[o].ItemArray[p]);
                                            }

                                            if (Sheet.Name == "ARFTRN")
                                            {
                                                trnstrarr[o, p] = Convert.ToString(ds.Tables[Sheet.Name].Rows[o].ItemArray[p]);
                                            }
                                            else if (Sheet.Name == "ARFINP")
                                            {
                                                inpstrarr[o, p] = Convert.ToString(ds.Tables[Sheet.Name].Rows[o].ItemArray[p]);
                                            }
                                            else if (Sheet.Name == "ARFLPE")
                                            {
                                                lpestrarr[o, p] = Convert.ToString(ds.Tables[Sheet.Name].Rows[o].ItemArray[p]);
                                            }
                                        }
                                    }
                                }
                            }

                            // The data starts at row 6, so n rows cover rows 6 to n + 5; for
                            // example 12 rows are written to B6:O17.
                            Excel.Range c3 = WsAcc.get_Range("B6", "O" + (ds.Tables["ARFACC"].Rows.Count + 5));
                            c3.Value2 = accstrarr;

                            Excel.Range c2 = WsTrn.get_Range("B6", "T" + (ds.Tables["ARFTRN"].Rows.Count + 5));
                            c2.Value2 = trnstrarr;

                            Excel.Range c5 = WsINP.get_Range("B6", "AG" + (ds.Tables["ARFINP"].Rows.Count + 5));
                            c5.Value2 = inpstrarr;

                            Excel.Range c6 = WsLpe.get_Range("B6", "AF" + (ds.Tables["ARFLPE"].Rows.Count + 5));
                            c6.Value2 = lpestrarr;

                            ExtractBg.ReportProgress(60);
                            
                            // The reordered workbook is saved under the final name, in the same
                            // output folder as the temporary copy.
                            oWB.SaveAs(ExtractedPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
                                Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);

                            // The connection was opened on the temporary file, so it is closed
                            // before that file is deleted.
                            OLDB_CON.Close();
                            if (File.Exists(TempPath))
                            {
                                File.Delete(TempPath);
                            }
                        }
                        catch (Exception ae)
                        {
                            // The output workbook was not produced correctly, so the run stops
                            // here; the outer finally still ends Excel.
                            MessageBox.Show(ae.Message);
                            return;
                        }
                        finally
                        {
                            // Close may be called again after the close above; this one covers the
                            // path where an exception skips it.
                            OLDB_CON.Close();
                        }


                        // The missing-fields log is written to the output folder under its own
                        // timestamped name.
                        ExtractBg.ReportProgress(65);
                        

                        // FileMode.Create makes a new file or empties an existing one of the same
                        // name. The Check methods below add a section for a sheet only when that
                        // sheet has an empty required cell, so an empty file means nothing was
                        // missing.
                        string missingfilename = outputdir + "\\MissingFields_Mandetory_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".txt";
                        FileStream fs = new FileStream(missingfilename, FileMode.Create, FileAccess.Write);
                        // Closing flushes the writer, also when a check throws. Without it, the
                        // size test below could find a file that still looks empty.
                        using (StreamWriter m_streamWriter = new StreamWriter(fs))
                        {
                            // Sheets are checked in this order: report, branch, account,
                            // transaction, INP and LPE, and their sections appear in the log in
                            // that order.
                            CheckRpt(WsRpt, m_streamWriter);

                            ExtractBg.ReportProgress(70);

                            CheckBrc(WsBrc, m_streamWriter);

                            ExtractBg.ReportProgress(75);

                            CheckAcc(WsAcc, m_streamWriter);

                            ExtractBg.ReportProgress(80);
                        
                            CheckTrn(WsTrn, m_streamWriter);

                            ExtractBg.ReportProgress(85);

                            CheckInp(WsINP, m_streamWriter);

                            ExtractBg.ReportProgress(90);

                            CheckLpe(WsLpe, m_streamWriter);
                        }

                        // The bar is filled before the question is asked, so it shows completion
                        // while the message box waits.
                        ExtractBg.ReportProgress(100);

                        // Yes and No handle the log the same way; only Yes sends the value 200
                        // that moves the saved workbook onto the XML panel.
                        if (MessageBox.Show("Excel Generated Successfully.Click Yes to continue to Report Generation", "Success", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // A zero-byte log means no Check method wrote anything, so the file is
                            // removed; otherwise it is opened in Notepad for the user.
                            if (File.ReadAllBytes(missingfilename).Length == 0)
                            {
                                File.Delete(missingfilename);
                            }
                            else
                            {
                                MessageBox.Show("Some mandetory fields are missing", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                Process.Start("notepad.exe", missingfilename);
                            }
                            // 200 is not a percentage. ExtractBg_ProgressChanged treats it as the
                            // signal to switch to the report panel, with the new workbook path in
                            // UserState.
                            ExtractBg.ReportProgress(200,ExtractedPath);
                        }
                        else {

                            if (File.ReadAllBytes(missingfilename).Length == 0)
                            {
                                File.Delete(missingfilename);
                            }
                            else
                            {
                                MessageBox.Show("Some mandetory fields are missing", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                Process.Start("notepad.exe", missingfilename);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + " " + ex.StackTrace);
                    }
                    finally
                    {
                        // Runs after success, after an exception and after the inner catch's
                        // return, so the Excel process started above is ended on every one of
                        // those paths.
                        if(excelApp != null)
                        {
                            ExcelKiller(excelApp);
                            GC.Collect();
                        }
                        GC.Collect();
                        // The final 100 also follows the 200 signal, so progressBar2 ends full
                        // after a hand-over.
                        ExtractBg.ReportProgress(100);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the fixed-width transaction file into sheet ARFTRN from column C. Blank lines are
        /// skipped without using a row, so array row i is the i-th data line, the same numbering
        /// PasteRpt uses for column B. Each data line must be at least 174 characters long or
        /// Substring throws, and the exception reaches the outer catch in ExtractBg_DoWork.
        /// </summary>
        private void PasteTrn(string path, Excel.Worksheet WsTrn)
        {
            
            string[] Lines = File.ReadAllLines(path);
            Int32 i = 0;
            // The array has a row per line, blank lines included, so with 100 lines of which 2 are
            // blank, data fills rows 6 to 103 and rows 104 and 105 are written empty.
            string[,] strarr = new string[Lines.Count(), 20];
            foreach (string Line in Lines)
            {
                if (Line.Trim() != "")
                {
                    // Characters 14 to 33 with leading zeros removed, for example
                    // "00000000000000012345" becomes "12345".
                    strarr[i, 0] = Line.Substring(14, 20).TrimStart('0').Trim();
                    strarr[i, 1] = Line.Substring(42, 12).Trim();

                    strarr[i, 2] = Line.Substring(54, 10).Trim();
                    // Trim runs before TrimStart here, so a field of only zeros and spaces becomes
                    // an empty cell.
                    strarr[i, 3] = Line.Substring(64, 20).Trim().TrimStart('0');
                    strarr[i, 4] = Line.Substring(84, 1).Trim();
                    strarr[i, 5] = Line.Substring(85, 1).Trim();

                    string temp = Line.Substring(86, 20).Trim();
                    strarr[i, 6] = temp.TrimStart('0');
                    strarr[i, 7] = Line.Substring(106, 3).Trim();
                    // Indexes 8 and 10 are fixed text, landing in columns K and M; indexes not set
                    // stay null and leave their cells empty.
                    strarr[i, 8] = "XX";
                    strarr[i, 10] = "XX";
                    strarr[i, 11] = Line.Substring(162, 10).Trim();
                    strarr[i, 12] = Line.Substring(172, 1).Trim();
                    strarr[i, 17] = Line.Substring(173, 1).Trim();                   

                    i++;
                }
                else
                {
                }
            }
            // C to T is 18 columns, so indexes 0 to 17 are written and Excel drops the two extra
            // array columns. Index 17 lands in column T.
            Excel.Range c2 = WsTrn.get_Range("C6", "T" + (Lines.Count() + 5));
            c2.Value2 = strarr;
          
        }

        /// <summary>
        /// Copies the fixed-width INP file into sheet ARFINP from column C, in the same way as
        /// PasteTrn. Each data line must be at least 977 characters long.
        /// </summary>
        private void PasteInp(string path, Excel.Worksheet WsINP)
        {
            string[] Lines = File.ReadAllLines(path);
            Int32 i = 0;
            string[,] strarr = new string[Lines.Count(), 33];

            foreach (string Line in Lines)
            {

                if (Line.Trim() != "")
                {
                    strarr[i, 0] = Line.Substring(14, 20).TrimStart('0').Trim();
                    strarr[i, 1] = Line.Substring(42, 12).Trim();
                    strarr[i, 2] = Line.Substring(54, 80).Trim();
                    strarr[i, 3] = Line.Substring(134, 10).Trim();
                    strarr[i, 4] = Line.Substring(144, 1).Trim();
                    // Three 45-character parts are trimmed and joined with single spaces, so parts
                    // "A", "B" and an empty third give "A B " with a trailing space.
                    string a1t = Line.Substring(145, 45).Trim();
                    string a2t = Line.Substring(190, 45).Trim();
                    string a3t = Line.Substring(235, 45).Trim();
                    strarr[i, 5] = a1t + " " + a2t + " " + a3t;
                    strarr[i, 6] = Line.Substring(280, 140).Trim();
                    strarr[i, 7] = "MP";
                    strarr[i, 8] = Line.Substring(422, 10).Trim().TrimStart('0');
                    strarr[i, 9] = Line.Substring(432, 277).Trim();
                    // Indexes 12 and 14 are copied without Trim, so any padding spaces in these
                    // two-character fields stay in the cell.
                    strarr[i,12] = Line.Substring(709, 2);
                    strarr[i, 13] = Line.Substring(711, 10).Trim().TrimStart('0');
                    strarr[i, 14] = Line.Substring(721, 2);
                    strarr[i, 15] = Line.Substring(723, 140).Trim();
                    strarr[i, 19] = Line.Substring(863, 40).Trim();
                    strarr[i, 21] = Line.Substring(903, 1).Trim();
                    strarr[i, 22] = Line.Substring(904, 10).Trim();
                    strarr[i, 23] = Line.Substring(914, 61).Trim();
                    strarr[i, 27] = Line.Substring(975, 2).Trim();
                    i++;
                }
                else
                {
                }
            }
            // C to AG is 31 columns, so array indexes 0 to 30 are written; index 27 lands in
            // column AD.
            Excel.Range c2 = WsINP.get_Range("C6", "AG" + (Lines.Count() + 5));
            c2.Value2 = strarr;
        }

        /// <summary>
        /// Builds sheet ARFRPT with one row per distinct account found in the ARFACC file, using
        /// characters 40 to 53 as the account and 56 to 135 as the name. It then writes that report
        /// row number into column B of every matching line in the ARFACC, ARFTRN, ARFINP and ARFLPE
        /// sheets, and a prefix taken from the line into column A. The path and the ARFACC.TXT in
        /// DirPath are the same file here, read twice.
        /// </summary>
        private void PasteRpt(string path, Excel.Worksheet WsRpt, Excel.Worksheet WsAcc, Excel.Worksheet WsTrn, Excel.Worksheet WsINP, Excel.Worksheet WsLpe,string DirPath)
        {         
            string[] Lines = File.ReadAllLines(path);
            string[] LinesTRN = File.ReadAllLines(DirPath+"\\ARFTRN.TXT");
            string[] LinesINP = File.ReadAllLines(DirPath + "\\ARFINP.TXT");
            string[] LinesLPE = File.ReadAllLines(DirPath + "\\ARFLPE.TXT");
            string[] LinesACC = File.ReadAllLines(DirPath + "\\ARFACC.TXT");
            
            int i = 0;
            int j = 0;
            string[,] strarr = new string[Lines.Count(), 33];
            string[,] strarrACC = new string[LinesACC.Count(), 15];
            string[,] strarrTRN = new string[LinesTRN.Count(), 20];
            string[,] strarrINP = new string[LinesINP.Count(), 33];
            string[,] strarrLPE = new string[LinesLPE.Count(), 32];
            List<string> accounts = new List<string>();
            List<string> names = new List<string>();

            // rptNames keeps the row number and name of each report row, indexed by report row.
            string[,] rptNames = new string[Lines.Count(), 2];
            string[,] rptAccounts = new string[Lines.Count(), 2];
            // i is the index of the next report row, and the row number written is i + 1. For
            // example, accounts X, Y, X, Z give report rows 1 for X, 2 for Y and 3 for Z. The
            // second X line is skipped because accounts already holds X.
            foreach (string Line in Lines)
            {

                if (Line.Trim() != "")
                {
                    // Each data line must reach character 135, or the name Substring below throws.
                    string account = Line.Substring(40, 14).Trim();
                    if (!accounts.Contains(account))
                        {


                        if (account != null && account != string.Empty)
                        {
                            rptNames[i, 0] = Convert.ToString(i + 1);
                            rptNames[i, 1] = Line.Substring(56, 80).Trim();

                            if (!names.Contains(rptNames[i, 1]) || !accounts.Contains(account))
                            {
                                // names collects each account's name, empty ones included.
                                names.Add(rptNames[i, 1]);

                                // The name (characters 56 to 135) goes into names even when it is
                                // empty. The report row is filled only for a non-empty name, but i
                                // still advances. So an account without a name leaves a blank
                                // report row, and its linked rows get no number in column B.
                                if (rptNames[i, 1] != null && rptNames[i, 1] != string.Empty)
                                {
                                    // Columns A and B both get the row number, C gets "0" and D
                                    // the name; the remaining set indexes are fixed flags and
                                    // codes.
                                    strarr[i, 3] = Line.Substring(56, 80).Trim();
                                    strarr[i, 0] = (i + 1).ToString();
                                    strarr[i, 1] = (i + 1).ToString();
                                    strarr[i, 2] = "0";
                                    strarr[i, 4] = "XX";
                                    strarr[i, 8] = "N";
                                    strarr[i, 9] = "N";
                                    strarr[i, 10] = "N";
                                    strarr[i, 11] = "N";
                                    strarr[i, 12] = "N";
                                    strarr[i, 13] = "NA";
                                    strarr[i, 15] = "N";
                                    strarr[i, 17] = "XX";
                                    strarr[i, 18] = "C";
                                    strarr[i, 19] = "N";

                                    // j counts only non-blank lines, the same numbering PasteAcc
                                    // uses for its rows, so strarrACC[j, 1] ends up in column B of
                                    // the row that holds the same line's data. Every line with
                                    // this account gets the number, so an account on three ACC
                                    // lines marks all three.
                                    foreach (string accline in LinesACC)
                                    {
                                        if (accline.Trim() != "")
                                        {
                                            if (accline.Substring(40, 14).Trim() == account)
                                            {
                                                strarrACC[j, 1] = (i + 1).ToString();
                                            }
                                            j++;
                                        }
                                    }

                                    // j is reset before each file so its count starts again at the
                                    // first data line of that file.
                                    j = 0;

                                    // TRN, INP and LPE lines are linked in the same way, using the
                                    // same character positions 40 to 53 for the account.
                                    foreach (string accline in LinesTRN)
                                    {
                                        if (accline.Trim() != "")
                                        {

                                            if (accline.Substring(40, 14).Trim() == account) {
                                                strarrTRN[j, 1] = (i + 1).ToString();
                                            }
                                            j++;
                                        }
                                    }

                                    j = 0;

                                    foreach (string accline in LinesINP)
                                    {

                                        if (accline.Trim() != "") {
                                            if (accline.Substring(40, 14).Trim() == account) {
                                                strarrINP[j, 1] = (i + 1).ToString();
                                            }
                                            j++;                                            
                                        }
                                    }

                                    j = 0;

                                    foreach (string accline in LinesLPE)
                                    {
                                        if (accline.Trim() != "") {
                                            if (accline.Substring(40, 14).Trim() == account) {
                                                strarrLPE[j, 1] = (i + 1).ToString();
                                            }
                                            j++;
                                        }
                                    }

                                    j = 0;

                                    
                                    strarr[i, 2] = "0";
                                }
                            }
                            else
                            {
                                rptNames[i, 0] = null;
                                rptNames[i, 1] = null;                                

                                foreach (string accline in LinesACC)
                                {
                                    if (accline.Trim() != "")
                                    {

                                        if (names.Contains(accline.Substring(56, 80).Trim()))
                                        {
                                            for (int l = 0; l <= names.Count; l++)
                                            {
                                                if(accline.Substring(56,80).Trim()==rptNames[l,1])
                                                {
                                                    strarrACC[j, 1] = rptNames[l, 0].ToString();

                                                    rptAccounts[j, 0] = rptNames[l, 0].ToString();
                                                    rptAccounts[j, 1] = accline.Substring(40, 14).Trim();
                                                }
                                            }
                                        }
                                        j++;
                                    }
                                }

                                j = 0;

                                foreach (string accline in LinesTRN)
                                {
                                   if (accline.Trim() != "")
                                    {

                                        for (int l = 0; l <= accounts.Count; l++)
                                        {
                                            if (accline.Substring(40, 14).Trim() == rptAccounts[l, 1])
                                            {
                                              strarrTRN[j, 1] = rptAccounts[l, 0];
                                            }
                                        }
                                        j++;                                        
                                    }
                                }

                                j = 0;

                                foreach (string accline in LinesINP)
                                {                                  

                                    if (accline.Trim() != "")
                                    {
                                        for (int l = 0; l <= accounts.Count; l++)
                                        {
                                            if (accline.Substring(40, 14).Trim() == rptAccounts[l, 1])
                                            {
                                                strarrINP[j, 1] = rptAccounts[l, 0];
                                            }
                                        }
                                        j++;
                                    }
                                }

                                j = 0;

                                foreach (string accline in LinesLPE)
                                {
                                    if (accline.Trim() != "") {
                                        for (int l = 0; l <= accounts.Count; l++)
                                            {
                                                if (accline.Substring(40, 14).Trim() == rptAccounts[l, 1]) {
                                                    strarrLPE[j, 1] = rptAccounts[l, 0];
                                                }
                                            }
                                        j++;
                                        }
                                    }

                                j=0;

                                i--;

                            }
                        }
                        // This runs for every new account, including an empty one. An empty
                        // account number therefore still uses up a row number and leaves that
                        // report row blank. Adding the account to accounts afterwards means
                        // later lines with the same account, empty ones included, are skipped.
                        i++;

                        accounts.Add(account);

                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }

            i = 0;
           
            // Like the loops above, these skip blank lines, so row i here is the i-th data line.
            // Each other line must be at least 6 characters long or Substring throws. Leading
            // zeros are removed from the prefix, e.g. "000012" becomes "12" and "000000" becomes
            // empty.
            foreach (string accline in LinesACC)
            {
                if (accline.Trim() == "") { continue; }
                string sp = accline.Substring(0, 6).Trim();
                if(sp.StartsWith("0"))
                { sp = sp.TrimStart('0'); }
                strarrACC[i, 0] = sp;
                i++;
            }

            i = 0;
            foreach (string accline in LinesTRN)
            {
                if (accline.Trim() == "") { continue; }
                string sp = accline.Substring(0, 6).Trim();
                if (sp.StartsWith("0")) { sp = sp.TrimStart('0'); }
                strarrTRN[i, 0] = sp;
                i++;
            }

            i = 0;
            

            foreach (string accline in LinesINP)
            {
                if (accline.Trim() == "") { continue; }
                string sp = accline.Substring(0, 6).Trim();
                if (sp.StartsWith("0")) { sp = sp.TrimStart('0'); }
                strarrINP[i, 0] = sp;
                i++;
            }

            i = 0;

            foreach (string accline in LinesLPE)
            {
                if (accline.Trim() == "") { continue; }
                string sp = accline.Substring(0, 6).Trim();
                if (sp.StartsWith("0")) { sp = sp.TrimStart('0'); }
                strarrLPE[i, 0] = sp;
                i++;
            }

            // A to T is 20 columns, so indexes 0 to 19 of the 33-wide array are written. The
            // writes to the other four sheets cover only columns A and B, leaving column C onwards
            // as their Paste methods wrote them.
            Excel.Range c2 = WsRpt.get_Range("A6", "T" + (Lines.Count() + 5));
            c2.Value2 = strarr;

            Excel.Range c3 = WsAcc.get_Range("A6", "B" + (LinesACC.Count() + 5));
            c3.Value2 = strarrACC;

            Excel.Range c4 = WsTrn.get_Range("A6", "B" + (LinesTRN.Count() + 5));
            c4.Value2 = strarrTRN;

            Excel.Range c5 = WsINP.get_Range("A6", "B" + (LinesINP.Count() + 5));
            c5.Value2 = strarrINP;

            Excel.Range c6 = WsLpe.get_Range("A6", "B" + (LinesLPE.Count() + 5));
            c6.Value2 = strarrLPE;
            
        }

        /// <summary>
        /// Copies the fixed-width account file into sheet ARFACC from column C. Each data line must
        /// be at least 231 characters long, and blank lines are skipped without using a row.
        /// </summary>
        private void PasteAcc(string path, Excel.Worksheet WsAcc)
        {
           
            string[] Lines = File.ReadAllLines(path);

            Int32 i = 0;

            string[,] strarr = new string[Lines.Count(), 15];
            string temp = null;
            foreach (string Line in Lines)
            {
                if (Line.Trim() != "")
                {
                    strarr[i, 0] = Line.Substring(14, 20).TrimStart('0').Trim();
                    strarr[i, 1] = Line.Substring(42, 12).Trim();
                    strarr[i, 2] = Line.Substring(54, 2).Trim();
                    strarr[i, 3] = Line.Substring(56, 80).Trim();
                    strarr[i, 4] = Line.Substring(136, 1).Trim();
                    strarr[i, 5] = Line.Substring(137, 1).Trim();
                    strarr[i, 6] = Line.Substring(138, 10).Trim();
                    strarr[i, 7] = "A3";

                    // Four 20-character amount fields are handled the same way: a blank field
                    // leaves the cell empty, a field of only zeros becomes "0", and
                    // "00000000000000001500" becomes "1500".
                    if (Line.Substring(150, 20).Trim() != null && Line.Substring(150, 20).Trim() != string.Empty)
                    {
                        temp = Line.Substring(150, 20).Trim().TrimStart('0');
                        if(temp != string.Empty && temp != null) { strarr[i, 8] = temp; }
                        else { strarr[i, 8] = "0"; }
                    }
                    if (Line.Substring(170, 20).Trim() != null && Line.Substring(170, 20).Trim() != string.Empty)
                    {
                        temp = Line.Substring(170, 20).Trim().TrimStart('0');
                        if (temp != string.Empty && temp != null) { strarr[i, 9] = temp; }
                        else { strarr[i, 9] = "0"; }
                    }
                    if (Line.Substring(190, 20).Trim() != null && Line.Substring(190, 20).Trim() != string.Empty)
                    {
                        temp = Line.Substring(190, 20).Trim().TrimStart('0');
                        if (temp != string.Empty && temp != null) { strarr[i, 10] = temp; }
                        else { strarr[i, 10] = "0"; }
                    }
                    if (Line.Substring(210, 20).Trim() != null && Line.Substring(210, 20).Trim() != string.Empty)
                    {
                        temp =  Line.Substring(210, 20).Trim().TrimStart('0');
                        if (temp != string.Empty && temp != null) { strarr[i, 11] = temp; }
                        else { strarr[i, 11] = "0"; }
                    }

                    strarr[i, 12] = Line.Substring(230, 1).Trim();                   

                    i++;
                }
                else
                {

                }
            }

            // C to O is 13 columns, so indexes 0 to 12 are written and the two extra array columns
            // are dropped.
            Excel.Range c2 = WsAcc.get_Range("C6", "O" + (Lines.Count() + 5));
            c2.Value2 = strarr;
            
        }

        /// <summary>
        /// Copies the fixed-width branch file into sheet ARFBRC from column A. Each data line must
        /// be at least 436 characters long.
        /// </summary>
        private void PasteBrc(string path, Excel.Worksheet WsBrc)
        {            
            string[] Lines = File.ReadAllLines(path);
            Int32 i = 0;
            string[,] strarr = new string[Lines.Count(), 13];
            foreach (string Line in Lines)
            {
                if (Line.Trim() != "")
                {
                    // The first six characters with leading zeros removed, for example "000012"
                    // becomes "12" and "000000" becomes empty; character 6 is not read by any
                    // field.
                    string ts = Line.Substring(0, 6).Trim();
                    if(ts.StartsWith("0")) { ts = ts.TrimStart('0'); }

                    strarr[i, 0] = ts;
                    strarr[i, 1] = "M";
                    strarr[i, 2] = Line.Substring(7, 20).TrimStart('0').Trim();
                    strarr[i, 3] = Line.Substring(27, 80).Trim();
                    string d1 = Line.Substring(107, 45).Trim();
                    string d2 = Line.Substring(152, 45).Trim();
                    string d3 = Line.Substring(197, 185).Trim();
                    // The three address parts are trimmed and joined with single spaces.
                    strarr[i, 4] = d1 + " "+d2+" "+d3;

                    strarr[i, 5] = "Bhopal";
                    strarr[i, 6] = "MP";
                    strarr[i, 7] = Line.Substring(384, 10).Trim();
                    strarr[i, 8] = Line.Substring(394, 2).Trim();
                    strarr[i, 9] = Line.Substring(396, 30).Trim();
                    strarr[i, 10] = Line.Substring(426, 10).Trim();                   
                    i++;
                }
                else
                {
                }
            }
            // A to M is 13 columns, the full width of the array, so indexes 11 and 12, never set,
            // leave columns L and M empty.
            Excel.Range c2 = WsBrc.get_Range("A6", "M" + (Lines.Count() + 5));
            c2.Value2 = strarr;
        }

        /// <summary>
        /// Copies the fixed-width LPE file into sheet ARFLPE from column C. The layout matches
        /// PasteInp up to character 902; after that it takes 51 characters at 903 and 2 at 954, so
        /// each data line must be at least 956 characters long.
        /// </summary>
        private void PasteLpe(string path, Excel.Worksheet WsLpe)
        {
            string[] Lines = File.ReadAllLines(path);
            Int32 i = 0;
            string[,] strarr = new string[Lines.Count(), 32];

            foreach (string Line in Lines)
            {

                if (Line.Trim() != "")
                {
                    strarr[i, 0] = Line.Substring(14, 20).TrimStart('0').Trim();
                    strarr[i, 1] = Line.Substring(42, 12).Trim();
                    strarr[i, 2] = Line.Substring(54, 80).Trim();
                    strarr[i, 3] = Line.Substring(134, 10).Trim();
                    strarr[i, 4] = Line.Substring(144, 1).Trim();
                    string a1t = Line.Substring(145, 45).Trim();
                    string a2t = Line.Substring(190, 45).Trim();
                    string a3t = Line.Substring(235, 45).Trim();
                    strarr[i, 5] = a1t + " " + a2t + " " + a3t;
                    strarr[i, 6] = Line.Substring(280, 140).Trim();
                    strarr[i, 7] = "MP";
                    strarr[i, 8] = Line.Substring(422, 10).Trim().TrimStart('0');
                    strarr[i, 9] = Line.Substring(432, 277).Trim();
                    strarr[i, 12] = Line.Substring(709, 2).Trim();
                    strarr[i, 13] = Line.Substring(711, 10).Trim().TrimStart('0');
                    strarr[i, 14] = Line.Substring(721,2).Trim();
                    strarr[i, 15] = Line.Substring(723, 140).Trim();
                    strarr[i, 19] = Line.Substring(863, 40).Trim();
                    strarr[i, 21] = Line.Substring(903,51).Trim();
                    strarr[i, 25] = Line.Substring(954, 2).Trim();
                    i++;
                }
                else
                {
                }
            }
            // C to AF is 30 columns, so array indexes 0 to 29 are written; index 25 lands in
            // column AB.
            Excel.Range c2 = WsLpe.get_Range("C6", "AF" + (Lines.Count() + 5));
            c2.Value2 = strarr;
            
        }

        /// <summary>
        /// For each listed column, scans from row 6 while column A is filled, up to row 10000, and
        /// treats a null cell as missing. The first gap in a column writes that column's row-5 text
        /// and then the cell address; later gaps add only the address. The sheet heading is written
        /// once, before its first entry.
        /// </summary>
        private void CheckBrc(Excel.Worksheet WsBrc, StreamWriter writer)
        { 
            bool chk = false;
            int eflag = 0;

            string[] filldup = new String[] { "B", "C", "E","G","I"};
            foreach (string STRdup in filldup)
            {
                // eflag restarts for each column, so every column with a gap gets its own row-5
                // text line.
                eflag = 0;
                for (int s = 6; s <= 10000; s++)
                {
                    // Column A marks the end of the data: the first row with an empty A stops the
                    // scan for this column, so rows after it are not checked.
                    Excel.Range rngNRD = (Excel.Range)WsBrc.Cells[s, "A"];
                    if (rngNRD.Value2 != null && rngNRD.Value2 != string.Empty)
                    {
                            Excel.Range rngGD = (Excel.Range)WsBrc.Cells[s, STRdup];

                            if (s == 6)
                            {
                            }

                            if (rngGD.Value2 == null)
                            {
                                if (s == 6)
                                {
                                    Excel.Range rng = (Excel.Range)WsBrc.Cells[5, STRdup];
                                    // The row-5 cell of a listed column must hold a value, or
                                    // ToString fails on null.
                                    string HelpText = rng.Value2.ToString().Trim();
                                    if (!chk)
                                    {
                                        writer.Write("\r\n\r\nARFBRC");
                                        chk = true;
                                    }
                                    // For example, gaps in column C at rows 8 and 12 give the
                                    // heading ARFBRC once, then the row-5 text for C, then "C8"
                                    // and "C12", each on its own indented line.
                                    writer.Write("\r\n    " + HelpText);
                                    writer.Write("\r\n       " + STRdup + (s));
                                    eflag++;
                                }
                                else
                                {
                                    if (eflag == 0)
                                    {
                                        Excel.Range rng = (Excel.Range)WsBrc.Cells[5, STRdup];
                                        string HelpText = rng.Value2.ToString().Trim();
                                        if (!chk)
                                        {
                                            writer.Write("\r\n\r\nARFBRC");
                                            chk = true;
                                        }
                                        writer.Write("\r\n    " + HelpText);
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                    else
                                    {
                                        if (!chk)
                                        { writer.Write("\r\n\r\nARFBRC"); chk = true; }
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as CheckBrc on sheet ARFACC, checking nine columns. Column A here holds the
        /// prefix PasteRpt wrote, so the scan stops at the first account row without one.
        /// </summary>
        private void CheckAcc(Excel.Worksheet WsAcc, StreamWriter writer)
        {
            bool chk = false;
            int eflag = 0;

            string[] filldup = new String[] { "B", "C", "D", "E", "F","G","H", "J", "O"};
            foreach (string STRdup in filldup)
            {
                eflag = 0;
                for (int s = 6; s <= 10000; s++)
                {
                    Excel.Range rngNRD = (Excel.Range)WsAcc.Cells[s, "A"];
                    if (rngNRD.Value2 != null && rngNRD.Value2 != string.Empty)
                    {                 
                            Excel.Range rngGD = (Excel.Range)WsAcc.Cells[s, STRdup];

                            if (s == 6)
                            {
                            }                         

                            if (rngGD.Value2 == null)
                            {
                                if (s == 6)
                                {
                                    Excel.Range rng = (Excel.Range)WsAcc.Cells[5, STRdup];
                                    string HelpText = rng.Value2.ToString().Trim();
                                    if (!chk)
                                    {
                                        writer.Write("\r\n\r\nARFACC");
                                        chk = true;
                                    }
                                    writer.Write("\r\n    " + HelpText);
                                    writer.Write("\r\n       " + STRdup + (s));
                                    eflag++;
                                }
                                else
                                {
                                    if (eflag == 0)
                                    {
                                        Excel.Range rng = (Excel.Range)WsAcc.Cells[5, STRdup];
                                        string HelpText = rng.Value2.ToString().Trim();
                                        if (!chk)
                                        {
                                            writer.Write("\r\n\r\nARFACC");
                                            chk = true;
                                        }
                                        writer.Write("\r\n    " + HelpText);
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                    else
                                    {
                                        if (!chk)
                                        { writer.Write("\r\n\r\nARFACC"); chk = true; }
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                }
                            }
                        }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as CheckBrc on sheet ARFTRN, for eight columns, writing its section under the
        /// heading ARFTRN.
        /// </summary>
        private void CheckTrn(Excel.Worksheet WsTrn, StreamWriter writer)
        {
            bool chk = false;
            int eflag = 0;
            
            string[] filldup = new String[] { "B", "C", "D", "E", "G","H","I","J"};
            foreach (string STRdup in filldup)
            {
                eflag = 0;
                for (int s = 6; s <= 10000; s++)
                {
                    Excel.Range rngNRD = (Excel.Range)WsTrn.Cells[s, "A"];
                    if (rngNRD.Value2 != null && rngNRD.Value2 != string.Empty)
                    {
                            Excel.Range rngGD = (Excel.Range)WsTrn.Cells[s, STRdup];

                            if (s == 6)
                            {
                            }
                           
                            if (rngGD.Value2 == null)
                            {
                                if (s == 6)
                                {
                                    Excel.Range rng = (Excel.Range)WsTrn.Cells[5, STRdup];
                                    string HelpText = rng.Value2.ToString().Trim();
                                    if (!chk)
                                    {
                                        writer.Write("\r\n\r\nARFTRN");
                                        chk = true;
                                    }
                                    writer.Write("\r\n    " + HelpText);
                                    writer.Write("\r\n       " + STRdup + (s));
                                    eflag++;
                                }
                                else
                                {
                                    if (eflag == 0)
                                    {
                                        Excel.Range rng = (Excel.Range)WsTrn.Cells[5, STRdup];
                                        string HelpText = rng.Value2.ToString().Trim();
                                        if (!chk)
                                        {
                                            writer.Write("\r\n\r\nARFTRN");
                                            chk = true;
                                        }
                                        writer.Write("\r\n    " + HelpText);
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                    else
                                    {
                                        if (!chk)
                                        { writer.Write("\r\n\r\nARFTRN"); chk = true; }
                                        writer.Write("\r\n       " +  STRdup + (s));
                                        eflag++;
                                    }
                                }
                            }
                        }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as CheckBrc on sheet ARFINP, for eleven columns up to AD, under the heading
        /// ARFINP.
        /// </summary>
        private void CheckInp(Excel.Worksheet WsInp, StreamWriter writer)
        {
            bool chk=false;
            int eflag = 0;

            string[] filldup = new String[] { "B", "C", "D", "E", "G", "H", "J", "L", "X", "Z","AD" };
            foreach (string STRdup in filldup)
            {
                eflag = 0;
                for (int s = 6; s <= 10000; s++)
                {
                    Excel.Range rngNRD = (Excel.Range)WsInp.Cells[s, "A"];
                    if (rngNRD.Value2 != null && rngNRD.Value2 != string.Empty)
                    {
                            Excel.Range rngGD = (Excel.Range)WsInp.Cells[s, STRdup];

                            if (s == 6)
                            {
                            }                           

                            if (rngGD.Value2 == null)
                            {
                                if (s == 6)
                                {
                                    Excel.Range rng = (Excel.Range)WsInp.Cells[5, STRdup];
                                    string HelpText = rng.Value2.ToString().Trim();
                                    if (!chk)
                                    {
                                        writer.Write("\r\n\r\nARFINP");
                                        chk = true;
                                    }
                                    writer.Write("\r\n    " + HelpText);
                                    writer.Write("\r\n       " + STRdup + (s));
                                    eflag++;
                                }
                                else
                                {
                                    if (eflag == 0)
                                    {
                                        Excel.Range rng = (Excel.Range)WsInp.Cells[5, STRdup];
                                        string HelpText = rng.Value2.ToString().Trim();
                                        if (!chk)
                                        {
                                            writer.Write("\r\n\r\nARFINP");
                                            chk = true;
                                        }
                                        writer.Write("\r\n    " + HelpText);
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                    else
                                    {
                                        if (!chk)
                                        { writer.Write("\r\n\r\nARFINP"); chk = true; }
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                }
                            }
                        }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as CheckBrc on sheet ARFLPE, for ten columns up to AB, under the heading
        /// ARFLPE.
        /// </summary>
        private void CheckLpe(Excel.Worksheet WsLpe, StreamWriter writer)
        {
            bool chk = false;
            int eflag = 0;

            string[] filldup = new String[] { "B", "C", "D", "E", "G","H", "J", "L", "X"  ,"AB"};
            foreach (string STRdup in filldup)
            {
                eflag = 0;
                for (int s = 6; s <= 10000; s++)
                {
                    Excel.Range rngNRD = (Excel.Range)WsLpe.Cells[s, "A"];
                    if (rngNRD.Value2 != null && rngNRD.Value2 != string.Empty)
                    {
                            Excel.Range rngGD = (Excel.Range)WsLpe.Cells[s, STRdup];

                            if (s == 6)
                            {
                            }                          

                            if (rngGD.Value2 == null)
                            {
                                if (s == 6)
                                {
                                    Excel.Range rng = (Excel.Range)WsLpe.Cells[5, STRdup];
                                    string HelpText = rng.Value2.ToString().Trim();
                                    if (!chk)
                                    {
                                        writer.Write("\r\n\r\nARFLPE");
                                        chk = true;
                                    }
                                    writer.Write("\r\n    " + HelpText);
                                    writer.Write("\r\n       " + STRdup + (s));
                                    eflag++;
                                }
                                else
                                {
                                    if (eflag == 0)
                                    {
                                        Excel.Range rng = (Excel.Range)WsLpe.Cells[5, STRdup];
                                        string HelpText = rng.Value2.ToString().Trim();
                                        if (!chk)
                                        {
                                            writer.Write("\r\n\r\nARFLPE");
                                            chk = true;
                                        }
                                        writer.Write("\r\n    " + HelpText);
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                    else
                                    {
                                        if (!chk)
                                        { writer.Write("\r\n\r\nARFLPE"); chk = true; }
                                        writer.Write("\r\n       " + STRdup + (s));
                                        eflag++;
                                    }
                                }
                            }
                        }
                    else
                    {
                        break;
                    }
                }
            }
        }

           /// <summary>
           /// Same scan as CheckBrc on the report sheet. Column A holds the report row number, so a
           /// report row left blank for an account without a name ends the scan there, and later
           /// report rows are not checked.
           /// </summary>
           private void CheckRpt(Excel.Worksheet WsRpt, StreamWriter writer)
           {
               bool chk = false;
               int eflag = 0;

               string[] filldup = new String[] { "B", "C", "E", "I", "J", "K", "L", "M", "N", "P", "R", "S", "T" };
               foreach (string STRdup in filldup)
               {
                   eflag = 0;
                   for (int s = 6; s <= 10000; s++)
                   {
                       Excel.Range rngNRD = (Excel.Range)WsRpt.Cells[s, "A"];
                       if (rngNRD.Value2 != null && rngNRD.Value2 != string.Empty)
                       {
                           Excel.Range rngGD = (Excel.Range)WsRpt.Cells[s, STRdup];

                           if (s == 6)
                           {
                           }

                           if (rngGD.Value2 == null)
                           {
                               if (s == 6)
                               {
                                   Excel.Range rng = (Excel.Range)WsRpt.Cells[5, STRdup];
                                   string HelpText = rng.Value2.ToString().Trim();
                                   if (!chk)
                                   {
                                       writer.Write("\r\n\r\nARFRPT");
                                       chk = true;
                                   }
                                   writer.Write("\r\n    " + HelpText);
                                   writer.Write("\r\n       " + STRdup + (s));
                                   eflag++;
                               }
                               else
                               {
                                   if (eflag == 0)
                                   {
                                       Excel.Range rng = (Excel.Range)WsRpt.Cells[5, STRdup];
                                       string HelpText = rng.Value2.ToString().Trim();
                                       if (!chk)
                                       {
                                           writer.Write("\r\n\r\nARFRPT");
                                           chk = true;
                                       }
                                       writer.Write("\r\n    " + HelpText);
                                       writer.Write("\r\n       " + STRdup + (s));
                                       eflag++;
                                   }
                                   else
                                   {
                                       if (!chk)
                                       { writer.Write("\r\n\r\nARFRPT"); chk = true; }
                                       writer.Write("\r\n       " + STRdup + (s));
                                       eflag++;
                                   }
                               }
                           }
                       }
                       else
                       {
                           break;
                       }
                   }
               }

        }
    
        
        /// <summary>
        /// Finds the process that owns this Excel instance's main window and kills only the process
        /// with that id, so other running Excel instances are left alone. Kill ends Excel without
        /// saving; the workbook has already been saved by then.
        /// </summary>
        private void ExcelKiller(Excel.ApplicationClass eobj)
        {
            int hWnd = eobj.Application.Hwnd;
            uint processID;

            GetWindowThreadProcessId((IntPtr)hWnd, out processID);
            // Every process named Excel is listed, and only the one whose id matches the window's
            // owner is ended.
            Process[] procs = Process.GetProcessesByName("Excel");
            foreach (Process p in procs)
                if (p.Id == processID)
                    p.Kill();
        }
        
        private void ExtractBg_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // 200 is the hand-over signal from ExtractBg_DoWork and carries the extracted workbook
            // path. Every other value goes to progressBar2, which accepts only 0 to 100.
            if (e.ProgressPercentage == 200)
            {
                panel3.Visible = false;
                panel2.Visible = true;                
               
                // CmbReportType is a drop-down list, so setting its text selects the matching
                // item, here the placeholder, and the user must pick a report type again.
                CmbReportType.Text = "--Select--";
                // UserState carries the saved .xls path, which passes the extension check in
                // BGWorker_DoWork.
                TxtSourcePath.Text = e.UserState.ToString();
                // The XML output goes to the same folder the extracted workbook was saved in.
                TxtOutputPath.Text = TxtOutputExcelPath.Text;
                
                // Clears the XML log so it starts empty for the next run on this panel.
                txtResult.Text = null;
            }
            else
            {
                // Every value other than 200 is sent as a percentage, so progressBar2 follows the
                // steps set in ExtractBg_DoWork.
                progressBar2.Value = e.ProgressPercentage;
            }
        }

    }
}
