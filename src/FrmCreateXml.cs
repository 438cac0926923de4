/*
 * Windows Forms screen with two views, switched from the menu strip by toggling panel2 and panel3.
 * The report view checks a report type, a .xls or .xlsm source file and an output folder. It then
 * runs on BGWorker and passes them, with the report's XSD and XSLT file names, to
 * ClsGenerateXml.FunPubGenerateXml. The extract view runs on ExtractBg: it opens a template
 * workbook through Excel interop, pastes fixed-width text files named ARFBRC, ARFACC, ARFRPT,
 * ARFTRN, ARFINP and ARFLPE into the sheets of the same names from row 6, saves a timestamped copy
 * and logs empty mandatory cells to a text file. The report view's inputs reach its worker through
 * static properties; the extract view's reach it through the worker argument. If the user answers
 * Yes to the final extraction prompt, progress 200 is sent, and the saved workbook becomes the
 * report view's source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FIUReporting.Classes;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;
namespace FIUReporting
{
    public class FrmCreateXml : Form
    {
        private OpenFileDialog openFileDialog1;
        private FolderBrowserDialog folderBrowserDialog1;
        private Label label4;
        private TextBox TxtOutputPath;
        private Label label3;
        private Button BtnGenerateOutput;
        private TextBox TxtSourcePath;
        private Label label2;
        private ComboBox CmbReportType;
        private Label label1;
        private PictureBox pictureBox1;
        private Button BtnBrowseOutput;
        private Button BtnBrowseSource;
        /// <summary>
        /// Worker for the report view. Its ProgressChanged handler moves progressBar1 and appends a
        /// timestamped line to txtResult for each report. BGWorker_DoWork reports on it, and it is
        /// also passed to the ClsGenerateXml call.
        /// </summary>
        private BackgroundWorker BGWorker;
        private ProgressBar progressBar1;
        /// <summary>
        /// Read-only run log for the report view. BGWorker_ProgressChanged appends to it and clears
        /// it whenever a report arrives with progress 0.
        /// </summary>
        private TextBox txtResult;
        private Label label5;
        private Panel panel1;
        private LinkLabel LnkLogout;
        /// <summary>
        /// panel2 holds the report view and panel3 the extract view. The two menu items and the
        /// progress-200 hand-off each show one panel and hide the other.
        /// </summary>
        private Panel panel2;
        private Panel panel3;
        /// <summary>
        /// Extraction progress bar. Only ExtractBg_ProgressChanged sets it, using the fixed steps
        /// that ExtractBg_DoWork reports.
        /// </summary>
        private ProgressBar progressBar2;
        private Label label9;
        private Panel panel4;
        private LinkLabel linkLabel1;
        private PictureBox pictureBox2;
        private Label label6;
        private Label label7;
        private Label label8;
        private  TextBox TxtOutputExcelPath;
        private Button button3;
        private Button button2;
        private TextBox TxtClientExcel;
        private Button button1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem extractToolStripMenuItem;
        private ToolStripMenuItem iREPORTToolStripMenuItem;
        /// <summary>
        /// Worker for the extract view. WorkerReportsProgress is enabled in InitializeComponent.
        /// Its argument is the two-folder string array built in button1_Click.
        /// </summary>
        private BackgroundWorker ExtractBg;
        private TextBox txtNoOfReport;
        private Label label10;
        private Label label11;
        private Label label12;
        /// <summary>
        /// Parsed from txtNoOfReport on the UI thread in BtnGenerateOutput_Click. It is read later
        /// on BGWorker's thread, where it becomes ClsGenerateXml.ProPubIntNoofReport, so a run uses
        /// the value parsed last before RunWorkerAsync.
        /// </summary>
        private int reportsPerBatch;

        /// <summary>
        /// Standard designer disposal. The components container is released only when disposing is
        /// true, and base.Dispose then releases the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. Most sizes, positions and texts come from the form's resource
        /// file through ApplyResources, so the code here sets colours, parenting and event wiring.
        /// Children are added between SuspendLayout and ResumeLayout(false) plus PerformLayout, so
        /// each container lays out once with all its children in place.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCreateXml));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.txtResult = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.BtnBrowseOutput = new System.Windows.Forms.Button();
            this.BtnBrowseSource = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.TxtOutputPath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.BtnGenerateOutput = new System.Windows.Forms.Button();
            this.TxtSourcePath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CmbReportType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.BGWorker = new System.ComponentModel.BackgroundWorker();
            this.label5 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.LnkLogout = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtNoOfReport = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.label9 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label11 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.TxtOutputExcelPath = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.TxtClientExcel = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.extractToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iREPORTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExtractBg = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // txtResult
            // 
            this.txtResult.BackColor = System.Drawing.Color.PapayaWhip;
            this.txtResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtResult, "txtResult");
            this.txtResult.Name = "txtResult";
            this.txtResult.ReadOnly = true;
            // 
            // progressBar1
            // 
            this.progressBar1.BackColor = System.Drawing.Color.PapayaWhip;
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.Click += new System.EventHandler(this.progressBar1_Click);
            // 
            // BtnBrowseOutput
            // 
            resources.ApplyResources(this.BtnBrowseOutput, "BtnBrowseOutput");
            this.BtnBrowseOutput.ForeColor = System.Drawing.Color.PapayaWhip;
            this.BtnBrowseOutput.Name = "BtnBrowseOutput";
            this.BtnBrowseOutput.UseVisualStyleBackColor = true;
            this.BtnBrowseOutput.Click += new System.EventHandler(this.BtnBrowseOutput_Click);
            // 
            // BtnBrowseSource
            // 
            resources.ApplyResources(this.BtnBrowseSource, "BtnBrowseSource");
            this.BtnBrowseSource.ForeColor = System.Drawing.Color.PapayaWhip;
            this.BtnBrowseSource.Name = "BtnBrowseSource";
            this.BtnBrowseSource.UseVisualStyleBackColor = true;
            this.BtnBrowseSource.Click += new System.EventHandler(this.BtnBrowseSource_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Name = "label4";
            // 
            // TxtOutputPath
            // 
            this.TxtOutputPath.BackColor = System.Drawing.Color.PapayaWhip;
            this.TxtOutputPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.TxtOutputPath, "TxtOutputPath");
            this.TxtOutputPath.Name = "TxtOutputPath";
            this.TxtOutputPath.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // BtnGenerateOutput
            // 
            resources.ApplyResources(this.BtnGenerateOutput, "BtnGenerateOutput");
            this.BtnGenerateOutput.ForeColor = System.Drawing.Color.PapayaWhip;
            this.BtnGenerateOutput.Name = "BtnGenerateOutput";
            this.BtnGenerateOutput.UseVisualStyleBackColor = true;
            this.BtnGenerateOutput.Click += new System.EventHandler(this.BtnGenerateOutput_Click);
            // 
            // TxtSourcePath
            // 
            this.TxtSourcePath.BackColor = System.Drawing.Color.PapayaWhip;
            this.TxtSourcePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.TxtSourcePath, "TxtSourcePath");
            this.TxtSourcePath.Name = "TxtSourcePath";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // CmbReportType
            // 
            this.CmbReportType.BackColor = System.Drawing.Color.PapayaWhip;
            this.CmbReportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.CmbReportType, "CmbReportType");
            this.CmbReportType.FormattingEnabled = true;
            this.CmbReportType.Name = "CmbReportType";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // BGWorker
            // 
            this.BGWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BGWorker_DoWork);
            this.BGWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BGWorker_ProgressChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.PapayaWhip;
            this.label5.Name = "label5";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.LnkLogout);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Name = "panel1";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Name = "label12";
            // 
            // LnkLogout
            // 
            this.LnkLogout.ActiveLinkColor = System.Drawing.Color.PapayaWhip;
            resources.ApplyResources(this.LnkLogout, "LnkLogout");
            this.LnkLogout.BackColor = System.Drawing.Color.Transparent;
            this.LnkLogout.LinkColor = System.Drawing.Color.PapayaWhip;
            this.LnkLogout.Name = "LnkLogout";
            this.LnkLogout.TabStop = true;
            this.LnkLogout.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkLogout_LinkClicked);
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = global::FIUReporting.Properties.Resources._6;
            this.panel2.Controls.Add(this.txtNoOfReport);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.TxtOutputPath);
            this.panel2.Controls.Add(this.BtnBrowseOutput);
            this.panel2.Controls.Add(this.BtnGenerateOutput);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.txtResult);
            this.panel2.Controls.Add(this.TxtSourcePath);
            this.panel2.Controls.Add(this.BtnBrowseSource);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.progressBar1);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.CmbReportType);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // txtNoOfReport
            // 
            this.txtNoOfReport.BackColor = System.Drawing.Color.PapayaWhip;
            this.txtNoOfReport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtNoOfReport, "txtNoOfReport");
            this.txtNoOfReport.Name = "txtNoOfReport";
            this.txtNoOfReport.TextChanged += new System.EventHandler(this.txtNoOfReport_TextChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Name = "label10";
            // 
            // panel3
            // 
            this.panel3.BackgroundImage = global::FIUReporting.Properties.Resources._6;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.progressBar2);
            this.panel3.Controls.Add(this.label9);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Controls.Add(this.label7);
            this.panel3.Controls.Add(this.label8);
            this.panel3.Controls.Add(this.TxtOutputExcelPath);
            this.panel3.Controls.Add(this.button3);
            this.panel3.Controls.Add(this.button2);
            this.panel3.Controls.Add(this.TxtClientExcel);
            this.panel3.Controls.Add(this.button1);
            this.panel3.Name = "panel3";
            // 
            // progressBar2
            // 
            resources.ApplyResources(this.progressBar2, "progressBar2");
            this.progressBar2.Name = "progressBar2";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Name = "label9";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.label11);
            this.panel4.Controls.Add(this.linkLabel1);
            this.panel4.Controls.Add(this.pictureBox2);
            this.panel4.Controls.Add(this.label6);
            this.panel4.Name = "panel4";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Name = "label11";
            // 
            // linkLabel1
            // 
            this.linkLabel1.ActiveLinkColor = System.Drawing.Color.PapayaWhip;
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel1.LinkColor = System.Drawing.Color.PapayaWhip;
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.ForeColor = System.Drawing.Color.PapayaWhip;
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // TxtOutputExcelPath
            // 
            this.TxtOutputExcelPath.BackColor = System.Drawing.Color.PapayaWhip;
            this.TxtOutputExcelPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.TxtOutputExcelPath, "TxtOutputExcelPath");
            this.TxtOutputExcelPath.Name = "TxtOutputExcelPath";
            this.TxtOutputExcelPath.ReadOnly = true;
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.ForeColor = System.Drawing.Color.PapayaWhip;
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.ForeColor = System.Drawing.Color.PapayaWhip;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // TxtClientExcel
            // 
            this.TxtClientExcel.BackColor = System.Drawing.Color.PapayaWhip;
            this.TxtClientExcel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.TxtClientExcel, "TxtClientExcel");
            this.TxtClientExcel.Name = "TxtClientExcel";
            this.TxtClientExcel.ReadOnly = true;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.ForeColor = System.Drawing.Color.PapayaWhip;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.extractToolStripMenuItem,
            this.iREPORTToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // extractToolStripMenuItem
            // 
            resources.ApplyResources(this.extractToolStripMenuItem, "extractToolStripMenuItem");
            this.extractToolStripMenuItem.Name = "extractToolStripMenuItem";
            this.extractToolStripMenuItem.Click += new System.EventHandler(this.extractToolStripMenuItem_Click);
            // 
            // iREPORTToolStripMenuItem
            // 
            resources.ApplyResources(this.iREPORTToolStripMenuItem, "iREPORTToolStripMenuItem");
            this.iREPORTToolStripMenuItem.Name = "iREPORTToolStripMenuItem";
            this.iREPORTToolStripMenuItem.Click += new System.EventHandler(this.iREPORTToolStripMenuItem_Click);
            // 
            // ExtractBg
            // 
            this.ExtractBg.WorkerReportsProgress = true;
            this.ExtractBg.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ExtractBg_DoWork);
            this.ExtractBg.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.ExtractBg_ProgressChanged);
            // 
            // FrmCreateXml
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "FrmCreateXml";
            this.Load += new System.EventHandler(this.FrmCreateXml_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCreateXml_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Static copies of the report view's combo value and two paths. BtnGenerateOutput_Click
        /// writes them on the UI thread, and BGWorker_DoWork reads them instead of the controls.
        /// Because they are static, every instance of this form shares them.
        /// </summary>
        public static string CmbReportTypeText
        {
            get;
            set;
        }
        public static string TxtSourcePathText
        {
            get;
            set;
        }
        public static string TxtOutputPathText
        {
            get;
            set;
        }
        private IContainer components = null;
        private string InputFileNm = "";
        private string fileToOpen = "";
        /// <summary>
        /// BGWorker gets its progress and cancellation flags here, after InitializeComponent has
        /// created it; ExtractBg's progress flag is set inside InitializeComponent instead. Without
        /// WorkerReportsProgress, ReportProgress throws InvalidOperationException.
        /// </summary>
        public FrmCreateXml()
        {
            this.InitializeComponent();
            this.BGWorker.WorkerReportsProgress = true;
            this.BGWorker.WorkerSupportsCancellation = true;
        }
        /// <summary>
        /// Fills the report type list from ClsReports.FunPubSelectAll. Any exception is shown in a
        /// message box with its stack trace, and the form still opens.
        /// </summary>
        private void FrmCreateXml_Load(object sender, EventArgs e)
        {
            try
            {
                var cmblist = new ClsReports().FunPubSelectAll().ToList<ClsReport>();
                // A placeholder with id 0 goes first, so a fresh form shows --Select--.
                // BGWorker_DoWork rejects the value 0 that this placeholder produces.
                cmblist.Insert(0, new ClsReport() { PropPubIntReportId = 0, PropPubStrReportName = "--Select--" });
                // DisplayMember and ValueMember name ClsReport properties, so SelectedValue
                // returns the report id that BtnGenerateOutput_Click turns into a string.
                this.CmbReportType.DataSource = cmblist;
                this.CmbReportType.DisplayMember = "PropPubStrReportName";
                this.CmbReportType.ValueMember = "PropPubIntReportId";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only an OK result copies the chosen folder into the read-only TxtOutputPath, so
        /// cancelling keeps the previous folder. ShowNewFolderButton lets the user create the
        /// output folder from the dialog.
        /// </summary>
        private void BtnBrowseOutput_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog folderSelected = new FolderBrowserDialog();
                folderSelected.ShowNewFolderButton = true;
                DialogResult diaresult = folderSelected.ShowDialog();
                if (diaresult == DialogResult.OK)
                {
                    this.TxtOutputPath.Text = folderSelected.SelectedPath;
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
                OpenFileDialog selfile = new OpenFileDialog();
                // TxtSourcePath receives FileName after the dialog closes, whichever button closed
                // it. The box is editable, so a path may also be typed directly.
                selfile.ShowDialog();
                this.TxtSourcePath.Text = selfile.FileName;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Starts XML generation. Only the batch size is checked here. BGWorker_DoWork checks the
        /// report type, paths and extension later, and it reads them from the static properties
        /// filled first.
        /// </summary>
        private void BtnGenerateOutput_Click(object sender, EventArgs e)
        {
            txtResult.Clear();

            try
            {
                // SelectedValue is the ClsReport id, so the placeholder gives "0". If the list did
                // not load, SelectedValue is null, and ToString throws into the catch below.
                CmbReportTypeText = this.CmbReportType.SelectedValue.ToString();
                TxtSourcePathText = this.TxtSourcePath.Text;
                TxtOutputPathText = this.TxtOutputPath.Text;

                if (this.txtNoOfReport.Text.Trim() == "")
                {
                    MessageBox.Show("Please enter Reports Per Batch Value.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // TryParse writes straight into the reportsPerBatch field. Any whole number
                // passes, including 0 or a negative one; for example " 25 " becomes 25, while
                // "2.5" or "abc" stop the click here.
                if (!int.TryParse(this.txtNoOfReport.Text.Trim(), out reportsPerBatch))
                {
                    MessageBox.Show("Reports Per Batch Value is not a valid Number.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Calling RunWorkerAsync while a previous run is still busy throws
                // InvalidOperationException, which the catch below shows as a message.
                this.BGWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on the BGWorker thread. Checks run in order: report type, source given, source
        /// exists, output folder given, then extension, and only the first failure is shown. Those
        /// early returns report no progress, so progressBar1 and txtResult keep whatever the last
        /// run left.
        /// </summary>
        private void BGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // "0" is the placeholder's id from FrmCreateXml_Load.
                if (CmbReportTypeText == "" || CmbReportTypeText == "0")
                {
                    MessageBox.Show(FIUReporting.Resources.ResFrmCreateXml.ValBlankReportType, "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                if (TxtSourcePathText == "")
                {
                    MessageBox.Show(FIUReporting.Resources.ResFrmCreateXml.ValBlankSourceFile, "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                // File.Exists returns false for a missing or inaccessible path, so a typed path
                // that does not resolve stops here.
                if (!File.Exists((TxtSourcePathText)))
                {
                    MessageBox.Show("File Does not Exist", "File Does not Exist", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                if (TxtOutputPathText == "")
                {
                    MessageBox.Show(FIUReporting.Resources.ResFrmCreateXml.ValBlankOutputFolder, "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                // ToUpper makes the test case-insensitive. "Book.XLSM" passes, while ".xlsx" or
                // ".csv" files are rejected.
                string extension = Path.GetExtension(TxtSourcePathText);
                if (extension.ToUpper() != ".XLS" && extension.ToUpper() != ".XLSM")
                {
                    MessageBox.Show("Please Select .xls or .xlsm file", "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // The source file was already confirmed above, so the final else branch runs only
                // if the file disappears between the two checks.
                if (File.Exists(TxtSourcePathText))
                {
                    if (Directory.Exists(TxtOutputPathText))
                    {
                        // The id string is parsed back to an int to fetch the ClsReport, whose XSD
                        // and XSLT file names go into the generation call.
                        ClsReport rptobj = new ClsReports().FunPubSelectByReportId(int.Parse(CmbReportTypeText));
                        // reportsPerBatch reaches the generator through the ProPubIntNoofReport
                        // initializer before the call, and this worker goes in as the last
                        // argument.
                        ClsGenerateXml clsGenXml = new ClsGenerateXml() { ProPubIntNoofReport = reportsPerBatch };
                        clsGenXml.FunPubGenerateXml(TxtSourcePathText, TxtOutputPathText, CmbReportTypeText, rptobj.PropPubStrXSDFile, rptobj.PropPubStrXSLTFile, BGWorker);
                    }
                    else
                    {
                        MessageBox.Show("Output path does not Exist", "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // Unlike the earlier validation returns, this path also reports 100 with a
                        // message, so progressBar1 fills and txtResult records the reason.
                        BGWorker.ReportProgress(100, "Output Path does not Exist!");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(FIUReporting.Resources.ResFrmCreateXml.ValFileNotExists, "Validation Message", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
                // Any exception from the lookup or generation is shown, then reported at 100 with
                // its message, which fills progressBar1 and adds a log line.
                BGWorker.ReportProgress(100, ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call on BGWorker. Every reported value
        /// must stay within progressBar1's Minimum and Maximum, or setting Value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void BGWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A report at 0 marks a fresh start: the log is cleared before the new line is added,
            // so only that run's messages remain.
            if (e.ProgressPercentage == 0)
            {
                txtResult.Text = string.Empty;
            }
            this.progressBar1.Value = e.ProgressPercentage;
            // Each report adds one line: the local time, " : " and UserState. For example,
            // ReportProgress(100, "Output Path does not Exist!") fills the bar and appends "<time>
            // : Output Path does not Exist!".
            this.txtResult.Text = this.txtResult.Text + DateTime.Now.ToString() + " : " + e.UserState + Environment.NewLine;
        }

        private void FrmCreateXml_FormClosed(object sender, FormClosedEventArgs e)
        {
            
        }

        /// <summary>
        /// Hide keeps this form and its state alive while a new LoginPage is shown; nothing here
        /// closes or disposes it.
        /// </summary>
        private void LnkLogout_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Hide();
            LoginPage pages = new LoginPage();
            pages.Show();
        }

        /// <summary>
        /// Clears the visible paths, the static copies that BGWorker_DoWork reads, and the log, so
        /// no earlier paths carry over to a new report type.
        /// </summary>
        private void CmbReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            TxtSourcePathText = string.Empty;
            TxtSourcePath.Text = string.Empty;
            TxtOutputPathText = string.Empty;
            TxtOutputPath.Text = string.Empty;
            txtResult.Text = string.Empty;
        }

        /// <summary>
        /// Returns true when the file cannot be opened for exclusive read/write. With
        /// FileShare.None the open fails with IOException while another handle is open, and finally
        /// closes the stream when it did open. FileNotFoundException derives from IOException, so a
        /// missing file also returns true. UnauthorizedAccessException is not caught and
        /// propagates.
        /// </summary>
        protected virtual bool IsFileinUse(FileInfo file)
        {
            FileStream fs = null;
            try
            {
                fs = file.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return false;
        }
        /// <summary>
        /// Win32 call used by ExcelKiller. It fills lpdwProcessId with the id of the process that
        /// owns the given window handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        private void progressBar1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows the extract view and hides the report view; no field or text box is reset when
        /// switching.
        /// </summary>
        private void extractToolStripMenuItem_Click(object sender, EventArgs e)
        {
            panel3.Visible = true;
            panel2.Visible = false;
        }

        /// <summary>
        /// Shows the report view again; values entered in either view survive the switch, since
        /// nothing is cleared here.
        /// </summary>
        private void iREPORTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            panel2.Visible = true;
            panel3.Visible = false;
        }

        /// <summary>
        /// Chooses the folder that holds the text files; only an OK result updates TxtClientExcel.
        /// The box holds a folder path, not a file.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {

            try
            {
                FolderBrowserDialog folderSelected = new FolderBrowserDialog();
                folderSelected.ShowNewFolderButton = true;
                DialogResult diaresult = folderSelected.ShowDialog();
                if (diaresult == DialogResult.OK)
                {
                    TxtClientExcel.Text = folderSelected.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Chooses the folder for the extracted workbook and the missing-fields log. After the
        /// hand-off, this folder also becomes the report view's output folder.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog folderSelected = new FolderBrowserDialog();
                folderSelected.ShowNewFolderButton = true;
                DialogResult diaresult = folderSelected.ShowDialog();
                if (diaresult == DialogResult.OK)
                {
                    TxtOutputExcelPath.Text = folderSelected.SelectedPath;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Same behaviour as LnkLogout_LinkClicked, for the link shown in the extract view.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Hide();
            LoginPage StartScrn = new LoginPage();
            StartScrn.Show();
        }

        /// <summary>
        /// Checks only that both folders were chosen. Both paths travel as one string array, input
        /// at index 0 and output at index 1, which ExtractBg_DoWork unpacks.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (TxtClientExcel.Text == "")
                MessageBox.Show("Please Select Input Folder", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (TxtOutputExcelPath.Text == "")
                MessageBox.Show("Please Select Output Folder", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                ExtractBg.RunWorkerAsync(new string[] { TxtClientExcel.Text, TxtOutputExcelPath.Text });
        }

        /// <summary>
        /// Runs on the ExtractBg thread. The directory listing happens before the try, so the catch
        /// and finally below cover only the part from the template path onward.
        /// </summary>
        private void ExtractBg_DoWork(object sender, DoWorkEventArgs e)
        {
            // The input and output folders come from button1_Click, read on the UI thread.
            string excelOutputpath = ((string[])e.Argument)[1];
            // Only files ending in .TXT are taken; on Windows the pattern ignores case, so
            // arfbrc.txt is found too.
            string[] filePaths = Directory.GetFiles(((string[])e.Argument)[0], "*.TXT");

            // More than six matches stops the run before Excel starts; six is the number of sheet
            // names handled below. Fewer files are allowed, and a sheet with no matching file
            // keeps the template's contents.
            if (filePaths.LongLength > 6)
            {
                MessageBox.Show("Number Of Text Files Exceeds the actual number of Text Files");
                return;
            }
            else
            {
                // The progress steps 10, 20, 45, 65, 70 to 90 and 100 are fixed markers, not
                // measured work. ExtractBg_ProgressChanged puts them straight into progressBar2.
                ExtractBg.ReportProgress(10);

                Microsoft.Office.Interop.Excel.ApplicationClass eobj = null;
                Microsoft.Office.Interop.Excel.Workbook wbk = null;
                // The template is found under the application's base directory, in the subfolder
                // named by the Path app setting.
                string templatePath = AppDomain.CurrentDomain.BaseDirectory + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] +"\\AccountBased Excel.xlsm";
                try
                {
                    eobj = new Microsoft.Office.Interop.Excel.ApplicationClass();
                    // The workbook opens writable, but the result is saved under a new name with
                    // SaveAs, so the template file itself is not changed by this run.
                    wbk = eobj.Workbooks.Open(templatePath, 0, false, 5, "", "", true,
                     Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0,
                     true, null, null);

                    ExtractBg.ReportProgress(20);

                    // The six sheet names must exist in the template. Each text file below is
                    // pasted into the sheet with the same base name.
                    Worksheet WsTrn = wbk.Sheets["ARFTRN"] as Worksheet;
                    Worksheet WsINP = wbk.Sheets["ARFINP"] as Worksheet;
                    Worksheet WsAcc = wbk.Sheets["ARFACC"] as Worksheet;
                    Worksheet WsBrc = wbk.Sheets["ARFBRC"] as Worksheet;
                    Worksheet WsLpe = wbk.Sheets["ARFLPE"] as Worksheet;
                    Worksheet WsRpt = wbk.Sheets["ARFRPT"] as Worksheet;

                    // Dispatch is by exact file name after ToUpper, so ARFTRN.txt and arftrn.TXT
                    // both go to ARFTRN, and any other .TXT file in the folder is skipped. Each
                    // Paste method writes its block from row 6; the Check methods read row 5 of
                    // the same sheets as column labels.
                    foreach (var path in filePaths)
                    {
                        var fileName = Path.GetFileName(path);
                        if (fileName.ToUpper()== "ARFBRC.TXT")
                        PasteBrc(path, WsBrc);
                        else if(fileName.ToUpper() == "ARFACC.TXT")
                            PasteAcc(path, WsAcc);
                        else if (fileName.ToUpper() == "ARFRPT.TXT")
                            PasteRpt(path, WsRpt);
                        else if (fileName.ToUpper() == "ARFTRN.TXT")
                            PasteTrn(path, WsTrn);
                        else if (fileName.ToUpper()== "ARFINP.TXT")
                            PasteInp(path, WsINP);
                        else if (fileName.ToUpper() == "ARFLPE.TXT")
                            PasteLpe(path, WsLpe);
                        
                    }

                    ExtractBg.ReportProgress(45);
                    //Save file to the specified output location
                    eobj.DisplayAlerts = false;
                    // DisplayAlerts was switched off just above, so SaveAs runs without Excel's
                    // prompts. The name carries a yyyy_MM_dd_HH_mm_ss timestamp, so runs in
                    // different seconds get different file names.
                    string workbookPath = excelOutputpath + "\\AccountBased Excel_Extracted_" + System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".xlsm";
                    wbk.SaveAs(workbookPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                   Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false,
                   Type.Missing, Type.Missing, Type.Missing);
                    ExtractBg.ReportProgress(65);

                    // The log name takes its own DateTime.Now, so its timestamp can differ from
                    // the workbook's by a second or more.
                    string savingPath = excelOutputpath + "\\MissingFields_Mandatory_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".txt";
                    // All six checks share this writer, so sections appear in call order: RPT,
                    // BRC, ACC, TRN, INP, LPE. Only a sheet with at least one gap writes a
                    // section.
                    // The writer has to be closed before the file is measured, and also when a
                    // check throws. Closing flushes the buffered text and releases the handle;
                    // otherwise the length could read zero, and File.Delete or Notepad could find
                    // the file still open.
                    FileStream fsOut = new FileStream(savingPath, FileMode.Create, FileAccess.Write);
                    using (StreamWriter writer = new StreamWriter(fsOut))
                    {
                        CheckRpt(WsRpt, writer);
                        ExtractBg.ReportProgress(70);
                        CheckBrc(WsBrc, writer);
                        ExtractBg.ReportProgress(75);
                        CheckAcc(WsAcc, writer);
                        ExtractBg.ReportProgress(80);
                        CheckTrn(WsTrn, writer);
                        ExtractBg.ReportProgress(85);
                        CheckInp(WsINP, writer);
                        ExtractBg.ReportProgress(90);
                        CheckLpe(WsLpe, writer);
                    }
                    // 100 is reported before the prompt, so progressBar2 reads full while the user
                    // decides.
                    ExtractBg.ReportProgress(100);
                    // Both answers handle the log the same way: an empty file is deleted, and a
                    // non-empty one triggers a warning and opens in Notepad. Only Yes also sends
                    // the 200 hand-off.
                    DialogResult dialogResult= MessageBox.Show("Excel Generated Successfully.Click Yes to continue to Report Generation", "Success", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.Yes)
                    {
                        if (File.ReadAllBytes(savingPath).Length == 0)
                        {
                            File.Delete(savingPath);
                        }
                        else
                        {
                            MessageBox.Show("Some mandatory fields are missing", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            Process.Start("notepad.exe", savingPath);
                        }
                        // workbookPath rides in UserState. The hand-off comes after the log is
                        // handled, so the warning and the Notepad window come first.
                        ExtractBg.ReportProgress(200, workbookPath);                        
                    }
                    else
                    {
                        if (File.ReadAllBytes(savingPath).Length == 0)
                        {
                            File.Delete(savingPath);
                        }
                        else
                        {
                            MessageBox.Show("Some mandatory fields are missing", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            Process.Start("notepad.exe", savingPath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure after the file list was read lands here, including
                    // ArgumentOutOfRangeException from Substring on a line shorter than a field's
                    // offset. The finally block still runs.
                    MessageBox.Show(ex.Message + " " + ex.StackTrace);
                }
                finally
                {
                    // Runs on success and failure alike, and ends Excel only if the
                    // ApplicationClass was created.
                    if (eobj != null)
                    {
                        ExcelKiller(eobj);
                        GC.Collect();
                    }
                    GC.Collect();
                    // This final 100 leaves progressBar2 full however the run ended, including
                    // after a failure.
                    ExtractBg.ReportProgress(100);
                }
            }
        }
        /// <summary>
        /// Parses ARFTRN.txt, one fixed-width record per line, into a 20-column grid and writes the
        /// grid to the sheet in one Value2 assignment rather than cell by cell. Offsets are 0-based
        /// character positions. A line shorter than 164 characters, the end of the last field read,
        /// makes Substring throw, which ends the whole extraction in ExtractBg_DoWork's catch.
        /// </summary>
        private void PasteTrn(String path, Worksheet WsTrn)
        {
            var lines = File.ReadAllLines(path);
            int i = 0;
            // The grid has one row per file line, blank lines included, but i advances only on
            // non-blank lines. Records are therefore packed at the top, and each blank line leaves
            // an empty row at the bottom; with lines rec1, blank, rec2, grid rows 0 and 1 are
            // filled and row 2 stays null.
            string[,] clipboardData = new string[lines.Count(), 20];
            foreach (var line in lines)
            {
                if (line.Trim() != "")
                {
                    // Leading zeros are stripped from the six-character line number: "000042"
                    // becomes "42" and "001200" becomes "1200", since TrimStart removes only
                    // leading characters.
                    var lineNumber = line.Substring(0, 6).Trim();
                    if (lineNumber.StartsWith("0"))
                    {
                        lineNumber = lineNumber.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 0] = lineNumber;

                    var reportSerialNum = line.Substring(6, 8).Trim();
                    if (reportSerialNum.StartsWith("0"))
                    {
                        reportSerialNum = reportSerialNum.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 1] = reportSerialNum;
                    // From column C onward, each field is copied from a fixed offset with its
                    // padding trimmed; for example, characters 14 to 33 become column C.
                    clipboardData[i, 2] = line.Substring(14, 20).Trim();
                    clipboardData[i, 3] = line.Substring(34, 20).Trim();
                    clipboardData[i, 4] = line.Substring(54, 10).Trim();
                    clipboardData[i, 5] = line.Substring(64, 20).Trim();

                    clipboardData[i, 6] = line.Substring(84, 1).Trim();
                    clipboardData[i, 7] = line.Substring(85, 1).Trim();

                    // The 20-character amount loses its leading zeros the same way, for example
                    // "00000000000000150000" becomes "150000", with nothing else reformatted.
                    var amount = line.Substring(86, 20).Trim();
                    if (amount.StartsWith("0"))
                    {
                        amount = amount.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 8] = amount;
                    clipboardData[i, 9] = line.Substring(106, 3).Trim();
                    clipboardData[i, 10] = line.Substring(109, 32).Trim();
                    // Grid column 11 (sheet column L) is not set and stays empty, as do columns 15
                    // to 19 (P to T).
                    clipboardData[i, 12] = line.Substring(141, 2).Trim();
                    clipboardData[i, 13] = line.Substring(143, 20).Trim();
                    clipboardData[i, 14] = line.Substring(163, 1).Trim();                   

                    i++;
                }
            }

            // The range from A6 to T(n+5) has exactly n rows and 20 columns, the grid's shape; for
            // example, a three-line file writes A6:T8.
            var xlRangeWrite = WsTrn.Range["A6", "T" + (lines.Count() + 5)];
            xlRangeWrite.Value2 = clipboardData;
        }

        /// <summary>
        /// Same scheme as PasteTrn for ARFBRC.txt, into 13 columns (A to M); lines must reach 536
        /// characters.
        /// </summary>
        private void PasteBrc(string path, Worksheet WsBrc)
        {
            var lines = File.ReadAllLines(path);
            int i = 0;
            string[,] clipboardData = new string[lines.Count(), 13];
            foreach (var line in lines)
            {
                if (line.Trim() != "")
                {
                    var lineNumber = line.Substring(0, 6).Trim();
                    if (lineNumber.StartsWith("0"))
                    {
                        lineNumber = lineNumber.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 0] = lineNumber;
                    clipboardData[i, 1] = line.Substring(6, 1).Trim();
                    clipboardData[i, 2] = line.Substring(7, 20).Trim();
                    // Four address parts, at 27, 107, 152 and 197, are trimmed and joined with
                    // single spaces into column E.
                    var add1 = line.Substring(27, 80).Trim();
                    var add2 = line.Substring(107, 45).Trim();
                    var add3 = line.Substring(152, 45).Trim();
                    var add4 = line.Substring(197, 135).Trim();
                    // A value of exactly N/A after trimming leaves column D empty instead of
                    // copying the text. Column M below follows the same rule.
                    if (line.Substring(332, 50).Trim() != "N/A")
                    {
                        clipboardData[i, 3] = line.Substring(332, 50).Trim();
                    }
                    clipboardData[i, 4] = add1 + ' ' + add2 + ' ' + add3 + ' ' + add4;

                    // Column F (index 5) is not filled, and neither are K and L (10 and 11).
                    clipboardData[i, 6] = line.Substring(382, 2).Trim();
                    clipboardData[i, 7] = line.Substring(384, 10).Trim();
                    clipboardData[i, 8] = line.Substring(394, 2).Trim();
                    clipboardData[i, 9] = line.Substring(396, 90).Trim();
                    if (line.Substring(486, 50).Trim() != "N/A")
                        clipboardData[i, 12] = line.Substring(486, 50).Trim();

                    i++;
                }
            }

            var xlRangeWrite = WsBrc.Range["A6", "M" + (lines.Count() + 5)];
            xlRangeWrite.Value2 = clipboardData;
        }

        /// <summary>
        /// Same scheme for ARFINP.txt, into 33 columns (A to AG). The last field read ends at
        /// character 1187, so shorter lines throw.
        /// </summary>
        private void PasteInp(string path, Worksheet WsINP)
        {
            var lines = File.ReadAllLines(path);
            int i = 0;
            string[,] clipboardData = new string[lines.Count(), 33];
            foreach (var line in lines)
            {
                if (line.Trim() != "")
                {
                    var lineNumber = line.Substring(0, 6).Trim();
                    if (lineNumber.StartsWith("0"))
                    {
                        lineNumber = lineNumber.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 0] = lineNumber;

                    var reportSerialNum = line.Substring(6, 8).Trim();
                    if (reportSerialNum.StartsWith("0"))
                    {
                        reportSerialNum = reportSerialNum.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 1] = reportSerialNum;
                    clipboardData[i, 2] = line.Substring(14, 20).Trim();
                    clipboardData[i, 3] = line.Substring(34, 20).Trim();
                    clipboardData[i, 4] = line.Substring(54, 80).Trim();
                    clipboardData[i, 5] = line.Substring(134, 10).Trim();

                    // A party type of Z is written as A; every other code is copied unchanged.
                    var partyType = line.Substring(144, 1).Trim();
                    if (partyType == "Z")
                    {
                        partyType = "A";
                    }
                    clipboardData[i, 6] = partyType;

                    var add1 = line.Substring(145, 45).Trim();
                    var add2 = line.Substring(190, 45).Trim();
                    var add3 = line.Substring(235, 45).Trim();
                    var add4 = line.Substring(280, 90).Trim();
                    // Four address parts are joined with single spaces; empty parts still leave
                    // their separator.
                    clipboardData[i, 7] = add1 + ' ' + add2 + ' ' + add3 + ' ' + add4;
                    // N/A becomes an empty cell here, and also in the two 30-character fields at
                    // 723 and 753.
                    if (line.Substring(370, 50).Trim() != "N/A")
                    {
                        clipboardData[i, 8] = line.Substring(370, 50).Trim();
                    }

                    clipboardData[i, 9] = line.Substring(420, 2).Trim();
                    clipboardData[i, 10] = line.Substring(422, 10).Trim();
                    clipboardData[i, 11] = line.Substring(432, 2).Trim();
                    clipboardData[i, 12] = line.Substring(434, 225).Trim();
                    clipboardData[i, 13] = line.Substring(659, 50).Trim();
                    clipboardData[i, 14] = line.Substring(709, 2).Trim();
                    clipboardData[i, 15] = line.Substring(711, 10).Trim();
                    clipboardData[i, 16] = line.Substring(721, 2).Trim();
                    if (line.Substring(723, 30).Trim() != "N/A")
                    {
                        clipboardData[i, 17] = line.Substring(723, 30).Trim();
                    }
                    if (line.Substring(753, 30).Trim() != "N/A")
                    {
                        clipboardData[i, 18] = line.Substring(753, 30).Trim();
                    }
                    // Grid columns 19, 22 and 31 (T, W and AF) stay empty, and characters 783 to
                    // 812 of the line are not read.
                    clipboardData[i, 20] = line.Substring(813, 50).Trim();
                    clipboardData[i, 21] = line.Substring(863, 40).Trim();

                    clipboardData[i, 23] = line.Substring(903, 1).Trim();
                    clipboardData[i, 24] = line.Substring(904, 10);
                    clipboardData[i, 25] = line.Substring(914, 1).Trim();
                    clipboardData[i, 26] = line.Substring(915, 20).Trim();
                    clipboardData[i, 27] = line.Substring(935, 20).Trim();
                    clipboardData[i, 28] = line.Substring(955, 20).Trim();
                    clipboardData[i, 29] = line.Substring(975, 2).Trim();
                    clipboardData[i, 30] = line.Substring(977, 160).Trim();
                    clipboardData[i, 32] = line.Substring(1137, 50).Trim();
                    i++;
                }
            }

            // A to AG spans 33 columns, the grid's second dimension.
            var xlRangeWrite = WsINP.Range["A6", "AG" + (lines.Count() + 5)];
            xlRangeWrite.Value2 = clipboardData;
        }

        /// <summary>
        /// Same scheme for ARFACC.txt, into 15 columns (A to O); lines must reach 231 characters.
        /// </summary>
        private void PasteAcc(string path, Worksheet WsAcc)
        {
            var lines = File.ReadAllLines(path);
            int i = 0;
            string[,] clipboardData = new string[lines.Count(), 15];
            foreach (var line in lines)
            {
                if (line.Trim() != "")
                {
                    var lineNumber = line.Substring(0, 6).Trim();
                    if (lineNumber.StartsWith("0"))
                    {
                        lineNumber = lineNumber.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 0] = lineNumber;

                    var reportSerialNum = line.Substring(6, 8).Trim();
                    if (reportSerialNum.StartsWith("0"))
                    {
                        reportSerialNum = reportSerialNum.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 1] = reportSerialNum;
                    clipboardData[i, 2] = line.Substring(14, 20).Trim();
                    clipboardData[i, 3] = line.Substring(34, 20).Trim();
                    clipboardData[i, 4] = line.Substring(54, 2).Trim();
                    clipboardData[i, 5] = line.Substring(56, 80).Trim();
                    clipboardData[i, 6] = line.Substring(136, 1).Trim();
                    clipboardData[i, 7] = line.Substring(137, 1).Trim();
                    clipboardData[i, 8] = line.Substring(138, 10).Trim();
                    clipboardData[i, 9] = line.Substring(148, 2).Trim();

                    // Characters 150 to 161 are not read; column K takes the next field, starting
                    // at 162.
                    clipboardData[i, 10] = line.Substring(162, 20).Trim();

                    clipboardData[i, 11] = line.Substring(182, 20).Trim();
                    clipboardData[i, 12] = line.Substring(202, 20).Trim();
                    clipboardData[i, 13] = line.Substring(222, 8).Trim();
                    clipboardData[i, 14] = line.Substring(230, 1).Trim();

                    i++;
                }
            }

            var xlRangeWrite = WsAcc.Range["A6", "O" + (lines.Count() + 5)];
            xlRangeWrite.Value2 = clipboardData;
        }

        /// <summary>
        /// Same scheme for ARFLPE.txt, into 32 columns (A to AF); lines must reach 1006 characters.
        /// </summary>
        private void PasteLpe(string path, Worksheet WsLpe)
        {
            var lines = File.ReadAllLines(path);
            int i = 0;
            string[,] clipboardData = new string[lines.Count(), 32];
            foreach (var line in lines)
            {
                if (line.Trim() != "")
                {
                    var lineNumber = line.Substring(0, 6).Trim();
                    if (lineNumber.StartsWith("0"))
                    {
                        lineNumber = lineNumber.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 0] = lineNumber;

                    var reportSerialNum = line.Substring(6, 8).Trim();
                    if (reportSerialNum.StartsWith("0"))
                    {
                        reportSerialNum = reportSerialNum.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 1] = reportSerialNum;
                    clipboardData[i, 2] = line.Substring(14, 20).Trim();
                    clipboardData[i, 3] = line.Substring(34, 20).Trim();
                    clipboardData[i, 4] = line.Substring(54, 80).Trim();
                    // Unlike PasteInp, the N/A rule here covers the 10-character field at 134 in
                    // column F, while column I (from 370) is copied as is.
                    if (line.Substring(134, 10).Trim() != "N/A")
                    {
                        clipboardData[i, 5] = line.Substring(134, 10).Trim();
                    }

                    clipboardData[i, 6] = line.Substring(144, 1).Trim();
                    // Party type Z is written as A, as in PasteInp.
                    if (clipboardData[i, 6] == "Z")
                    {
                        clipboardData[i, 6] = "A";
                    }
                    var add1 = line.Substring(145, 45).Trim();
                    var add2 = line.Substring(190, 45).Trim();
                    var add3 = line.Substring(235, 45).Trim();
                    var add4 = line.Substring(280, 90).Trim();
                    // Two four-part groups are each joined with single spaces: characters 145 to
                    // 369 into column H, and characters 434 to 658 into column M.
                    clipboardData[i, 7] = add1 + " " + add2 + " " + add3 + " " + add4;
                    clipboardData[i, 8] = line.Substring(370, 50).Trim();

                    clipboardData[i, 9] = line.Substring(420, 2).Trim();
                    clipboardData[i, 10] = line.Substring(422, 10).Trim();
                    clipboardData[i, 11] = line.Substring(432, 2).Trim();
                    var ln1 = line.Substring(434, 45).Trim();
                    var ln2 = line.Substring(479, 45).Trim();
                    var ln3 = line.Substring(524, 45).Trim();
                    var ln4 = line.Substring(569, 90).Trim();
                    clipboardData[i, 12] = ln1 + " " + ln2 + " " + ln3 + " " + ln4;
                    clipboardData[i, 13] = line.Substring(659, 50).Trim();
                    clipboardData[i, 14] = line.Substring(709, 2).Trim();
                    clipboardData[i, 15] = line.Substring(711, 10).Trim();
                    clipboardData[i, 16] = line.Substring(721, 2).Trim();
                    if (line.Substring(723, 30).Trim() != "N/A")
                    {
                        clipboardData[i, 17] = line.Substring(723, 30).Trim();
                    }
                    if (line.Substring(753, 30).Trim() != "N/A")
                    {
                        clipboardData[i, 18] = line.Substring(753, 30).Trim();
                    }
                    clipboardData[i, 19] = line.Substring(783, 30).Trim();
                    clipboardData[i, 20] = line.Substring(813, 50).Trim();
                    clipboardData[i, 21] = line.Substring(863, 40).Trim();

                    // The last three fields go to X, Z and AB (23, 25 and 27); W, Y, AA and AC to
                    // AF stay empty.
                    clipboardData[i, 23] = line.Substring(903, 21).Trim();
                    clipboardData[i, 25] = line.Substring(924, 30).Trim();
                    clipboardData[i, 27] = line.Substring(954, 52).Trim();
                    i++;
                }
            }

            var xlRangeWrite = WsLpe.Range["A6", "AF" + (lines.Count() + 5)];
            xlRangeWrite.Value2 = clipboardData;
        }

        /// <summary>
        /// Builds the ARFRPT grid. Each line supplies only the line number, the serial number and
        /// the 80 characters at 22; the other filled columns get fixed values. Lines must reach 102
        /// characters.
        /// </summary>
        private void PasteRpt(String path, Worksheet WsRpt)
        {
            var lines = File.ReadAllLines(path);
            int i = 0;
            string[,] clipboardData = new string[lines.Count(), 33];
            foreach (var line in lines)
            {
                if (line.Trim() != "")
                {
                    var lineNumber = line.Substring(0, 6).Trim();
                    if (lineNumber.StartsWith("0"))
                    {
                        lineNumber = lineNumber.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 0] = lineNumber;

                    var reportSerialNum = line.Substring(6, 8).Trim();
                    if (reportSerialNum.StartsWith("0"))
                    {
                        reportSerialNum = reportSerialNum.TrimStart(new Char[] { '0' });
                    }
                    clipboardData[i, 1] = reportSerialNum;
                    // Column C is always the text 0, and D holds the field taken from the line.
                    clipboardData[i, 2] = "0";
                    clipboardData[i, 3] = line.Substring(22, 80).Trim();
                    
                    clipboardData[i, 4] = "XX";
                    clipboardData[i, 8] = "X";
                    clipboardData[i, 9] = "X";
                    clipboardData[i, 10] = "X";
                    clipboardData[i, 11] = "X";
                    clipboardData[i, 12] = "X";
                    clipboardData[i, 13] = "NA";
                    clipboardData[i, 15] = "X";
                    clipboardData[i, 17] = "XX";
                    clipboardData[i, 18] = "X";
                    clipboardData[i, 19] = "N";

                    i++;
                }
            }

            // Only columns A to T are written, and every value set above lies within them.
            var xlRangeWrite = WsRpt.Range["A6", "T" + (lines.Count() + 5)];
            xlRangeWrite.Value2 = clipboardData;
        }

        /// <summary>
        /// Reads ARFACC.txt directly and logs account numbers that repeat. The 14 characters at 40
        /// are trimmed and rejoined without hyphens, so "12-3456-7" becomes "1234567", and each
        /// result is compared with all earlier ones. The log is closed and deleted if empty; when a
        /// repeat was found, it opens in Notepad and the method returns false.
        /// </summary>
        private bool CheckForUniqueAccNumber_old(string path, Worksheet WsAcc, string OutPath)
        {
            bool isUnique = true;
            string savingPath = OutPath + "\\MissingFields_AccountNumber_" + DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".txt";
            FileStream fsOut = new FileStream(savingPath, FileMode.OpenOrCreate, FileAccess.Write);
            StreamWriter writer = new StreamWriter(fsOut);
            var lines = File.ReadAllLines(path);
            int lineNumber = 0;
            bool headerWritten = false;
            List<string> accNumbers = new List<string>();
            foreach (var line in lines)
            {
                if (line.Trim() != "")
                {
                    var accField = line.Substring(40, 14).Trim();
                    var accParts = accField.Split("-".ToCharArray());
                    string accNumber = null;
                    // lineNumber counts only non-blank lines, so with blank lines present it
                    // differs from the line's position in the file.
                    lineNumber++;
                    foreach (var part in accParts)
                    {
                        accNumber += part;
                    }
                    if (accNumber != null)
                    {
                        // The first occurrence of a number is kept without output; each later
                        // repeat is logged.
                        if (!accNumbers.Contains(accNumber))
                        {
                            accNumbers.Add(accNumber);
                        }
                        else
                        {
                            if (!headerWritten)
                            {
                                writer.WriteLine("Account number is not unique in ARFACC.txt\r\n");
                                writer.Write("LineNumber*\tAccountNumber*");
                                headerWritten = true;
                                isUnique = false;
                            }
                            writer.Write("\r\n" + lineNumber + "\t\t" + accNumber);
                        }
                    }
                }
            }
            // Close flushes the writer before the length check; with no repeats the file is empty
            // and removed.
            writer.Close();
            if (File.ReadAllBytes(savingPath).Length == 0)
            {
                File.Delete(savingPath);
            }
            if (!isUnique)
            {
                Process.Start("notepad.exe", savingPath);
            }
            return isUnique;
        }

        /// <summary>
        /// Same check, but keyed on more than the account number. The 26 characters at 14, trimmed,
        /// are prefixed to the hyphen-free number, so equal account numbers with different values
        /// in that field do not count as repeats. For example, BR1 with 12-34 gives the key
        /// BR11234.
        /// </summary>
        private bool CheckForUniqueAccNumber(string path, Worksheet WsAcc, string OutPath)
        {
            bool isUnique = true;
            string savingPath = OutPath + "\\MissingFields_AccountNumber_" + DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".txt";
            FileStream fsOut = new FileStream(savingPath, FileMode.OpenOrCreate, FileAccess.Write);
            StreamWriter writer = new StreamWriter(fsOut);
            var lines = File.ReadAllLines(path);
            int lineNumber = 0;
            bool headerWritten = false;
            List<string> accKeys = new List<string>();
            foreach (var line in lines)
            {
                if (line.Trim() != "")
                {
                    var accField = line.Substring(40, 14).Trim();
                    var accParts = accField.Split("-".ToCharArray());
                    string accNumber = null;
                    var branchRefNum = line.Substring(14, 26).Trim();
                    lineNumber++;
                    string accKey = line.Substring(14, 26).Trim();
                    foreach (var part in accParts)
                    {
                        accNumber += part;
                        accKey += part;
                    }
                    if (accKey != null)
                    {
                        if (!accKeys.Contains(accKey))
                        {
                            accKeys.Add(accKey);
                        }
                        else
                        {
                            if (!headerWritten)
                            {
                                writer.WriteLine("Account number is not unique in ARFACC.txt\r\n");
                                writer.Write("LineNumber*\tBranchRefNum*\tAccountNumber*");
                                headerWritten = true;
                                isUnique = false;
                            }
                            // The logged line shows the count, the prefix field and the account
                            // number separately, though the comparison used them joined.
                            writer.Write("\r\n" + lineNumber + "\t\t" + branchRefNum + "\t" + accNumber);
                        }
                    }
                }
            }
            writer.Close();
            if (File.ReadAllBytes(savingPath).Length == 0)
            {
                File.Delete(savingPath);
            }
            if (!isUnique)
            {
                Process.Start("notepad.exe", savingPath);
            }
            return isUnique;
        }

        /// <summary>
        /// Logs empty mandatory cells of ARFBRC into the shared writer. For each listed column, it
        /// walks rows from 6 while column A has a value. It writes the sheet name once, the
        /// column's row-5 label once per column, then each empty cell's address. Example: with C7,
        /// C9 and E6 empty, the output is ARFBRC, the C5 label, C7, C9, the E5 label, then E6, each
        /// on its own indented line.
        /// </summary>
        private void CheckBrc(Worksheet WsBrc, StreamWriter writer)
        {
            bool headerWritten = false;
            int countMissing = 0;
            // Column letters to test; each one is a field PasteBrc writes for every non-blank
            // line.
            string[] colName = new string[] { "B", "C", "E", "G", "I" };
            foreach (string col in colName)
            {
                countMissing = 0;
                int i = 6;
                // The scan stops at row 1000, so at most 995 data rows per column are tested, even
                // if column A continues further.
                while (i <= 1000)
                {

                    Microsoft.Office.Interop.Excel.Range range = (Microsoft.Office.Interop.Excel.Range)WsBrc.Cells[i, "A"];
                    // An empty column A ends this column's scan. Because the Paste methods pack
                    // records at the top, that is the first row after the pasted data.
                    if (range.Value2 != null && range.Value2 != string.Empty)
                    {
                        Microsoft.Office.Interop.Excel.Range range1 = (Microsoft.Office.Interop.Excel.Range)WsBrc.Cells[i, col];
                        if (range1.Value2 == null)
                        {
                            // The i == 6 branch and the countMissing == 0 branch write the same
                            // output; both cover a column's first gap, the only time its row-5
                            // label is printed.
                            if (i == 6)    
                            {
                                Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsBrc.Cells[5, col];
                                string attrName = range2.Value2.ToString().Trim();
                                if (!headerWritten)
                                {
                                    writer.Write("\r\n\r\nARFBRC");
                                    headerWritten = true;
                                }
                                writer.Write("\r\n    " + attrName);
                                writer.Write("\r\n       " + col + i);
                                countMissing++;
                            }
                            else
                            {
                                if (countMissing == 0)
                                {
                                    Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsBrc.Cells[5, col];
                                    string attrName = range2.Value2.ToString().Trim();
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFBRC");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n    " + attrName);
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                                else
                                {
                                    // Later gaps in the same column add only the cell address
                                    // under the label already written.
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFBRC");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Same walk for ARFACC, over nine columns, with the same row-1000 limit.
        /// </summary>
        private void CheckAcc(Worksheet WsAcc, StreamWriter writer)
        {
            bool headerWritten = false;
            int countMissing = 0;
            // B to H, J and O; PasteAcc fills each of them from every line.
            string[] colName = new string[] { "B", "C", "D", "E", "F", "G", "H", "J", "O" };
            foreach (string col in colName)
            {
                countMissing = 0;
                int i = 6;
                while (i <= 1000)
                {

                    Microsoft.Office.Interop.Excel.Range range = (Microsoft.Office.Interop.Excel.Range)WsAcc.Cells[i, "A"];
                    if (range.Value2 != null && range.Value2 != string.Empty)
                    {
                        Microsoft.Office.Interop.Excel.Range range1 = (Microsoft.Office.Interop.Excel.Range)WsAcc.Cells[i, col];
                        if (range1.Value2 == null)
                        {
                            if (i == 6)
                            {
                                Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsAcc.Cells[5, col];
                                string attrName = range2.Value2.ToString().Trim();
                                if (!headerWritten)
                                {
                                    writer.Write("\r\n\r\nARFACC");
                                    headerWritten = true;
                                }
                                writer.Write("\r\n    " + attrName);
                                writer.Write("\r\n       " + col + i);
                                countMissing++;
                            }
                            else
                            {
                                if (countMissing == 0)
                                {
                                    Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsAcc.Cells[5, col];
                                    string attrName = range2.Value2.ToString().Trim();
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFACC");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n    " + attrName);
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                                else
                                {
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFACC");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Same walk for ARFTRN, but up to row 7000, so at most 6995 data rows per column.
        /// </summary>
        private void CheckTrn(Worksheet WsTrn, StreamWriter writer)
        {
            bool headerWritten = false;
            int countMissing = 0;
            string[] colName = new string[] { "B", "C", "D", "E", "G", "H", "I", "J" };
            foreach (string col in colName)
            {
                countMissing = 0;
                int i = 6;
                while (i <= 7000)
                {

                    Microsoft.Office.Interop.Excel.Range range = (Microsoft.Office.Interop.Excel.Range)WsTrn.Cells[i, "A"];
                    // Only a null column A ends this scan; the other Check methods also stop on an
                    // empty string.
                    if (range.Value2 != null)
                    {
                        Microsoft.Office.Interop.Excel.Range range1 = (Microsoft.Office.Interop.Excel.Range)WsTrn.Cells[i, col];
                        if (range1.Value2 == null)
                        {
                            if (i == 6)
                            {
                                Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsTrn.Cells[5, col];
                                string attrName = range2.Value2.ToString().Trim();
                                if (!headerWritten)
                                {
                                    writer.Write("\r\n\r\nARFTRN");
                                    headerWritten = true;
                                }
                                writer.Write("\r\n    " + attrName);
                                writer.Write("\r\n       " + col + i);
                                countMissing++;
                            }
                            else
                            {
                                if (countMissing == 0)
                                {
                                    Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsTrn.Cells[5, col];
                                    string attrName = range2.Value2.ToString().Trim();
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFTRN");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n    " + attrName);
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                                else
                                {
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFTRN");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Same walk for ARFRPT, also limited at row 7000.
        /// </summary>
        private void CheckRpt(Worksheet WsRpt, StreamWriter writer)
        {
            bool headerWritten = false;
            int countMissing = 0;
            // Thirteen columns: B, C and the fixed-value columns filled by PasteRpt.
            string[] colName = new string[] { "B", "C", "E", "I", "J", "K", "L", "M", "N", "P", "R", "S", "T" };
            foreach (string col in colName)
            {
                countMissing = 0;
                int i = 6;
                while (i <= 7000)
                {

                    Microsoft.Office.Interop.Excel.Range range = (Microsoft.Office.Interop.Excel.Range)WsRpt.Cells[i, "A"];
                    if (range.Value2 != null && range.Value2 != string.Empty)
                    {
                        Microsoft.Office.Interop.Excel.Range range1 = (Microsoft.Office.Interop.Excel.Range)WsRpt.Cells[i, col];
                        if (range1.Value2 == null)
                        {
                            if (i == 6)
                            {
                                Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsRpt.Cells[5, col];
                                string attrName = range2.Value2.ToString().Trim();
                                if (!headerWritten)
                                {
                                    writer.Write("\r\n\r\nARFRPT");
                                    headerWritten = true;
                                }
                                writer.Write("\r\n    " + attrName);
                                writer.Write("\r\n       " + col + i);
                                countMissing++;
                            }
                            else
                            {
                                if (countMissing == 0)
                                {
                                    Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsRpt.Cells[5, col];
                                    string attrName = range2.Value2.ToString().Trim();
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFRPT");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n    " + attrName);
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                                else
                                {
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFRPT");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Same walk for ARFINP, over eleven columns up to row 1000; X, Z and AD are grid columns
        /// 23, 25 and 29 in PasteInp.
        /// </summary>
        private void CheckInp(Worksheet WsInp, StreamWriter writer)
        {
            bool headerWritten = false;
            int countMissing = 0;
            string[] colName = new string[] { "B", "C", "D", "E", "G", "H", "J", "L", "X", "Z", "AD" };
            foreach (string col in colName)
            {
                countMissing = 0;
                int i = 6;
                while (i <= 1000)
                {

                    Microsoft.Office.Interop.Excel.Range range = (Microsoft.Office.Interop.Excel.Range)WsInp.Cells[i, "A"];
                    if (range.Value2 != null && range.Value2 != string.Empty)
                    {
                        Microsoft.Office.Interop.Excel.Range range1 = (Microsoft.Office.Interop.Excel.Range)WsInp.Cells[i, col];
                        if (range1.Value2 == null)
                        {
                            if (i == 6)
                            {
                                Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsInp.Cells[5, col];
                                string attrName = range2.Value2.ToString().Trim();
                                if (!headerWritten)
                                {
                                    writer.Write("\r\n\r\nARFINP");
                                    headerWritten = true;
                                }
                                writer.Write("\r\n    " + attrName);
                                writer.Write("\r\n       " + col + i);
                                countMissing++;
                            }
                            else
                            {
                                if (countMissing == 0)
                                {
                                    Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsInp.Cells[5, col];
                                    string attrName = range2.Value2.ToString().Trim();
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFINP");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n    " + attrName);
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                                else
                                {
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFINP");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Same walk for ARFLPE, over ten columns up to row 1000; X and AB are grid columns 23 and
        /// 27 in PasteLpe.
        /// </summary>
        private void CheckLpe(Worksheet WsLpe, StreamWriter writer)
        {
            bool headerWritten = false;
            int countMissing = 0;
            string[] colName = new string[] { "B", "C", "D", "E", "G", "H", "J", "L", "X", "AB" };
            foreach (string col in colName)
            {
                countMissing = 0;
                int i = 6;
                while (i <= 1000)
                {

                    Microsoft.Office.Interop.Excel.Range range = (Microsoft.Office.Interop.Excel.Range)WsLpe.Cells[i, "A"];
                    if (range.Value2 != null && range.Value2 != string.Empty)
                    {
                        Microsoft.Office.Interop.Excel.Range range1 = (Microsoft.Office.Interop.Excel.Range)WsLpe.Cells[i, col];
                        if (range1.Value2 == null)
                        {
                            if (i == 6)
                            {
                                Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsLpe.Cells[5, col];
                                string attrName = range2.Value2.ToString().Trim();
                                if (!headerWritten)
                                {
                                    writer.Write("\r\n\r\nARFLPE");
                                    headerWritten = true;
                                }
                                writer.Write("\r\n    " + attrName);
                                writer.Write("\r\n       " + col + i);
                                countMissing++;
                            }
                            else
                            {
                                if (countMissing == 0)
                                {
                                    Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range)WsLpe.Cells[5, col];
                                    string attrName = range2.Value2.ToString().Trim();
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFLPE");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n    " + attrName);
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                                else
                                {
                                    if (!headerWritten)
                                    {
                                        writer.Write("\r\n\r\nARFLPE");
                                        headerWritten = true;
                                    }
                                    writer.Write("\r\n       " + col + i);
                                    countMissing++;
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Ends the Excel process started by ExtractBg_DoWork. Excel's main window handle is mapped
        /// to its owning process id, and only the Excel process with that id is killed, so other
        /// Excel windows the user has open keep running. The workbook is never closed first, so
        /// anything that must survive has to be saved before this runs.
        /// </summary>
        private void ExcelKiller(Microsoft.Office.Interop.Excel.ApplicationClass eobj)
        {
            // Hwnd is Excel's top-level window handle as an int, widened to IntPtr for the Win32
            // call.
            int hwnd = eobj.Application.Hwnd;
            uint processid;
            GetWindowThreadProcessId((IntPtr)hwnd, out processid);
            // GetProcessesByName matches the process name without .exe; the id comparison then
            // picks only the instance this run started.
            Process[] excelprocess = Process.GetProcessesByName("Excel");
            foreach (Process eprocess in excelprocess)
            {
                // Kill ends the process at once, with no save and no prompt; the extracted
                // workbook was saved earlier by SaveAs.
                if (eprocess.Id == (int)processid)
                    eprocess.Kill();
            }
        }

        private void ExtractBg_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // 200 is not a percentage. It is a hand-off signal from ExtractBg_DoWork, and UserState
            // then carries the saved workbook path. The form switches to the report panel, with
            // that workbook as source and the extract output folder as output. Every other value
            // must stay within 0–100, since ProgressBar.Value throws outside its range.
            if (e.ProgressPercentage == 200)
            {
                panel3.Visible = false;
                panel2.Visible = true;
                // Setting Text to the placeholder's display text selects it, so the user must pick
                // a report type again.
                CmbReportType.Text = "--Select--";
                TxtSourcePath.Text = e.UserState.ToString();
                // The report view's output folder becomes the extract output folder, where the
                // workbook was saved.
                TxtOutputPath.Text = TxtOutputExcelPath.Text;
                txtResult.Text = null;
            }
            else
            {
                progressBar2.Value = e.ProgressPercentage;
            }
           
        }

        private void txtNoOfReport_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
