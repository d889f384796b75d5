using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Palette_Generator
{
    /// <summary>
    /// Edits the program settings (export folder, palette resolution and the start folders of the
    /// file dialogs). OK stores them in Settings and writes the settings file.
    /// </summary>
    public class SettingsBox : Form
    {
        private TextBox txtPaletteExportPath;
        private TextBox txtPaletteResolution;
        private TextBox txtPaletteFolder;
        private TextBox txtCsvFolder;
        private TextBox txtRadiometricFolder;
        private TextBox txtImageFolder;
        private int m_nNextRow;

        public SettingsBox()
        {
            txtPaletteExportPath = AddRow("Palette export folder:", Settings.PaletteExportPath, true);
            txtPaletteResolution = AddRow("Palette resolution:", Settings.PaletteResolution.ToString(), false);
            txtPaletteFolder = AddRow("Palette configuration folder:", Settings.PaletteFolder, true);
            txtCsvFolder = AddRow("CSV folder:", Settings.CsvFolder, true);
            txtRadiometricFolder = AddRow("Radiometric image folder:", Settings.RadiometricFolder, true);
            txtImageFolder = AddRow("Image folder:", Settings.ImageFolder, true);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.Location = new Point(386, 12 + m_nNextRow * 30 + 8);
            btnOk.Click += BtnOk_Click;
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(467, btnOk.Top);
            this.Controls.Add(btnOk);
            this.Controls.Add(btnCancel);

            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(554, btnOk.Bottom + 12);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Settings";
        }

        private TextBox AddRow(string label, string value, bool folder)
        {
            int y = 12 + m_nNextRow * 30;
            m_nNextRow++;
            Label lbl = new Label();
            lbl.Text = label;
            lbl.Location = new Point(12, y + 3);
            lbl.Size = new Size(170, 20);
            TextBox txt = new TextBox();
            txt.Text = value ?? "";
            txt.Location = new Point(186, y);
            txt.Size = new Size(folder ? 320 : 80, 22);
            this.Controls.Add(lbl);
            this.Controls.Add(txt);
            if (folder)
            {
                Button btnBrowse = new Button();
                btnBrowse.Text = "...";
                btnBrowse.Location = new Point(512, y - 1);
                btnBrowse.Size = new Size(30, 24);
                btnBrowse.Click += (s, e) =>
                {
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    dialog.SelectedPath = txt.Text;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        txt.Text = dialog.SelectedPath;
                    }
                };
                this.Controls.Add(btnBrowse);
            }
            return txt;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // GeneratePalette spreads the rows over 0..100 with resolution - 1 steps.
            int resolution;
            if (!int.TryParse(txtPaletteResolution.Text, out resolution) || resolution < 2)
            {
                MessageBox.Show("The palette resolution must be a whole number of at least 2.");
                return;
            }
            if (!Directory.Exists(txtPaletteExportPath.Text))
            {
                MessageBox.Show("Export folder not found: " + txtPaletteExportPath.Text);
                return;
            }
            Settings.PaletteExportPath = txtPaletteExportPath.Text;
            Settings.PaletteResolution = resolution;
            Settings.PaletteFolder = txtPaletteFolder.Text;
            Settings.CsvFolder = txtCsvFolder.Text;
            Settings.RadiometricFolder = txtRadiometricFolder.Text;
            Settings.ImageFolder = txtImageFolder.Text;
            try
            {
                Settings.SaveSettings();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error writing settings file.\n" + ex.Message);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
