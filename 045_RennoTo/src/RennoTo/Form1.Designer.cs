using System;

namespace RennoTo
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonOpen;
        private System.Windows.Forms.Button buttonRunFif;
        private System.Windows.Forms.TextBox textBoxLog;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.CheckBox checkBoxScanNetWork;
        private System.Windows.Forms.Button buttonBackup;
        private System.Windows.Forms.ComboBox comboBoxAdapters;
        private System.Windows.Forms.TextBox textBoxFIF;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.GroupBox groupBoxCamera;
        private System.Windows.Forms.GroupBox groupBoxFIF;
        private System.Windows.Forms.Button buttonVersions;
        private System.Windows.Forms.CheckBox checkBoxForceGetHwType;
        private System.Windows.Forms.Button buttonGetFileList;
        private System.Windows.Forms.Button buttonGetCommandList;
        private System.Windows.Forms.Button buttonLog;
        private System.Windows.Forms.Label labelCurrentOp;
        private System.Windows.Forms.ProgressBar progressBarOverall;
        private System.Windows.Forms.Button buttonTest;
        private System.Windows.Forms.TextBox textBoxResource;
        private System.Windows.Forms.Label labelResourceValue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonCheckInstallation;
        #region Windows Form Designer generated code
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
            if (disposing)
            {
                ((IDisposable)_engine).Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.buttonOpen = new System.Windows.Forms.Button();
            this.buttonRunFif = new System.Windows.Forms.Button();
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.checkBoxScanNetWork = new System.Windows.Forms.CheckBox();
            this.buttonBackup = new System.Windows.Forms.Button();
            this.comboBoxAdapters = new System.Windows.Forms.ComboBox();
            this.textBoxFIF = new System.Windows.Forms.TextBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.groupBoxCamera = new System.Windows.Forms.GroupBox();
            this.buttonCheckInstallation = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.labelResourceValue = new System.Windows.Forms.Label();
            this.textBoxResource = new System.Windows.Forms.TextBox();
            this.buttonTest = new System.Windows.Forms.Button();
            this.checkBoxForceGetHwType = new System.Windows.Forms.CheckBox();
            this.buttonVersions = new System.Windows.Forms.Button();
            this.groupBoxFIF = new System.Windows.Forms.GroupBox();
            this.buttonLog = new System.Windows.Forms.Button();
            this.buttonGetFileList = new System.Windows.Forms.Button();
            this.buttonGetCommandList = new System.Windows.Forms.Button();
            this.labelCurrentOp = new System.Windows.Forms.Label();
            this.progressBarOverall = new System.Windows.Forms.ProgressBar();
            this.groupBoxCamera.SuspendLayout();
            this.groupBoxFIF.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(546, 15);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(60, 23);
            this.buttonOpen.TabIndex = 0;
            this.buttonOpen.Text = "Browse...";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.OpenClick);
            // 
            // buttonRunFif
            // 
            this.buttonRunFif.Enabled = false;
            this.buttonRunFif.Location = new System.Drawing.Point(612, 15);
            this.buttonRunFif.Name = "buttonRunFif";
            this.buttonRunFif.Size = new System.Drawing.Size(62, 23);
            this.buttonRunFif.TabIndex = 1;
            this.buttonRunFif.Text = "Run FIF";
            this.buttonRunFif.UseVisualStyleBackColor = true;
            this.buttonRunFif.Click += new System.EventHandler(this.RunFifClick);
            // 
            // textBoxLog
            // 
            this.textBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLog.Location = new System.Drawing.Point(12, 174);
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxLog.Size = new System.Drawing.Size(797, 340);
            this.textBoxLog.TabIndex = 2;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(12, 566);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(796, 19);
            this.progressBar1.TabIndex = 3;
            // 
            // checkBoxScanNetWork
            // 
            this.checkBoxScanNetWork.AutoSize = true;
            this.checkBoxScanNetWork.Location = new System.Drawing.Point(652, 21);
            this.checkBoxScanNetWork.Name = "checkBoxScanNetWork";
            this.checkBoxScanNetWork.Size = new System.Drawing.Size(92, 17);
            this.checkBoxScanNetWork.TabIndex = 4;
            this.checkBoxScanNetWork.Text = "Scan network";
            this.checkBoxScanNetWork.UseVisualStyleBackColor = true;
            this.checkBoxScanNetWork.CheckedChanged += new System.EventHandler(this.CheckBoxScanNetWorkCheckedChanged);
            // 
            // buttonBackup
            // 
            this.buttonBackup.Location = new System.Drawing.Point(546, 46);
            this.buttonBackup.Name = "buttonBackup";
            this.buttonBackup.Size = new System.Drawing.Size(100, 23);
            this.buttonBackup.TabIndex = 5;
            this.buttonBackup.Text = "Backup Camera";
            this.buttonBackup.UseVisualStyleBackColor = true;
            this.buttonBackup.Click += new System.EventHandler(this.ButtonBackupClick);
            // 
            // comboBoxAdapters
            // 
            this.comboBoxAdapters.FormattingEnabled = true;
            this.comboBoxAdapters.Location = new System.Drawing.Point(15, 19);
            this.comboBoxAdapters.Name = "comboBoxAdapters";
            this.comboBoxAdapters.Size = new System.Drawing.Size(525, 21);
            this.comboBoxAdapters.TabIndex = 7;
            this.comboBoxAdapters.SelectedIndexChanged += new System.EventHandler(this.ComboBoxAdaptersSelectedIndexChanged);
            // 
            // textBoxFIF
            // 
            this.textBoxFIF.Location = new System.Drawing.Point(15, 17);
            this.textBoxFIF.Name = "textBoxFIF";
            this.textBoxFIF.Size = new System.Drawing.Size(525, 20);
            this.textBoxFIF.TabIndex = 8;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(546, 17);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(100, 23);
            this.buttonRefresh.TabIndex = 9;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefreshClick);
            // 
            // groupBoxCamera
            // 
            this.groupBoxCamera.Controls.Add(this.buttonCheckInstallation);
            this.groupBoxCamera.Controls.Add(this.label1);
            this.groupBoxCamera.Controls.Add(this.labelResourceValue);
            this.groupBoxCamera.Controls.Add(this.textBoxResource);
            this.groupBoxCamera.Controls.Add(this.buttonTest);
            this.groupBoxCamera.Controls.Add(this.checkBoxForceGetHwType);
            this.groupBoxCamera.Controls.Add(this.buttonVersions);
            this.groupBoxCamera.Controls.Add(this.buttonRefresh);
            this.groupBoxCamera.Controls.Add(this.buttonBackup);
            this.groupBoxCamera.Controls.Add(this.comboBoxAdapters);
            this.groupBoxCamera.Controls.Add(this.checkBoxScanNetWork);
            this.groupBoxCamera.Location = new System.Drawing.Point(12, 11);
            this.groupBoxCamera.Name = "groupBoxCamera";
            this.groupBoxCamera.Size = new System.Drawing.Size(797, 104);
            this.groupBoxCamera.TabIndex = 10;
            this.groupBoxCamera.TabStop = false;
            this.groupBoxCamera.Text = "Camera";
            // 
            // buttonCheckInstallation
            // 
            this.buttonCheckInstallation.Location = new System.Drawing.Point(652, 45);
            this.buttonCheckInstallation.Name = "buttonCheckInstallation";
            this.buttonCheckInstallation.Size = new System.Drawing.Size(98, 23);
            this.buttonCheckInstallation.TabIndex = 19;
            this.buttonCheckInstallation.Text = "Check installation";
            this.buttonCheckInstallation.UseVisualStyleBackColor = true;
            this.buttonCheckInstallation.Click += new System.EventHandler(this.buttonCheckInstallation_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 51);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 18;
            this.label1.Tag = ":/>rls ";
            // 
            // labelResourceValue
            // 
            this.labelResourceValue.AutoSize = true;
            this.labelResourceValue.Location = new System.Drawing.Point(13, 69);
            this.labelResourceValue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelResourceValue.Name = "labelResourceValue";
            this.labelResourceValue.Size = new System.Drawing.Size(0, 13);
            this.labelResourceValue.TabIndex = 17;
            // 
            // textBoxResource
            // 
            this.textBoxResource.Location = new System.Drawing.Point(43, 49);
            this.textBoxResource.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxResource.Name = "textBoxResource";
            this.textBoxResource.Size = new System.Drawing.Size(215, 20);
            this.textBoxResource.TabIndex = 16;
            this.textBoxResource.TextChanged += new System.EventHandler(this.OnResourceCommandChanged);
            // 
            // buttonTest
            // 
            this.buttonTest.Location = new System.Drawing.Point(261, 47);
            this.buttonTest.Margin = new System.Windows.Forms.Padding(2);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(81, 21);
            this.buttonTest.TabIndex = 15;
            this.buttonTest.Text = "Get resource";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Click += new System.EventHandler(this.ButtonResourceClick);
            // 
            // checkBoxForceGetHwType
            // 
            this.checkBoxForceGetHwType.AutoSize = true;
            this.checkBoxForceGetHwType.Location = new System.Drawing.Point(652, 79);
            this.checkBoxForceGetHwType.Name = "checkBoxForceGetHwType";
            this.checkBoxForceGetHwType.Size = new System.Drawing.Size(133, 17);
            this.checkBoxForceGetHwType.TabIndex = 11;
            this.checkBoxForceGetHwType.Text = "Force GetHwType.exe";
            this.checkBoxForceGetHwType.UseVisualStyleBackColor = true;
            this.checkBoxForceGetHwType.CheckedChanged += new System.EventHandler(this.CheckBoxForceGetHwTypeCheckedChanged);
            // 
            // buttonVersions
            // 
            this.buttonVersions.Location = new System.Drawing.Point(546, 75);
            this.buttonVersions.Name = "buttonVersions";
            this.buttonVersions.Size = new System.Drawing.Size(100, 23);
            this.buttonVersions.TabIndex = 10;
            this.buttonVersions.Text = "Get Versions";
            this.buttonVersions.UseVisualStyleBackColor = true;
            this.buttonVersions.Click += new System.EventHandler(this.ButtonVersionsClick);
            // 
            // groupBoxFIF
            // 
            this.groupBoxFIF.Controls.Add(this.buttonLog);
            this.groupBoxFIF.Controls.Add(this.buttonGetFileList);
            this.groupBoxFIF.Controls.Add(this.buttonGetCommandList);
            this.groupBoxFIF.Controls.Add(this.textBoxFIF);
            this.groupBoxFIF.Controls.Add(this.buttonOpen);
            this.groupBoxFIF.Controls.Add(this.buttonRunFif);
            this.groupBoxFIF.Location = new System.Drawing.Point(12, 121);
            this.groupBoxFIF.Name = "groupBoxFIF";
            this.groupBoxFIF.Size = new System.Drawing.Size(797, 47);
            this.groupBoxFIF.TabIndex = 11;
            this.groupBoxFIF.TabStop = false;
            this.groupBoxFIF.Text = "FIF";
            // 
            // buttonLog
            // 
            this.buttonLog.Location = new System.Drawing.Point(778, 15);
            this.buttonLog.Name = "buttonLog";
            this.buttonLog.Size = new System.Drawing.Size(19, 23);
            this.buttonLog.TabIndex = 11;
            this.buttonLog.Text = "Log";
            this.buttonLog.UseVisualStyleBackColor = true;
            this.buttonLog.Click += new System.EventHandler(this.buttonLog_Click);
            // 
            // buttonGetFileList
            // 
            this.buttonGetFileList.Enabled = false;
            this.buttonGetFileList.Location = new System.Drawing.Point(729, 15);
            this.buttonGetFileList.Name = "buttonGetFileList";
            this.buttonGetFileList.Size = new System.Drawing.Size(43, 23);
            this.buttonGetFileList.TabIndex = 10;
            this.buttonGetFileList.Text = "Files";
            this.buttonGetFileList.UseVisualStyleBackColor = true;
            this.buttonGetFileList.Click += new System.EventHandler(this.ButtonGetFileListClick);
            // 
            // buttonGetCommandList
            // 
            this.buttonGetCommandList.Enabled = false;
            this.buttonGetCommandList.Location = new System.Drawing.Point(680, 15);
            this.buttonGetCommandList.Name = "buttonGetCommandList";
            this.buttonGetCommandList.Size = new System.Drawing.Size(43, 23);
            this.buttonGetCommandList.TabIndex = 9;
            this.buttonGetCommandList.Text = "CMD";
            this.buttonGetCommandList.UseVisualStyleBackColor = true;
            this.buttonGetCommandList.Click += new System.EventHandler(this.ButtonGetCommandListClick);
            // 
            // labelCurrentOp
            // 
            this.labelCurrentOp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCurrentOp.AutoSize = true;
            this.labelCurrentOp.Location = new System.Drawing.Point(10, 516);
            this.labelCurrentOp.Name = "labelCurrentOp";
            this.labelCurrentOp.Size = new System.Drawing.Size(214, 13);
            this.labelCurrentOp.TabIndex = 12;
            this.labelCurrentOp.Text = "---------------------------------------------------------------------";
            // 
            // progressBarOverall
            // 
            this.progressBarOverall.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarOverall.Location = new System.Drawing.Point(12, 539);
            this.progressBarOverall.Margin = new System.Windows.Forms.Padding(2);
            this.progressBarOverall.Name = "progressBarOverall";
            this.progressBarOverall.Size = new System.Drawing.Size(796, 22);
            this.progressBarOverall.TabIndex = 13;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(821, 597);
            this.Controls.Add(this.progressBarOverall);
            this.Controls.Add(this.labelCurrentOp);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.textBoxLog);
            this.Controls.Add(this.groupBoxCamera);
            this.Controls.Add(this.groupBoxFIF);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "VALVOBEX Install 2";
            this.groupBoxCamera.ResumeLayout(false);
            this.groupBoxCamera.PerformLayout();
            this.groupBoxFIF.ResumeLayout(false);
            this.groupBoxFIF.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
