namespace FIUReporting
{
    partial class FrmCreateXml
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            this.LnkLogout = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.label9 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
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
            this.progressBar1.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(this.progressBar1, "progressBar1");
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
            this.panel1.Controls.Add(this.LnkLogout);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Name = "panel1";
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
            this.panel4.Controls.Add(this.linkLabel1);
            this.panel4.Controls.Add(this.pictureBox2);
            this.panel4.Controls.Add(this.label6);
            this.panel4.Name = "panel4";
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
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.panel3);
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

        #endregion

        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox TxtOutputPath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button BtnGenerateOutput;
        private System.Windows.Forms.TextBox TxtSourcePath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox CmbReportType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button BtnBrowseOutput;
        private System.Windows.Forms.Button BtnBrowseSource;
        private System.ComponentModel.BackgroundWorker BGWorker;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.TextBox txtResult;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.LinkLabel LnkLogout;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox TxtOutputExcelPath;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.TextBox TxtClientExcel;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem extractToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iREPORTToolStripMenuItem;
        private System.ComponentModel.BackgroundWorker ExtractBg;
    }
}
