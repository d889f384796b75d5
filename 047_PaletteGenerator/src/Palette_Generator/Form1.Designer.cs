namespace Palette_Generator
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            // Minimizes flickering when updating controls.
            get
            {
                System.Windows.Forms.CreateParams Params = base.CreateParams;
                Params.ExStyle |= 0x02000000;   // Turn on WS_EX_COMPOSITED
                return Params;
            }
        }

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.label1 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.pbGenerate = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ImportPaletteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importPaletteFromImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.graphEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mSXAlignerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadImageAsRadiometricToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveImageAsJPEGToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageAsPNGToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageAsBMPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageAsRadiometricJPEGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.autoScaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.supportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.documentationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadsAndUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.repportIssueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.inputValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.color = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cbAutoSort = new System.Windows.Forms.CheckBox();
            this.pbSortParameters = new System.Windows.Forms.Button();
            this.cmsImageRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveImageAsJPEGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageAsPNGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageAsBNPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageAsRadiometricJPEGToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.cbAutoSpacing = new System.Windows.Forms.CheckBox();
            this.pbInvertPalette = new System.Windows.Forms.Button();
            this.txtShaderIsoterm1 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtShaderIsoterm2 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtShaderSpare1 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtShaderMarker = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtShaderUnderflow = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtShaderOverflow = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbOpen = new System.Windows.Forms.ToolStripButton();
            this.tsbSave = new System.Windows.Forms.ToolStripButton();
            this.tsbOpenImage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbUndo = new System.Windows.Forms.ToolStripButton();
            this.tsbRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbGraphEditor = new System.Windows.Forms.ToolStripButton();
            this.tslImageMode = new System.Windows.Forms.ToolStripLabel();
            this.tscbImageMode = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tstbAdjustAmount = new Palette_Generator.ToolStripTraceBarItem();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.tscbImageScalingMode = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.gbImageSettings = new System.Windows.Forms.GroupBox();
            this.tbLowerTemp = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.tbUpperTemp = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.pbColorBar = new System.Windows.Forms.PictureBox();
            this.pbThermalImage = new System.Windows.Forms.PictureBox();
            this.gbMsxAligner = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.rb10X = new System.Windows.Forms.RadioButton();
            this.rb5X = new System.Windows.Forms.RadioButton();
            this.rb2X = new System.Windows.Forms.RadioButton();
            this.rb1X = new System.Windows.Forms.RadioButton();
            this.pbPanDown = new System.Windows.Forms.Button();
            this.pbPanUp = new System.Windows.Forms.Button();
            this.pbPanRight = new System.Windows.Forms.Button();
            this.pbPanLeft = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.cmsImageRightClick.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.gbImageSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbColorBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbThermalImage)).BeginInit();
            this.gbMsxAligner.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1035, 735);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(1086, 732);
            this.txtName.Margin = new System.Windows.Forms.Padding(2);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(128, 22);
            this.txtName.TabIndex = 1;
            // 
            // pbGenerate
            // 
            this.pbGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbGenerate.Location = new System.Drawing.Point(1038, 760);
            this.pbGenerate.Margin = new System.Windows.Forms.Padding(2);
            this.pbGenerate.Name = "pbGenerate";
            this.pbGenerate.Size = new System.Drawing.Size(178, 30);
            this.pbGenerate.TabIndex = 2;
            this.pbGenerate.Text = "Generate Palette";
            this.pbGenerate.UseVisualStyleBackColor = true;
            this.pbGenerate.Click += new System.EventHandler(this.pbGenerate_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolStripMenuItem2,
            this.imageToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1232, 28);
            this.menuStrip1.TabIndex = 4;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.loadToolStripMenuItem,
            this.toolStripSeparator4,
            this.ImportPaletteToolStripMenuItem,
            this.importPaletteFromImageToolStripMenuItem,
            this.fileToolStripSeparator,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(44, 24);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newToolStripMenuItem.Image")));
            this.newToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeyDisplayString = " Ctrl+N";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(266, 30);
            this.newToolStripMenuItem.Text = "New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = global::Palette_Generator.Properties.Resources.Save_alpha;
            this.saveToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeyDisplayString = " Ctrl+S";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(266, 30);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+Shift+S";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(266, 30);
            this.saveAsToolStripMenuItem.Text = "Save As";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.Image = global::Palette_Generator.Properties.Resources.Open_alpha;
            this.loadToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+O";
            this.loadToolStripMenuItem.Size = new System.Drawing.Size(266, 30);
            this.loadToolStripMenuItem.Text = "Open";
            this.loadToolStripMenuItem.Click += new System.EventHandler(this.loadToolStripMenuItem1_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(263, 6);
            // 
            // ImportPaletteToolStripMenuItem
            // 
            this.ImportPaletteToolStripMenuItem.Name = "ImportPaletteToolStripMenuItem";
            this.ImportPaletteToolStripMenuItem.Size = new System.Drawing.Size(266, 30);
            this.ImportPaletteToolStripMenuItem.Text = "Import VALVOBEX Palette (.pal)";
            this.ImportPaletteToolStripMenuItem.Click += new System.EventHandler(this.ImportPaletteToolStripMenuItem_Click);
            // 
            // importPaletteFromImageToolStripMenuItem
            // 
            this.importPaletteFromImageToolStripMenuItem.Name = "importPaletteFromImageToolStripMenuItem";
            this.importPaletteFromImageToolStripMenuItem.Size = new System.Drawing.Size(266, 30);
            this.importPaletteFromImageToolStripMenuItem.Text = "Import palette from image";
            this.importPaletteFromImageToolStripMenuItem.Click += new System.EventHandler(this.importPaletteFromImageToolStripMenuItem_Click);
            // 
            // fileToolStripSeparator
            // 
            this.fileToolStripSeparator.Name = "fileToolStripSeparator";
            this.fileToolStripSeparator.Size = new System.Drawing.Size(263, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeyDisplayString = "Alt+F4";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(266, 30);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.redoToolStripMenuItem,
            this.toolStripSeparator8,
            this.graphEditorToolStripMenuItem,
            this.mSXAlignerToolStripMenuItem});
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(47, 24);
            this.toolStripMenuItem2.Text = "Edit";
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Image = global::Palette_Generator.Properties.Resources.Undo_alpha;
            this.undoToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + Z";
            this.undoToolStripMenuItem.Size = new System.Drawing.Size(224, 30);
            this.undoToolStripMenuItem.Text = "Undo";
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // redoToolStripMenuItem
            // 
            this.redoToolStripMenuItem.Image = global::Palette_Generator.Properties.Resources.Redo_alpha;
            this.redoToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            this.redoToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + Y";
            this.redoToolStripMenuItem.Size = new System.Drawing.Size(224, 30);
            this.redoToolStripMenuItem.Text = "Redo";
            this.redoToolStripMenuItem.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(221, 6);
            // 
            // graphEditorToolStripMenuItem
            // 
            this.graphEditorToolStripMenuItem.Image = global::Palette_Generator.Properties.Resources.Graph_white;
            this.graphEditorToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.graphEditorToolStripMenuItem.Name = "graphEditorToolStripMenuItem";
            this.graphEditorToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+G";
            this.graphEditorToolStripMenuItem.Size = new System.Drawing.Size(224, 30);
            this.graphEditorToolStripMenuItem.Text = "Graph Editor";
            this.graphEditorToolStripMenuItem.Click += new System.EventHandler(this.graphEditorToolStripMenuItem_Click);
            // 
            // mSXAlignerToolStripMenuItem
            // 
            this.mSXAlignerToolStripMenuItem.Name = "mSXAlignerToolStripMenuItem";
            this.mSXAlignerToolStripMenuItem.Size = new System.Drawing.Size(224, 30);
            this.mSXAlignerToolStripMenuItem.Text = "MSX Aligner";
            this.mSXAlignerToolStripMenuItem.Visible = false;
            this.mSXAlignerToolStripMenuItem.Click += new System.EventHandler(this.mSXAlignerToolStripMenuItem_Click);
            // 
            // imageToolStripMenuItem
            // 
            this.imageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadCSVToolStripMenuItem,
            this.loadImageAsRadiometricToolStripMenuItem,
            this.toolStripMenuItem1,
            this.toolStripSeparator1,
            this.saveImageAsJPEGToolStripMenuItem1,
            this.saveImageAsPNGToolStripMenuItem1,
            this.saveImageAsBMPToolStripMenuItem,
            this.saveImageAsRadiometricJPEGToolStripMenuItem,
            this.toolStripSeparator3,
            this.autoScaleToolStripMenuItem});
            this.imageToolStripMenuItem.Name = "imageToolStripMenuItem";
            this.imageToolStripMenuItem.Size = new System.Drawing.Size(63, 24);
            this.imageToolStripMenuItem.Text = "Image";
            // 
            // loadCSVToolStripMenuItem
            // 
            this.loadCSVToolStripMenuItem.Name = "loadCSVToolStripMenuItem";
            this.loadCSVToolStripMenuItem.Size = new System.Drawing.Size(396, 30);
            this.loadCSVToolStripMenuItem.Text = "Load CSV";
            this.loadCSVToolStripMenuItem.Click += new System.EventHandler(this.loadCSVToolStripMenuItem_Click);
            // 
            // loadImageAsRadiometricToolStripMenuItem
            // 
            this.loadImageAsRadiometricToolStripMenuItem.Name = "loadImageAsRadiometricToolStripMenuItem";
            this.loadImageAsRadiometricToolStripMenuItem.Size = new System.Drawing.Size(396, 30);
            this.loadImageAsRadiometricToolStripMenuItem.Text = "Load image as Radiometric";
            this.loadImageAsRadiometricToolStripMenuItem.Visible = false;
            this.loadImageAsRadiometricToolStripMenuItem.Click += new System.EventHandler(this.loadImageAsRadiometricToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem1.Image")));
            this.toolStripMenuItem1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control)));
            this.toolStripMenuItem1.Size = new System.Drawing.Size(396, 30);
            this.toolStripMenuItem1.Text = "Open Image";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.LoadRadiometricJPEGToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(393, 6);
            // 
            // saveImageAsJPEGToolStripMenuItem1
            // 
            this.saveImageAsJPEGToolStripMenuItem1.Name = "saveImageAsJPEGToolStripMenuItem1";
            this.saveImageAsJPEGToolStripMenuItem1.Size = new System.Drawing.Size(396, 30);
            this.saveImageAsJPEGToolStripMenuItem1.Text = "Save image As JPEG";
            this.saveImageAsJPEGToolStripMenuItem1.Click += new System.EventHandler(this.saveImageAsJPEGToolStripMenuItem1_Click);
            // 
            // saveImageAsPNGToolStripMenuItem1
            // 
            this.saveImageAsPNGToolStripMenuItem1.Name = "saveImageAsPNGToolStripMenuItem1";
            this.saveImageAsPNGToolStripMenuItem1.Size = new System.Drawing.Size(396, 30);
            this.saveImageAsPNGToolStripMenuItem1.Text = "Save image As PNG";
            this.saveImageAsPNGToolStripMenuItem1.Click += new System.EventHandler(this.saveImageAsPNGToolStripMenuItem1_Click);
            // 
            // saveImageAsBMPToolStripMenuItem
            // 
            this.saveImageAsBMPToolStripMenuItem.Name = "saveImageAsBMPToolStripMenuItem";
            this.saveImageAsBMPToolStripMenuItem.Size = new System.Drawing.Size(396, 30);
            this.saveImageAsBMPToolStripMenuItem.Text = "Save image As BMP";
            this.saveImageAsBMPToolStripMenuItem.Click += new System.EventHandler(this.saveImageAsBMPToolStripMenuItem_Click_1);
            // 
            // saveImageAsRadiometricJPEGToolStripMenuItem
            // 
            this.saveImageAsRadiometricJPEGToolStripMenuItem.Name = "saveImageAsRadiometricJPEGToolStripMenuItem";
            this.saveImageAsRadiometricJPEGToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.Control)));
            this.saveImageAsRadiometricJPEGToolStripMenuItem.Size = new System.Drawing.Size(396, 30);
            this.saveImageAsRadiometricJPEGToolStripMenuItem.Text = "Save image As Radiometric JPEG";
            this.saveImageAsRadiometricJPEGToolStripMenuItem.Click += new System.EventHandler(this.saveImageAsRadiometricJPEGToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(393, 6);
            // 
            // autoScaleToolStripMenuItem
            // 
            this.autoScaleToolStripMenuItem.Name = "autoScaleToolStripMenuItem";
            this.autoScaleToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.T | System.Windows.Forms.Keys.Control)));
            this.autoScaleToolStripMenuItem.Size = new System.Drawing.Size(396, 30);
            this.autoScaleToolStripMenuItem.Text = "Auto Scale";
            this.autoScaleToolStripMenuItem.Click += new System.EventHandler(this.autoScaleToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem1,
            this.settingsToolStripMenuItem,
            this.toolStripSeparator5,
            this.supportToolStripMenuItem,
            this.documentationToolStripMenuItem,
            this.downloadsAndUpdatesToolStripMenuItem,
            this.repportIssueToolStripMenuItem});
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(62, 24);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem1
            // 
            this.aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
            this.aboutToolStripMenuItem1.Size = new System.Drawing.Size(245, 26);
            this.aboutToolStripMenuItem1.Text = "About";
            this.aboutToolStripMenuItem1.Click += new System.EventHandler(this.aboutToolStripMenuItem1_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(245, 26);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(242, 6);
            // 
            // supportToolStripMenuItem
            // 
            this.supportToolStripMenuItem.Name = "supportToolStripMenuItem";
            this.supportToolStripMenuItem.Size = new System.Drawing.Size(245, 26);
            this.supportToolStripMenuItem.Text = "Support";
            this.supportToolStripMenuItem.Click += new System.EventHandler(this.supportToolStripMenuItem_Click);
            // 
            // documentationToolStripMenuItem
            // 
            this.documentationToolStripMenuItem.Name = "documentationToolStripMenuItem";
            this.documentationToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.documentationToolStripMenuItem.Size = new System.Drawing.Size(245, 26);
            this.documentationToolStripMenuItem.Text = "Documentation";
            this.documentationToolStripMenuItem.Click += new System.EventHandler(this.documentationToolStripMenuItem_Click);
            // 
            // downloadsAndUpdatesToolStripMenuItem
            // 
            this.downloadsAndUpdatesToolStripMenuItem.Name = "downloadsAndUpdatesToolStripMenuItem";
            this.downloadsAndUpdatesToolStripMenuItem.Size = new System.Drawing.Size(245, 26);
            this.downloadsAndUpdatesToolStripMenuItem.Text = "Downloads and updates";
            this.downloadsAndUpdatesToolStripMenuItem.Click += new System.EventHandler(this.downloadsAndUpdatesToolStripMenuItem_Click);
            // 
            // repportIssueToolStripMenuItem
            // 
            this.repportIssueToolStripMenuItem.Name = "repportIssueToolStripMenuItem";
            this.repportIssueToolStripMenuItem.Size = new System.Drawing.Size(245, 26);
            this.repportIssueToolStripMenuItem.Text = "Report issue";
            this.repportIssueToolStripMenuItem.Click += new System.EventHandler(this.repportIssueToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Location = new System.Drawing.Point(0, 824);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1232, 22);
            this.statusStrip1.TabIndex = 5;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(880, 68);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 17);
            this.label2.TabIndex = 7;
            this.label2.Text = "Warm";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(882, 688);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 17);
            this.label3.TabIndex = 8;
            this.label3.Text = "Cold";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowDrop = true;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.inputValue,
            this.color});
            this.dataGridView.Location = new System.Drawing.Point(934, 91);
            this.dataGridView.Margin = new System.Windows.Forms.Padding(2);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersWidth = 30;
            this.dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView.RowTemplate.Height = 24;
            this.dataGridView.Size = new System.Drawing.Size(281, 523);
            this.dataGridView.TabIndex = 9;
            // 
            // inputValue
            // 
            this.inputValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.inputValue.HeaderText = "Input";
            this.inputValue.Name = "inputValue";
            this.inputValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.inputValue.Width = 68;
            // 
            // color
            // 
            this.color.HeaderText = "Color";
            this.color.Name = "color";
            this.color.ReadOnly = true;
            this.color.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.color.Width = 70;
            // 
            // cbAutoSort
            // 
            this.cbAutoSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAutoSort.AutoSize = true;
            this.cbAutoSort.Location = new System.Drawing.Point(934, 627);
            this.cbAutoSort.Margin = new System.Windows.Forms.Padding(2);
            this.cbAutoSort.Name = "cbAutoSort";
            this.cbAutoSort.Size = new System.Drawing.Size(89, 21);
            this.cbAutoSort.TabIndex = 10;
            this.cbAutoSort.Text = "Auto Sort";
            this.cbAutoSort.UseVisualStyleBackColor = true;
            this.cbAutoSort.CheckedChanged += new System.EventHandler(this.cbAutoSort_CheckedChanged);
            // 
            // pbSortParameters
            // 
            this.pbSortParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbSortParameters.Location = new System.Drawing.Point(1052, 619);
            this.pbSortParameters.Margin = new System.Windows.Forms.Padding(2);
            this.pbSortParameters.Name = "pbSortParameters";
            this.pbSortParameters.Size = new System.Drawing.Size(165, 30);
            this.pbSortParameters.TabIndex = 11;
            this.pbSortParameters.Text = "Sort Parameters";
            this.pbSortParameters.UseVisualStyleBackColor = true;
            this.pbSortParameters.Click += new System.EventHandler(this.pbSortParameters_Click);
            // 
            // cmsImageRightClick
            // 
            this.cmsImageRightClick.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsImageRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveImageAsJPEGToolStripMenuItem,
            this.saveImageAsPNGToolStripMenuItem,
            this.saveImageAsBNPToolStripMenuItem,
            this.saveImageAsRadiometricJPEGToolStripMenuItem1});
            this.cmsImageRightClick.Name = "cmsImageRightClick";
            this.cmsImageRightClick.Size = new System.Drawing.Size(296, 100);
            // 
            // saveImageAsJPEGToolStripMenuItem
            // 
            this.saveImageAsJPEGToolStripMenuItem.Name = "saveImageAsJPEGToolStripMenuItem";
            this.saveImageAsJPEGToolStripMenuItem.Size = new System.Drawing.Size(295, 24);
            this.saveImageAsJPEGToolStripMenuItem.Text = "Save image As JPEG";
            this.saveImageAsJPEGToolStripMenuItem.Click += new System.EventHandler(this.saveImageAsJPEGToolStripMenuItem_Click);
            // 
            // saveImageAsPNGToolStripMenuItem
            // 
            this.saveImageAsPNGToolStripMenuItem.Name = "saveImageAsPNGToolStripMenuItem";
            this.saveImageAsPNGToolStripMenuItem.Size = new System.Drawing.Size(295, 24);
            this.saveImageAsPNGToolStripMenuItem.Text = "Save image As PNG";
            this.saveImageAsPNGToolStripMenuItem.Click += new System.EventHandler(this.saveImageAsPNGToolStripMenuItem_Click);
            // 
            // saveImageAsBNPToolStripMenuItem
            // 
            this.saveImageAsBNPToolStripMenuItem.Name = "saveImageAsBNPToolStripMenuItem";
            this.saveImageAsBNPToolStripMenuItem.Size = new System.Drawing.Size(295, 24);
            this.saveImageAsBNPToolStripMenuItem.Text = "Save image As BMP";
            this.saveImageAsBNPToolStripMenuItem.Click += new System.EventHandler(this.saveImageAsBMPToolStripMenuItem_Click);
            // 
            // saveImageAsRadiometricJPEGToolStripMenuItem1
            // 
            this.saveImageAsRadiometricJPEGToolStripMenuItem1.Name = "saveImageAsRadiometricJPEGToolStripMenuItem1";
            this.saveImageAsRadiometricJPEGToolStripMenuItem1.Size = new System.Drawing.Size(295, 24);
            this.saveImageAsRadiometricJPEGToolStripMenuItem1.Text = "Save image As Radiometric JPEG";
            this.saveImageAsRadiometricJPEGToolStripMenuItem1.Click += new System.EventHandler(this.saveImageAsRadiometricJPEGToolStripMenuItem_Click);
            // 
            // cbAutoSpacing
            // 
            this.cbAutoSpacing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAutoSpacing.AutoSize = true;
            this.cbAutoSpacing.Location = new System.Drawing.Point(934, 662);
            this.cbAutoSpacing.Margin = new System.Windows.Forms.Padding(2);
            this.cbAutoSpacing.Name = "cbAutoSpacing";
            this.cbAutoSpacing.Size = new System.Drawing.Size(114, 21);
            this.cbAutoSpacing.TabIndex = 12;
            this.cbAutoSpacing.Text = "Auto Spacing";
            this.cbAutoSpacing.UseVisualStyleBackColor = true;
            // 
            // pbInvertPalette
            // 
            this.pbInvertPalette.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbInvertPalette.Location = new System.Drawing.Point(1051, 656);
            this.pbInvertPalette.Margin = new System.Windows.Forms.Padding(2);
            this.pbInvertPalette.Name = "pbInvertPalette";
            this.pbInvertPalette.Size = new System.Drawing.Size(165, 30);
            this.pbInvertPalette.TabIndex = 13;
            this.pbInvertPalette.Text = "Invert Palette";
            this.pbInvertPalette.UseVisualStyleBackColor = true;
            this.pbInvertPalette.Click += new System.EventHandler(this.pbInvertPalette_Click);
            // 
            // txtShaderIsoterm1
            // 
            this.txtShaderIsoterm1.Location = new System.Drawing.Point(108, 24);
            this.txtShaderIsoterm1.Margin = new System.Windows.Forms.Padding(2);
            this.txtShaderIsoterm1.Name = "txtShaderIsoterm1";
            this.txtShaderIsoterm1.ReadOnly = true;
            this.txtShaderIsoterm1.Size = new System.Drawing.Size(44, 22);
            this.txtShaderIsoterm1.TabIndex = 15;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(28, 28);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(74, 17);
            this.label4.TabIndex = 14;
            this.label4.Text = "Isotherm 1";
            // 
            // txtShaderIsoterm2
            // 
            this.txtShaderIsoterm2.Location = new System.Drawing.Point(108, 56);
            this.txtShaderIsoterm2.Margin = new System.Windows.Forms.Padding(2);
            this.txtShaderIsoterm2.Name = "txtShaderIsoterm2";
            this.txtShaderIsoterm2.ReadOnly = true;
            this.txtShaderIsoterm2.Size = new System.Drawing.Size(44, 22);
            this.txtShaderIsoterm2.TabIndex = 17;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(28, 59);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(74, 17);
            this.label5.TabIndex = 16;
            this.label5.Text = "Isotherm 2";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.txtShaderSpare1);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.txtShaderMarker);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.txtShaderUnderflow);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.txtShaderOverflow);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.txtShaderIsoterm2);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.txtShaderIsoterm1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(12, 715);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(478, 86);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Special Shades";
            // 
            // txtShaderSpare1
            // 
            this.txtShaderSpare1.Location = new System.Drawing.Point(411, 56);
            this.txtShaderSpare1.Margin = new System.Windows.Forms.Padding(2);
            this.txtShaderSpare1.Name = "txtShaderSpare1";
            this.txtShaderSpare1.ReadOnly = true;
            this.txtShaderSpare1.Size = new System.Drawing.Size(44, 22);
            this.txtShaderSpare1.TabIndex = 25;
            this.txtShaderSpare1.Visible = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(331, 59);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(46, 17);
            this.label8.TabIndex = 24;
            this.label8.Text = "Spare";
            this.label8.Visible = false;
            // 
            // txtShaderMarker
            // 
            this.txtShaderMarker.Location = new System.Drawing.Point(411, 24);
            this.txtShaderMarker.Margin = new System.Windows.Forms.Padding(2);
            this.txtShaderMarker.Name = "txtShaderMarker";
            this.txtShaderMarker.ReadOnly = true;
            this.txtShaderMarker.Size = new System.Drawing.Size(44, 22);
            this.txtShaderMarker.TabIndex = 23;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(331, 28);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(52, 17);
            this.label9.TabIndex = 22;
            this.label9.Text = "Marker";
            // 
            // txtShaderUnderflow
            // 
            this.txtShaderUnderflow.Location = new System.Drawing.Point(254, 56);
            this.txtShaderUnderflow.Margin = new System.Windows.Forms.Padding(2);
            this.txtShaderUnderflow.Name = "txtShaderUnderflow";
            this.txtShaderUnderflow.ReadOnly = true;
            this.txtShaderUnderflow.Size = new System.Drawing.Size(44, 22);
            this.txtShaderUnderflow.TabIndex = 21;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(174, 59);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(71, 17);
            this.label6.TabIndex = 20;
            this.label6.Text = "Underflow";
            // 
            // txtShaderOverflow
            // 
            this.txtShaderOverflow.Location = new System.Drawing.Point(254, 24);
            this.txtShaderOverflow.Margin = new System.Windows.Forms.Padding(2);
            this.txtShaderOverflow.Name = "txtShaderOverflow";
            this.txtShaderOverflow.ReadOnly = true;
            this.txtShaderOverflow.Size = new System.Drawing.Size(44, 22);
            this.txtShaderOverflow.TabIndex = 19;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(174, 28);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(63, 17);
            this.label7.TabIndex = 18;
            this.label7.Text = "Overflow";
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbOpen,
            this.tsbSave,
            this.tsbOpenImage,
            this.toolStripSeparator6,
            this.tsbUndo,
            this.tsbRedo,
            this.toolStripSeparator7,
            this.tsbGraphEditor,
            this.tslImageMode,
            this.tscbImageMode,
            this.toolStripLabel1,
            this.tstbAdjustAmount,
            this.toolStripLabel2,
            this.tscbImageScalingMode,
            this.toolStripSeparator2});
            this.toolStrip1.Location = new System.Drawing.Point(0, 28);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1232, 37);
            this.toolStrip1.TabIndex = 19;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbNew
            // 
            this.tsbNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbNew.Image = ((System.Drawing.Image)(resources.GetObject("tsbNew.Image")));
            this.tsbNew.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Size = new System.Drawing.Size(28, 34);
            this.tsbNew.Text = "toolStripButton5";
            this.tsbNew.ToolTipText = "New Palette (Ctrl+N)";
            this.tsbNew.Click += new System.EventHandler(this.tsbNew_Click);
            // 
            // tsbOpen
            // 
            this.tsbOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbOpen.Image = ((System.Drawing.Image)(resources.GetObject("tsbOpen.Image")));
            this.tsbOpen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOpen.Name = "tsbOpen";
            this.tsbOpen.Size = new System.Drawing.Size(28, 34);
            this.tsbOpen.Text = "toolStripButton2";
            this.tsbOpen.ToolTipText = "Open Palette (Ctrl+O)";
            this.tsbOpen.Click += new System.EventHandler(this.tsbOpen_Click);
            // 
            // tsbSave
            // 
            this.tsbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbSave.Image")));
            this.tsbSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSave.Name = "tsbSave";
            this.tsbSave.Size = new System.Drawing.Size(28, 34);
            this.tsbSave.Text = "toolStripButton4";
            this.tsbSave.ToolTipText = "Save Palette (Ctrl+S)";
            this.tsbSave.Click += new System.EventHandler(this.tsbSave_Click);
            // 
            // tsbOpenImage
            // 
            this.tsbOpenImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbOpenImage.Image = ((System.Drawing.Image)(resources.GetObject("tsbOpenImage.Image")));
            this.tsbOpenImage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOpenImage.Name = "tsbOpenImage";
            this.tsbOpenImage.Size = new System.Drawing.Size(24, 34);
            this.tsbOpenImage.Text = "OpenImage";
            this.tsbOpenImage.ToolTipText = "Open Image";
            this.tsbOpenImage.Click += new System.EventHandler(this.tsbOpenImage_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 37);
            // 
            // tsbUndo
            // 
            this.tsbUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbUndo.Image = ((System.Drawing.Image)(resources.GetObject("tsbUndo.Image")));
            this.tsbUndo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbUndo.Name = "tsbUndo";
            this.tsbUndo.Size = new System.Drawing.Size(28, 34);
            this.tsbUndo.Text = "toolStripButton6";
            this.tsbUndo.ToolTipText = "Undo (Ctrl+Z)";
            this.tsbUndo.Click += new System.EventHandler(this.tsbUndo_Click);
            // 
            // tsbRedo
            // 
            this.tsbRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRedo.Image = ((System.Drawing.Image)(resources.GetObject("tsbRedo.Image")));
            this.tsbRedo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRedo.Name = "tsbRedo";
            this.tsbRedo.Size = new System.Drawing.Size(28, 34);
            this.tsbRedo.Text = "toolStripButton3";
            this.tsbRedo.ToolTipText = "Redo (Ctrl+Y)";
            this.tsbRedo.Click += new System.EventHandler(this.tsbRedo_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 37);
            // 
            // tsbGraphEditor
            // 
            this.tsbGraphEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGraphEditor.Image = ((System.Drawing.Image)(resources.GetObject("tsbGraphEditor.Image")));
            this.tsbGraphEditor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbGraphEditor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbGraphEditor.Name = "tsbGraphEditor";
            this.tsbGraphEditor.Size = new System.Drawing.Size(28, 34);
            this.tsbGraphEditor.Text = "toolStripButton1";
            this.tsbGraphEditor.ToolTipText = "Graph Editor (Ctrl+G)";
            this.tsbGraphEditor.Click += new System.EventHandler(this.tsbGraphEditor_Click);
            // 
            // tslImageMode
            // 
            this.tslImageMode.Name = "tslImageMode";
            this.tslImageMode.Size = new System.Drawing.Size(97, 34);
            this.tslImageMode.Text = "Image mode:";
            // 
            // tscbImageMode
            // 
            this.tscbImageMode.Enabled = false;
            this.tscbImageMode.Items.AddRange(new object[] {
            "MSX",
            "Thermal",
            "Visible BW",
            "Visible Color",
            "Blending"});
            this.tscbImageMode.Name = "tscbImageMode";
            this.tscbImageMode.Size = new System.Drawing.Size(122, 37);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(62, 34);
            this.toolStripLabel1.Text = " Adjust: ";
            // 
            // tstbAdjustAmount
            // 
            this.tstbAdjustAmount.Enabled = false;
            this.tstbAdjustAmount.Margin = new System.Windows.Forms.Padding(0, 1, 0, -20);
            this.tstbAdjustAmount.Name = "tstbAdjustAmount";
            this.tstbAdjustAmount.Size = new System.Drawing.Size(104, 56);
            this.tstbAdjustAmount.Text = "toolStripTraceBarItem1";
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(110, 34);
            this.toolStripLabel2.Text = "Image Scaling: ";
            // 
            // tscbImageScalingMode
            // 
            this.tscbImageScalingMode.Enabled = false;
            this.tscbImageScalingMode.Items.AddRange(new object[] {
            "Histogram",
            "Signal",
            "Linear"});
            this.tscbImageScalingMode.Name = "tscbImageScalingMode";
            this.tscbImageScalingMode.Size = new System.Drawing.Size(122, 37);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 37);
            // 
            // gbImageSettings
            // 
            this.gbImageSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gbImageSettings.Controls.Add(this.tbLowerTemp);
            this.gbImageSettings.Controls.Add(this.label11);
            this.gbImageSettings.Controls.Add(this.tbUpperTemp);
            this.gbImageSettings.Controls.Add(this.label10);
            this.gbImageSettings.Location = new System.Drawing.Point(495, 716);
            this.gbImageSettings.Margin = new System.Windows.Forms.Padding(2);
            this.gbImageSettings.Name = "gbImageSettings";
            this.gbImageSettings.Padding = new System.Windows.Forms.Padding(2);
            this.gbImageSettings.Size = new System.Drawing.Size(199, 85);
            this.gbImageSettings.TabIndex = 20;
            this.gbImageSettings.TabStop = false;
            this.gbImageSettings.Text = "Image Parameters";
            // 
            // tbLowerTemp
            // 
            this.tbLowerTemp.BackColor = System.Drawing.SystemColors.Window;
            this.tbLowerTemp.Location = new System.Drawing.Point(112, 52);
            this.tbLowerTemp.Margin = new System.Windows.Forms.Padding(2);
            this.tbLowerTemp.Name = "tbLowerTemp";
            this.tbLowerTemp.Size = new System.Drawing.Size(68, 22);
            this.tbLowerTemp.TabIndex = 19;
            this.tbLowerTemp.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(21, 56);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(86, 17);
            this.label11.TabIndex = 18;
            this.label11.Text = "Lower Temp";
            // 
            // tbUpperTemp
            // 
            this.tbUpperTemp.BackColor = System.Drawing.SystemColors.Window;
            this.tbUpperTemp.Location = new System.Drawing.Point(112, 26);
            this.tbUpperTemp.Margin = new System.Windows.Forms.Padding(2);
            this.tbUpperTemp.Name = "tbUpperTemp";
            this.tbUpperTemp.Size = new System.Drawing.Size(68, 22);
            this.tbUpperTemp.TabIndex = 17;
            this.tbUpperTemp.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(21, 29);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(87, 17);
            this.label10.TabIndex = 16;
            this.label10.Text = "Upper Temp";
            // 
            // pbColorBar
            // 
            this.pbColorBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbColorBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbColorBar.Location = new System.Drawing.Point(882, 91);
            this.pbColorBar.Margin = new System.Windows.Forms.Padding(2);
            this.pbColorBar.Name = "pbColorBar";
            this.pbColorBar.Size = new System.Drawing.Size(32, 595);
            this.pbColorBar.TabIndex = 6;
            this.pbColorBar.TabStop = false;
            // 
            // pbThermalImage
            // 
            this.pbThermalImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbThermalImage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.pbThermalImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbThermalImage.Location = new System.Drawing.Point(12, 68);
            this.pbThermalImage.Margin = new System.Windows.Forms.Padding(2);
            this.pbThermalImage.Name = "pbThermalImage";
            this.pbThermalImage.Size = new System.Drawing.Size(864, 640);
            this.pbThermalImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbThermalImage.TabIndex = 3;
            this.pbThermalImage.TabStop = false;
            // 
            // gbMsxAligner
            // 
            this.gbMsxAligner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gbMsxAligner.Controls.Add(this.label12);
            this.gbMsxAligner.Controls.Add(this.rb10X);
            this.gbMsxAligner.Controls.Add(this.rb5X);
            this.gbMsxAligner.Controls.Add(this.rb2X);
            this.gbMsxAligner.Controls.Add(this.rb1X);
            this.gbMsxAligner.Controls.Add(this.pbPanDown);
            this.gbMsxAligner.Controls.Add(this.pbPanUp);
            this.gbMsxAligner.Controls.Add(this.pbPanRight);
            this.gbMsxAligner.Controls.Add(this.pbPanLeft);
            this.gbMsxAligner.Location = new System.Drawing.Point(699, 716);
            this.gbMsxAligner.Name = "gbMsxAligner";
            this.gbMsxAligner.Size = new System.Drawing.Size(329, 84);
            this.gbMsxAligner.TabIndex = 21;
            this.gbMsxAligner.TabStop = false;
            this.gbMsxAligner.Text = "MSX Aligner";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(121, 23);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(84, 17);
            this.label12.TabIndex = 27;
            this.label12.Text = "Step speed:";
            // 
            // rb10X
            // 
            this.rb10X.AutoSize = true;
            this.rb10X.Location = new System.Drawing.Point(271, 44);
            this.rb10X.Name = "rb10X";
            this.rb10X.Size = new System.Drawing.Size(51, 21);
            this.rb10X.TabIndex = 26;
            this.rb10X.TabStop = true;
            this.rb10X.Text = "x10";
            this.rb10X.UseVisualStyleBackColor = true;
            this.rb10X.CheckedChanged += new System.EventHandler(this.rb10X_CheckedChanged);
            // 
            // rb5X
            // 
            this.rb5X.AutoSize = true;
            this.rb5X.Location = new System.Drawing.Point(222, 44);
            this.rb5X.Name = "rb5X";
            this.rb5X.Size = new System.Drawing.Size(43, 21);
            this.rb5X.TabIndex = 25;
            this.rb5X.TabStop = true;
            this.rb5X.Text = "x5";
            this.rb5X.UseVisualStyleBackColor = true;
            this.rb5X.CheckedChanged += new System.EventHandler(this.rb5X_CheckedChanged);
            // 
            // rb2X
            // 
            this.rb2X.AutoSize = true;
            this.rb2X.Location = new System.Drawing.Point(173, 44);
            this.rb2X.Name = "rb2X";
            this.rb2X.Size = new System.Drawing.Size(43, 21);
            this.rb2X.TabIndex = 24;
            this.rb2X.TabStop = true;
            this.rb2X.Text = "x2";
            this.rb2X.UseVisualStyleBackColor = true;
            this.rb2X.CheckedChanged += new System.EventHandler(this.rb2X_CheckedChanged);
            // 
            // rb1X
            // 
            this.rb1X.AutoSize = true;
            this.rb1X.Location = new System.Drawing.Point(124, 44);
            this.rb1X.Name = "rb1X";
            this.rb1X.Size = new System.Drawing.Size(43, 21);
            this.rb1X.TabIndex = 23;
            this.rb1X.TabStop = true;
            this.rb1X.Text = "x1";
            this.rb1X.UseVisualStyleBackColor = true;
            this.rb1X.CheckedChanged += new System.EventHandler(this.rb1X_CheckedChanged);
            // 
            // pbPanDown
            // 
            this.pbPanDown.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pbPanDown.Location = new System.Drawing.Point(41, 50);
            this.pbPanDown.Name = "pbPanDown";
            this.pbPanDown.Size = new System.Drawing.Size(30, 30);
            this.pbPanDown.TabIndex = 22;
            this.pbPanDown.Text = "↓";
            this.pbPanDown.UseVisualStyleBackColor = true;
            this.pbPanDown.Click += new System.EventHandler(this.pbPanDown_Click);
            // 
            // pbPanUp
            // 
            this.pbPanUp.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pbPanUp.Location = new System.Drawing.Point(41, 21);
            this.pbPanUp.Name = "pbPanUp";
            this.pbPanUp.Size = new System.Drawing.Size(30, 30);
            this.pbPanUp.TabIndex = 21;
            this.pbPanUp.Text = "↑";
            this.pbPanUp.UseVisualStyleBackColor = true;
            this.pbPanUp.Click += new System.EventHandler(this.pbPanUp_Click);
            // 
            // pbPanRight
            // 
            this.pbPanRight.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pbPanRight.Location = new System.Drawing.Point(71, 37);
            this.pbPanRight.Name = "pbPanRight";
            this.pbPanRight.Size = new System.Drawing.Size(30, 30);
            this.pbPanRight.TabIndex = 20;
            this.pbPanRight.Text = "→";
            this.pbPanRight.UseVisualStyleBackColor = true;
            this.pbPanRight.Click += new System.EventHandler(this.pbPanRight_Click);
            // 
            // pbPanLeft
            // 
            this.pbPanLeft.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pbPanLeft.Location = new System.Drawing.Point(11, 37);
            this.pbPanLeft.Name = "pbPanLeft";
            this.pbPanLeft.Size = new System.Drawing.Size(30, 30);
            this.pbPanLeft.TabIndex = 19;
            this.pbPanLeft.Text = "←";
            this.pbPanLeft.UseVisualStyleBackColor = true;
            this.pbPanLeft.Click += new System.EventHandler(this.pbPanLeft_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1232, 846);
            this.Controls.Add(this.gbMsxAligner);
            this.Controls.Add(this.gbImageSettings);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pbInvertPalette);
            this.Controls.Add(this.cbAutoSpacing);
            this.Controls.Add(this.pbSortParameters);
            this.Controls.Add(this.cbAutoSort);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pbColorBar);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.pbThermalImage);
            this.Controls.Add(this.pbGenerate);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.menuStrip1);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(1250, 600);
            this.Name = "Form1";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.cmsImageRightClick.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.gbImageSettings.ResumeLayout(false);
            this.gbImageSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbColorBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbThermalImage)).EndInit();
            this.gbMsxAligner.ResumeLayout(false);
            this.gbMsxAligner.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button pbGenerate;
        private System.Windows.Forms.PictureBox pbThermalImage;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.PictureBox pbColorBar;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileToolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem imageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadCSVToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.CheckBox cbAutoSort;
        private System.Windows.Forms.Button pbSortParameters;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip cmsImageRightClick;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsJPEGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsPNGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsBNPToolStripMenuItem;
        private System.Windows.Forms.CheckBox cbAutoSpacing;
        private System.Windows.Forms.Button pbInvertPalette;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.TextBox txtShaderIsoterm1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtShaderIsoterm2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtShaderSpare1;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtShaderMarker;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtShaderUnderflow;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtShaderOverflow;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsJPEGToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsPNGToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsBMPToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsRadiometricJPEGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveImageAsRadiometricJPEGToolStripMenuItem1;
    }
}
