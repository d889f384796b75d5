using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Valvobex.Atlas.Image;
using System.Text;
using Valvobex.Atlas.Image.Fusion;
using System.Diagnostics;
using ValvobexLeptonInterface;

namespace Palette_Generator
{
    /// <summary>
    /// The Main Form for the Palette Generator.
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region Nested structures

        /// <summary>
        /// Defines the available pixel steps when using MSX Alignment tool.
        /// </summary>
        public enum StepAmounts : int
        {
            /// <summary>
            /// Steps 1 pixel.
            /// </summary>
            Single = 1,
            /// <summary>
            /// Steps 2 pixels.
            /// </summary>
            Double = 2,
            /// <summary>
            /// Steps 5 pixels.
            /// </summary>
            Five = 5,
            /// <summary>
            /// Steps 10 pixels.
            /// </summary>
            Ten = 10,
        }

        #endregion

        #region Static constants

        private const string c_strAllFileFilter = "All (*.*)|*.*";
        /// <summary>
        /// File filter for PPG configurations.
        /// </summary>
        private const string c_strPpgFileFilter = "Palm Palette Generator (*.ppg)|*.ppg";
        /// <summary>
        /// File filter for VALVOBEX Palettes.
        /// </summary>
        private const string c_strPalFileFilter = "VALVOBEX Palette (*.pal)|*.pal";
        /// <summary>
        /// File filter for JPEG reference images.
        /// </summary>
        private const string c_strJpgFileFilter = "JPEG (*.jpg)|*.jpg";
        /// <summary>
        /// File filter for JPEG reference images.
        /// </summary>
        private const string c_strJpegFileFilter = "JPEG (*.jpeg)|*.jpeg";
        /// <summary>
        /// File filter for JPEG reference images.
        /// </summary>
        private const string c_strJpegLoadFilter = "JPEG (*.jpeg, *.jpg)|*.jpeg;*.jpg";
        /// <summary>
        /// File filter for PNG reference images.
        /// </summary>
        private const string c_strPngFileFilter = "PNG (*.png)|*.png";
        /// <summary>
        /// File filter for BMP reference images.
        /// </summary>
        private const string c_strBmpFileFilter = "BMP (*.bmp)|*.bmp";
        /// <summary>
        /// File filter for CSV reference images.
        /// </summary>
        private const string c_strCsvFileFilter = "CSV (*.csv)|*.csv";
        /// <summary>
        /// Folder beside the program files, whatever the working folder; the constructor loads the
        /// undo and redo icons from here.
        /// </summary>
        private static readonly string c_sIconsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Icons") + Path.DirectorySeparatorChar;

        #endregion

        #region Form Data

        /// <summary>
        /// Coloured and greyed-out undo/redo icons; UpdateUndoRedoIcons swaps between them
        /// depending on whether a step back or forward exists.
        /// </summary>
        private Image m_clUndoIcon;
        private Image m_clUndoBWIcon;
        private Image m_clRedoIcon;
        private Image m_clRedoBWIcon;
        /// <summary>
        /// Pixel step used by the MSX aligner.
        /// </summary>
        private StepAmounts m_enSteps = StepAmounts.Single;
        /// <summary>
        /// Path where to open and save JPEG images.
        /// </summary>
        private string m_strRadiometricFilePath = "";
        /// <summary>
        /// Path where to open and save JPEG images.
        /// </summary>
        private string m_strImageFilePath = "";
        /// <summary>
        /// Path where to open and save configurations (.ppg)
        /// </summary>
        private string m_strPaletteFilePath = "";
        /// <summary>
        /// File name (.ppg) last saved or opened; Save writes to it.
        /// </summary>
        private string m_strPaletteFileName = "";
        /// <summary>
        /// Path where to open CSV images (.csv)
        /// </summary>
        private string m_strCsvFilePath = "";
        /// <summary>
        /// Path where to open palette (.pal)
        /// </summary>
        private string m_strImportPalettePath = "";
        /// <summary>
        /// The palette.
        /// </summary>
        private ColorLinearization m_clPalette;
        /// <summary>
        /// The VALVOBEX image as defined by the ThermalImageFile.
        /// </summary>
        private ThermalImageFile m_clValvobexImage;

        //TrackBar that controls fusion mode
        private TrackBar m_pclAdjustTrackBar;
        //The image created when opening PNG, JPG or other visual images
        private RadiometricImage m_clPalmImage;
        //True if Image has been saved or loaded
        private bool m_bFileLoadedSaved;
        /// <summary>
        /// Set by palette edits and cleared by save, load, new and import; the exit, close and
        /// "continue?" prompts read it.
        /// </summary>
        private bool m_bPaletteChanged;

        private float[,] m_afThermalData;
        private float m_fLowestTemperature;
        private float m_fHighestTemperature;

        /// <summary>
        /// Undo history: each entry is a parameter list, and m_nParaHistoryIndex points at the
        /// entry currently shown. A new edit drops every entry after the index before adding its
        /// own.
        /// </summary>
        private List<List<ColorLinearizationParameter>> m_colParaHistory = new List<List<ColorLinearizationParameter>>();
        private int m_nParaHistoryIndex;
        /// <summary>
        /// True when the newest history entry came from the graph editor, so the next graph-editor
        /// update overwrites that entry instead of adding one; after an Undo it adds one.
        /// </summary>
        private bool m_bGraphEditorLastUpdate;
        private bool m_bUndoInhhibit;

        /// <summary>
        /// Temperature box texts captured on focus; they decide whether a commit changed anything
        /// and are restored when the typed text does not parse.
        /// </summary>
        private string m_strUpperTempPrev;
        private string m_strLowerTempPrev;

        /// <summary>
        /// Drag-and-drop source row and the index it had when the drag started.
        /// </summary>
        private int m_nSelectedRowIndex;
        private DataGridViewRow m_clDragDropRow;
        /// <summary>
        /// While true, DataGridView_CellValueChanged returns at once; set around code that writes
        /// input cells itself so those writes trigger no rebuild or history entry.
        /// </summary>
        private bool m_bInhibitValueChangeEvent;
        /// <summary>
        /// While true, CreatePalette reads inputs from the cells even with Auto Spacing on.
        /// </summary>
        private bool m_bInhibitAutoScale;

        /// <summary>
        /// Single graph editor window; null while it is closed.
        /// </summary>
        private GraphEditor m_clGraphEditor;
        private bool m_bInitComplete;

        /// <summary>
        /// Raised every time the palette has been rebuilt.
        /// </summary>
        public event EventHandler PaletteIsUpdated = delegate { };

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the Form1.
        /// </summary>
        public Form1()
        {
            // Controls must exist before any of the following lines touch them.
            InitializeComponent();

            // Double-buffered painting reduces flicker while the image and colour bar redraw.
            this.SetStyle(ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);

            // Bitmap throws if the file is missing, which aborts form construction.
            m_clUndoIcon = new Bitmap(c_sIconsPath + @"Undo_alpha.png");
            m_clUndoBWIcon = new Bitmap(c_sIconsPath + @"Undo_bw_alpha.png");
            m_clRedoIcon = new Bitmap(c_sIconsPath + @"Redo_alpha.png");
            m_clRedoBWIcon = new Bitmap(c_sIconsPath + @"Redo_bw_alpha.png");

            // m_clValvobexImage is still null here, so the MSX aligner group ends up disabled.
            SetFormComponentAvailability();

            // Defaults go in before Settings.LoadSettings so loaded values can replace them.
            Settings.PaletteResolution = 256;
            Settings.PaletteExportPath = @"C:\ProgramData\VALVOBEX Systems\Palettes";
            Settings.LoadSettings();
            // Copies the dialog start folders from Settings; must run after Settings.LoadSettings.
            LoadSettings();
            // No reference image is loaded at startup, whatever source was stored.
            Settings.ImageSource = Settings.ReferanceImageSources.None;

            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseClick);
            // Lets Form1_KeyDown see the Ctrl shortcuts while the grid or a text box has focus.
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(this.Form1_KeyDown);
            
            dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(DataGridView_CellDoubleClick);
            dataGridView.CellValueChanged += new DataGridViewCellEventHandler(DataGridView_CellValueChanged);
            dataGridView.UserDeletedRow += new DataGridViewRowEventHandler(DataGridView_UserDeletedRow);
            dataGridView.CellMouseMove += new DataGridViewCellMouseEventHandler(DataGridView_CellMouseMove);
            dataGridView.DragEnter += new DragEventHandler(DataGridView_DragEnter);
            dataGridView.DragDrop += new DragEventHandler(DataGridView_DragDrop);

            cbAutoSpacing.CheckedChanged += new EventHandler(CbAutoSpacing_CheckedChanged);

            pbThermalImage.MouseClick += new MouseEventHandler(PbThermalImage_MouseClick);
            imageToolStripMenuItem.DropDownOpened += new EventHandler(ImageToolStripMenuItem_DropDownOpened);

            pbColorBar.SizeChanged += new EventHandler(pbColorBar_SizeChanged);

            txtShaderIsoterm1.Click += new EventHandler(txtShaderIsoterm1_Click);
            txtShaderIsoterm2.Click += new EventHandler(txtShaderIsoterm2_Click);
            txtShaderOverflow.Click += new EventHandler(txtShaderOverflow_Click);
            txtShaderUnderflow.Click += new EventHandler(txtShaderUnderflow_Click);
            txtShaderMarker.Click += new EventHandler(txtShaderMarker_Click);

            Settings.OnImageModeChanged += new EventHandler(Settings_OnImageModeChanged);
            Settings.OnImageSourceChanged += new EventHandler(Settings_OnImageSourceChanged);
            Settings.OnImageScalingModeChanged += new EventHandler(Settings_OnImageScalingModeChanged);
            tscbImageMode.SelectedIndexChanged += new EventHandler(tscbImageMode_SelectedIndexChanged);
            tscbImageScalingMode.SelectedIndexChanged += new EventHandler(tscbImageScaling_SelectedIndexChanged);

            tbLowerTemp.GotFocus += new EventHandler(tbLowerTemp_GotFocus);
            tbLowerTemp.LostFocus += new EventHandler(tbLowerTemp_LostFocus);
            tbLowerTemp.KeyDown += new KeyEventHandler(tbLowerTemp_KeyDown);
            tbUpperTemp.GotFocus += new EventHandler(tbUpperTemp_GotFocus);
            tbUpperTemp.LostFocus += new EventHandler(tbUpperTemp_LostFocus);
            tbUpperTemp.KeyDown += new KeyEventHandler(tbUpperTemp_KeyDown);

            // The tool strip item hosts a TrackBar; its 0..100 maps to MSX alpha 0..4 or to
            // blending level 0..100.
            m_pclAdjustTrackBar = tstbAdjustAmount.Control as TrackBar;
            m_pclAdjustTrackBar.Maximum = 100;
            m_pclAdjustTrackBar.Minimum = 0;
            m_pclAdjustTrackBar.ValueChanged += new EventHandler(m_pclAdjustTrackBar_ValueChanged);

            // Raises rb1X_CheckedChanged so m_enSteps starts at one pixel.
            rb1X.Checked = true;

            this.FormClosing += new FormClosingEventHandler(Form1_FormClosing);
            this.Text = "Palette Generator";

            // Gives every special shade a colour; a loaded configuration only overwrites the
            // shades it sets.
            SetDefaultShaderColors();

            // The first command-line argument is taken as a .ppg configuration to open.
            if (Program.Args != null && Program.Args.Length > 0)
            {
                StringBuilder strMessage = new StringBuilder();
                try
                {
                    // Splits the path so its folder becomes the configuration open/save folder.
                    // Example: "C:\pal\hot.ppg" gives folder "C:\pal\" and file "hot.ppg".
                    m_strPaletteFilePath = Path.GetDirectoryName(Path.GetFullPath(Program.Args[0])) + Path.DirectorySeparatorChar;

                    // Read errors are reported inside this call without throwing; only exceptions
                    // reach the catch below.
                    LoadPaletteGeneratorConfiguration(m_strPaletteFilePath + Path.GetFileName(Program.Args[0]));
                }
                catch (Exception exp)
                {
                    System.Windows.Forms.MessageBox.Show("Error loading Palette Configuration \n" + exp.Message);
                    // Falls back to the black-to-white two-stop palette.
                    CreateDefaultPalette();
                }
            }
            else
            {
                CreateDefaultPalette();
            }

            // Builds m_clPalette from the grid, draws the colour bar and records history entry 0,
            // which Undo never goes below.
            CreatePalette();
            UpdatePalette();
            UpdateHistory();
            // Set last: its handler reloads the grid from m_clPalette, which must exist by now,
            // and it adds no history entry.
            cbAutoSort.Checked = true;
        }

        #endregion

        #region Events

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Opened from beside the program files with the program the shell associates with PDF files.
        /// </summary>
        private void documentationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documentation", "Palette Generator - User manual.pdf"));
        }

        /// <summary>
        /// Opens the page in the default browser through the shell.
        /// </summary>
        private void supportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(@"https://forum.example/palette-generator");
        }

        private void repportIssueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(@"https://code.example/palette-generator-binary/issues?status=new&status=open");
        }

        private void downloadsAndUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(@"https://code.example/palette-generator-binary/downloads");
        }

        private void pbPanLeft_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns true when nothing is unsaved or the user chooses to continue; false tells the
        /// caller to stop.
        /// </summary>
        private bool CheckForUnsavedChanges()
        {
            if (m_bPaletteChanged)
            {
                if (MessageBox.Show("There are unsaved changes. Are you sure you want to continue?", "Continue?", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }

        #region Form definitions

        private ToolStrip toolStrip1;

        private ToolStripLabel tslImageMode;

        private ToolStripComboBox tscbImageMode;

        private ToolStripMenuItem ImportPaletteToolStripMenuItem;

        private ToolStripLabel toolStripLabel1;

        private ToolStripTraceBarItem tstbAdjustAmount;

        private ToolStripLabel toolStripLabel2;

        private ToolStripComboBox tscbImageScalingMode;

        private ToolStripSeparator toolStripSeparator2;

        private GroupBox gbImageSettings;

        private Button pbPanRight;

        private Button pbPanLeft;

        private Button pbPanUp;

        private Button pbPanDown;

        private TextBox tbLowerTemp;

        private Label label11;

        private TextBox tbUpperTemp;

        private Label label10;

        private ToolStripSeparator toolStripSeparator3;

        private ToolStripMenuItem autoScaleToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator4;

        private ToolStripMenuItem importPaletteFromImageToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator5;

        private ToolStripMenuItem supportToolStripMenuItem;

        private ToolStripMenuItem documentationToolStripMenuItem;

        private ToolStripMenuItem downloadsAndUpdatesToolStripMenuItem;

        private ToolStripMenuItem repportIssueToolStripMenuItem;

        private ToolStripMenuItem toolStripMenuItem2;

        private ToolStripMenuItem graphEditorToolStripMenuItem;

        private ToolStripButton tsbNew;

        private ToolStripButton tsbOpen;

        private ToolStripButton tsbSave;

        private ToolStripSeparator toolStripSeparator6;

        private ToolStripButton tsbUndo;

        private ToolStripButton tsbRedo;

        private ToolStripSeparator toolStripSeparator7;

        private ToolStripButton tsbGraphEditor;

        private ToolStripMenuItem undoToolStripMenuItem;

        private ToolStripMenuItem redoToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator8;

        private ToolStripMenuItem mSXAlignerToolStripMenuItem;

        private GroupBox gbMsxAligner;

        private RadioButton rb10X;

        private RadioButton rb5X;

        private RadioButton rb2X;

        private RadioButton rb1X;

        private Label label12;

        private ToolStripButton tsbOpenImage;

        /// <summary>
        /// Code addresses grid cells by index: Cells[0] is this input column (0..100) and Cells[1]
        /// the colour column, whose colour lives in Style.BackColor.
        /// </summary>
        DataGridViewTextBoxColumn inputValue;

        DataGridViewTextBoxColumn color;

        private ToolStripMenuItem loadImageAsRadiometricToolStripMenuItem;

        #endregion
    }
}
