using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FIUReporting.Classes;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FIUReporting.Tests
{
    /// <summary>
    /// Shared test helpers: answers the program's message boxes, runs its workers and reads its
    /// private members.
    /// </summary>
    public static class TestSupport
    {
        /// <summary>
        /// Texts of every message box answered so far, in order.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();
        private static Thread closer;

        /// <summary>
        /// Starts (once) a thread that answers each message box with Yes, or OK where there is
        /// no Yes, and records its text.
        /// </summary>
        public static void AnswerMessageBoxes()
        {
            if (closer != null) return;
            closer = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(100);
                    Form[] forms;
                    try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                    catch (InvalidOperationException) { continue; }
                    foreach (Form box in forms.Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && f.IsHandleCreated))
                    {
                        FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        bool hasYes = box.Controls.OfType<Button>().Any(b => b.DialogResult == DialogResult.Yes || b.Text == "Yes");
                        try
                        {
                            box.Invoke((MethodInvoker)(() =>
                            {
                                if (!box.Visible) return;
                                lock (Messages) Messages.Add((string)text.GetValue(box));
                                box.DialogResult = hasYes ? DialogResult.Yes : DialogResult.OK;
                            }));
                        }
                        catch (Exception) { }
                    }
                }
            }) { IsBackground = true };
            closer.Start();
        }

        /// <summary>
        /// Empties the recorded message list and returns what it held.
        /// </summary>
        public static List<string> TakeMessages()
        {
            lock (Messages)
            {
                List<string> taken = Messages.ToList();
                Messages.Clear();
                return taken;
            }
        }

        /// <summary>
        /// A BackgroundWorker that reports progress and records every progress text.
        /// </summary>
        public static BackgroundWorker Worker(List<string> progress)
        {
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.ProgressChanged += (s, e) => { lock (progress) progress.Add(e.ProgressPercentage + ":" + e.UserState); };
            return worker;
        }

        /// <summary>
        /// A new empty folder under the system temp folder.
        /// </summary>
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fiu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static object Field(object obj, string name)
        {
            return obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }

        /// <summary>
        /// Runs the action with an appSettings value changed in the configuration that Mono has
        /// loaded (it builds AppSettings anew from it on each read), then restores the value.
        /// </summary>
        public static T WithSetting<T>(string key, string value, Func<T> action)
        {
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Configuration config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
            KeyValueConfigurationElement setting = config.AppSettings.Settings[key];
            string old = setting.Value;
            setting.Value = value;
            try
            {
                return action();
            }
            finally
            {
                setting.Value = old;
            }
        }

        public static object Call(object obj, string name, params object[] args)
        {
            return obj.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(obj, args);
        }

        /// <summary>
        /// Runs a report through the report panel of the main window as a user would: picks the
        /// report type, source workbook, output folder and reports per batch, clicks Generate and
        /// waits for the worker. Returns the panel's progress log.
        /// </summary>
        public static string GenerateThroughForm(int reportId, string workbook, string outputFolder, string reportsPerBatch = "100")
        {
            AnswerMessageBoxes();
            using (FrmCreateXml frm = new FrmCreateXml())
            {
                frm.Show();
                ((ComboBox)Field(frm, "CmbReportType")).SelectedValue = reportId;
                ((TextBox)Field(frm, "TxtSourcePath")).Text = workbook;
                ((TextBox)Field(frm, "TxtOutputPath")).Text = outputFolder;
                ((TextBox)Field(frm, "txtNoOfReport")).Text = reportsPerBatch;
                BackgroundWorker worker = (BackgroundWorker)Field(frm, "BGWorker");
                Call(frm, "BtnGenerateOutput_Click", null, EventArgs.Empty);
                Assert.True(PumpUntil(() => !worker.IsBusy, 300));
                Application.DoEvents();
                return ((TextBox)Field(frm, "txtResult")).Text;
            }
        }

        /// <summary>
        /// Runs the form's message loop until the condition holds or the time is up.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }
    

        /// <summary>
        /// The batch sheet's fields, column B of rows 2 to 26.
        /// </summary>
        public static readonly string[] BatchFields = { "ReportType", "DataStructureVersion", "ReportingEntityName", "ReportingEntityCategory", "RERegistrationNumber", "FIUREID", "POName", "PODesignation", "Address", "City", "StateCode", "PinCode", "CountryCode", "Telephone", "Mobile", "Fax", "POEmail", "BatchNumber", "BatchDate", "MonthOfReport", "YearOfReport", "OperationalMode", "BatchType", "OriginalBatchID", "ReasonOfRevision" };

        /// <summary>
        /// Sets a cell (sheet row number, column letters) to text; "" leaves it empty.
        /// </summary>
        public static void Set(IWorkbook book, string sheet, int row, string column, string value)
        {
            if (value == "")
                return;
            ISheet s = book.GetSheet(sheet);
            IRow r = s.GetRow(row - 1) ?? s.CreateRow(row - 1);
            r.CreateCell(CellReference.ConvertColStringToIndex(column)).SetCellValue(value);
        }

        /// <summary>
        /// Sets the cells of a sheet row from column A on.
        /// </summary>
        public static void Row(IWorkbook book, string sheet, int row, params string[] cells)
        {
            for (int c = 0; c < cells.Length; c++)
                Set(book, sheet, row, CellReference.ConvertNumToColString(c), cells[c]);
        }

        /// <summary>
        /// A new record sheet: its name in row 1, the column names in row 5, the rows from row 6.
        /// </summary>
        public static void Sheet(IWorkbook book, string name, string[] columns, params string[][] rows)
        {
            book.CreateSheet(name);
            Row(book, name, 1, name);
            Row(book, name, 5, columns);
            for (int r = 0; r < rows.Length; r++)
                Row(book, name, r + 6, rows[r]);
        }

        /// <summary>
        /// A new batch sheet: the fields in column B and their values in column F.
        /// </summary>
        public static void BatchSheet(IWorkbook book, string name, string[] values)
        {
            book.CreateSheet(name);
            Row(book, name, 1, "No", "Field", "", "", "", "Value");
            for (int i = 0; i < BatchFields.Length; i++)
                Row(book, name, i + 2, (i + 1).ToString(), BatchFields[i], "", "", "", values[i]);
        }

        /// <summary>
        /// A new KEY0 sheet: for each rule its header, rule, sheet and description in rows 1 to 4,
        /// then its formula ({0} the sheet row checked) in rows 5 to 14 for sheet rows 6 to 15.
        /// </summary>
        public static void KeySheet(IWorkbook book, string[][] rules)
        {
            ISheet key = book.CreateSheet("KEY0");
            for (int r = 0; r < 14; r++)
            {
                IRow row = key.CreateRow(r);
                for (int c = 0; c < rules.Length; c++)
                {
                    if (r < 4)
                        row.CreateCell(c).SetCellValue(rules[c][r]);
                    else
                        row.CreateCell(c).SetCellFormula(string.Format(rules[c][4], r + 2));
                }
            }
        }

        /// <summary>
        /// Saves the workbook with its formula results evaluated, as Excel stores them.
        /// </summary>
        public static void Save(IWorkbook book, string path)
        {
            book.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
            using (FileStream fs = File.Create(path))
                book.Write(fs);
        }

        /// <summary>
        /// Runs the report on the workbook into a new folder through ClsGenerateXml with the
        /// catalogue's files, and checks that no message box but the closing one came up (no
        /// exception shown). Returns the folder.
        /// </summary>
        public static string Generate(string reportId, string workbook, List<string> progress)
        {
            string dir = NewFolder();
            ClsReport report = new ClsReports().FunPubSelectByReportId(int.Parse(reportId));
            new ClsGenerateXml { ProPubIntNoofReport = 100 }.FunPubGenerateXml(workbook, dir, reportId, report.PropPubStrXSDFile, report.PropPubStrXSLTFile, Worker(progress));
            Assert.All(TakeMessages(), m => Assert.Equal("{0} Hash File Created Successfully", m));
            return dir;
        }
    }
}
