using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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
    }
}
