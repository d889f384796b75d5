/*
 * Covers most of the palette form's work: building a ColorLinearization palette from the grid,
 * drawing the color bar and the reference image with it, exporting and saving palettes, loading
 * images, and undo and redo. m_clPalette is the shared state. CreatePalette rebuilds it from the
 * grid, LoadParameterListToDataGrid writes it back to the grid, and UpdatePalette and
 * UpdateThermalImage draw it, so edits call CreatePalette before the drawing methods. The image
 * comes from m_clPalmImage for CSV and plain visual files and from m_clValvobexImage for
 * radiometric files, chosen by Settings.ImageSource. The undo history is a list of parameter
 * lists, indexed by m_nParaHistoryIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Valvobex.Atlas.Image;
using System.IO;
using ValvobexLeptonInterface;

namespace Palette_Generator
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region ImageSettings

        #region Standard ImageSettings

        private void ImageToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            // All three items save pbThermalImage.Image, so they are disabled while no image is
            // shown.
            if (pbThermalImage.Image == null)
            {
                saveImageAsBMPToolStripMenuItem.Enabled = false;
                saveImageAsJPEGToolStripMenuItem1.Enabled = false;
                saveImageAsPNGToolStripMenuItem1.Enabled = false;
            }
            else
            {
                saveImageAsBMPToolStripMenuItem.Enabled = true;
                saveImageAsJPEGToolStripMenuItem1.Enabled = true;
                saveImageAsPNGToolStripMenuItem1.Enabled = true;
            }
        }

        private void pbColorBar_SizeChanged(object sender, EventArgs e)
        {
            // The color bar bitmap is built at the control's size, so a resize redraws it.
            UpdatePalette();
        }
        #endregion

        /// <summary>
        /// Adds two points ahead of the new-row placeholder, black at input 0 and white at 100,
        /// then resets the five special shade colors. The rows are cloned from the placeholder so
        /// they carry the grid's columns.
        /// </summary>
        private void CreateDefaultPalette()
        {
            DataGridViewRow row = (DataGridViewRow)dataGridView.Rows[dataGridView.NewRowIndex].Clone();
            row.Cells[0].Value = 0.0f.ToString();
            row.Cells[1].Style.BackColor = Color.FromArgb(0, 0, 0);
            dataGridView.Rows.Add(row);

            row = (DataGridViewRow)dataGridView.Rows[dataGridView.NewRowIndex].Clone();
            row.Cells[0].Value = 100.0f.ToString();
            row.Cells[1].Style.BackColor = Color.FromArgb(255, 255, 255);
            dataGridView.Rows.Add(row);
            SetDefaultShaderColors();
        }

        private void UpdateThermalImage()
        {
            // CSV and visual sources render through m_clPalmImage, and a radiometric source
            // renders through its own palette table. With no image loaded (the source is None at
            // startup), nothing is drawn.
            if ((Settings.ImageSource == Settings.ReferanceImageSources.CSV) ||
                (Settings.ImageSource == Settings.ReferanceImageSources.Visual))
            {
                // The palette is assigned every time because CreatePalette replaces the
                // m_clPalette object instead of changing it.
                m_clPalmImage.Palette = m_clPalette;
                m_clPalmImage.UpdateImage();
                pbThermalImage.Image = m_clPalmImage.Image;
                pbThermalImage.Refresh();
                pbThermalImage.Update();
            }
            else if (Settings.ImageSource == Settings.ReferanceImageSources.Radiometric)
            {
                // The radiometric image keeps its own palette object; only its color list is
                // replaced.
                Valvobex.Atlas.Image.Palettes.Palette palette = m_clValvobexImage.Palette;
                palette.PaletteColors.Clear();
                // Fills Settings.PaletteResolution samples across inputs 0–100 (256 is set in the
                // constructor). With 256 samples, entry 128 is taken at input 50 and the last
                // entry at about 99.6.
                for (int i = 0; i < Settings.PaletteResolution; i++)
                {
                    palette.PaletteColors.Add(RGBColorToColor(m_clPalette.LinearizedColor(Scaling.Scale(i, 0, Settings.PaletteResolution, 0, 100))));
                }
                UpdateImage();
            }
        }

        private void UpdateImage()
        {
            pbThermalImage.Image = m_clValvobexImage.Image;
            pbThermalImage.Update();
            pbThermalImage.Refresh();
        }

        /// <summary>
        /// Will update pbThermalImage.Image with a picture from the temperature matrix.
        /// </summary>
        /// <param name="temperatureData">The temperature matrix.</param>
        /// <param name="lowestTemperature">Value which is to be represented by the colormap lower limit.</param>
        /// <param name="highestTemperature">Value which is to be represented by the colormap upper limit.</param>
        private void UpdateThermalImage(float[,] temperatureData, float lowestTemperature, float highestTemperature)
        {
            // The data is indexed [x, y], so dimension 0 is the width. Each pixel takes 4 bytes,
            // so a 640x480 image needs 1,228,800 bytes of pixel data.
            int width = temperatureData.GetLength(0);
            int height = temperatureData.GetLength(1);
            int size = width * height * 4;

            Bitmap newImage = new Bitmap(width, height);

            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    // A blank new Bitmap (32 bits per pixel) saved as BMP supplies a valid header.
                    // Seeking size bytes back from the end lands on the first pixel byte, and the
                    // loop overwrites the pixels from there.
                    newImage.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);

                    memoryStream.Seek(-size, SeekOrigin.End);

                    // Images have to be rotated 180 degrees
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            // Each temperature is placed on the palette's 0–100 input scale, with
                            // lowestTemperature at 0 and highestTemperature at 100.
                            float value = Scaling.Scale(temperatureData[x, y], lowestTemperature, highestTemperature, 0, 100);
                            RGBColor par = m_clPalette.LinearizedColor(value);

                            // BMP pixels are stored as blue, green, red, then alpha; 255 makes
                            // every pixel opaque.
                            memoryStream.WriteByte(par.B);
                            memoryStream.WriteByte(par.G);
                            memoryStream.WriteByte(par.R);
                            memoryStream.WriteByte(255);
                        }
                    }

                    memoryStream.Seek(0, SeekOrigin.Begin);
                    pbThermalImage.Image = Bitmap.FromStream(memoryStream);
                    // BMP rows are stored bottom-up, so the written data reads upside down.
                    // Rotate180FlipX amounts to a vertical flip, which turns it the right way up
                    // without mirroring.
                    pbThermalImage.Image.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }
            catch (Exception)
            {
                // Any failure is only reported, and the previous image stays shown.
                MessageBox.Show("Failed to update thermal image.");
            }
        }

        /// <summary>
        /// Updates the DataGridView.
        /// </summary>
        private void LoadParameterListToDataGrid()
        {
            // Saved before the rows are cleared, because clearing loses the scroll position.
            int rowIndex = dataGridView.FirstDisplayedScrollingRowIndex;
            // Clear keeps only the new-row placeholder. Each palette point is then cloned from the
            // placeholder and added in the order of ParameterList.
            dataGridView.Rows.Clear();
            foreach (ColorLinearizationParameter para in m_clPalette.ParameterList)
            {
                DataGridViewRow row = (DataGridViewRow)dataGridView.Rows[dataGridView.NewRowIndex].Clone();
                DataGridViewCell cell = row.Cells[0];
                float value = para.Input;
                // Shows one decimal, the same format DataGridView_CellValueChanged writes.
                cell.Value = value.ToString("#0.0");
                row.Cells[1].Style.BackColor = Color.FromArgb(para.OutputColor.R, para.OutputColor.G, para.OutputColor.B);
                dataGridView.Rows.Add(row);
            }
            // A shade box is updated only for shades the palette marks as set; unset shades keep
            // the box's current color.
            if (m_clPalette.ShaderIsoterm1.IsSet)
            {
                txtShaderIsoterm1.BackColor = RGBColorToColor(m_clPalette.ShaderIsoterm1);
            }
            if (m_clPalette.ShaderIsoterm2.IsSet)
            {
                txtShaderIsoterm2.BackColor = RGBColorToColor(m_clPalette.ShaderIsoterm2);
            }
            if (m_clPalette.ShaderOverflow.IsSet)
            {
                txtShaderOverflow.BackColor = RGBColorToColor(m_clPalette.ShaderOverflow);
            }
            if (m_clPalette.ShaderUnderflow.IsSet)
            {
                txtShaderUnderflow.BackColor = RGBColorToColor(m_clPalette.ShaderUnderflow);
            }
            if (m_clPalette.ShaderMarker.IsSet)
            {
                txtShaderMarker.BackColor = RGBColorToColor(m_clPalette.ShaderMarker);
            }

            // -1 means no row was displayed, so there is no position to restore. A shorter list
            // is shown from its last row.
            if (rowIndex >= 0)
            {
                dataGridView.FirstDisplayedScrollingRowIndex = Math.Min(rowIndex, dataGridView.Rows.Count - 1);
            }
        }

        /// <summary>
        /// Updates the color bar.
        /// </summary>
        private void UpdatePalette()
        {
            // new Bitmap throws on a zero width or height, so a collapsed color bar is not drawn.
            if ((pbColorBar.Width <= 0) || (pbColorBar.Height <= 0))
            {
                return;
            }

            Bitmap newImage = new Bitmap(pbColorBar.Width, pbColorBar.Height);
            int height = newImage.Height;
            int width = newImage.Width;
            int size = height * width * 4;

            using (var memoryStream = new MemoryStream())
            {
                newImage.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);

                // Uses the same blank-BMP header technique as the thermal image and overwrites the
                // pixel bytes after it.
                memoryStream.Seek(-size, SeekOrigin.End);

                for (int y = 0; y < height; y++)
                {
                    // Row y takes input 100/height*y. With height 595, row 0 is input 0 and the
                    // last row about 99.8. BMP rows run bottom-up and nothing flips them here, so
                    // input 0 is at the bottom and the top, beside the Warm label, shows the
                    // highest inputs.
                    float value = (100f / height) * y;
                    RGBColor parameter = m_clPalette.LinearizedColor(value);
                    for (int x = 0; x < width; x++)
                    {
                        memoryStream.WriteByte(parameter.B);
                        memoryStream.WriteByte(parameter.G);
                        memoryStream.WriteByte(parameter.R);
                        memoryStream.WriteByte(255);
                    }
                }

                memoryStream.Seek(0, SeekOrigin.Begin);
                pbColorBar.Image = Bitmap.FromStream(memoryStream);
            }
        }
        #endregion

        /// <summary>
        /// Generates a color palette for the VALVOBEX camera.
        /// </summary>
        /// <param name="sender">UI pbGenerate.</param>
        /// <param name="e">Event arguments.</param>
        private void pbGenerate_Click(object sender, EventArgs e)
        {
            // The name becomes the .pal file name, so an empty name is refused.
            if (txtName.Text == "")
            {
                System.Windows.Forms.MessageBox.Show("The palette name cannot be empty.\nPlease specify a name.");
                return;
            }

            // The palette is rebuilt from the grid first, so the export matches what is shown.
            CreatePalette();

            PaletteGenerator paletteGenerator = new PaletteGenerator(m_clPalette);
            // Return codes as handled here: 0 means saved and 1 means the export folder is
            // missing. Any other code is shown in hex, so 26 appears as 0x1A.
            int nReturnValue = paletteGenerator.GeneratePalette(txtName.Text, Settings.PaletteExportPath);
            if (nReturnValue == 0)
            {
                System.Windows.Forms.MessageBox.Show("Palette saved to path:\n" + Path.Combine(Settings.PaletteExportPath, txtName.Text + ".pal"));
            }
            else if (nReturnValue == 1)
            {
                System.Windows.Forms.MessageBox.Show("Export folder not found: " + Settings.PaletteExportPath + "\nGo to Settings and select palette export folder.");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Error exporting palette. Error: 0x{0,0:X}", nReturnValue));
            }
        }

        private void pbInvertPalette_Click(object sender, EventArgs e)
        {
            // Saved before the reload below changes the scroll position.
            int nDisplayedIndex = dataGridView.FirstDisplayedScrollingRowIndex;
            // m_bInhibitValueChangeEvent stops each cell write from starting its own rebuild.
            // m_bInhibitAutoScale makes CreatePalette read the inverted inputs even when auto
            // spacing is on.
            m_bInhibitValueChangeEvent = true;
            m_bInhibitAutoScale = true;
            for (int i = 0; i < dataGridView.Rows.Count - 1; i++)
            {
                // The reversed target range (100 to 0) mirrors each input, so input 30 becomes 70
                // and input 0 becomes 100.
                dataGridView.Rows[i].Cells[0].Value = Scaling.Scale(Convert.ToSingle(dataGridView.Rows[i].Cells[0].Value), 0, 100, 100, 0);
            }
            CreatePalette();
            UpdatePalette();
            // Writes the palette's list back to the grid, the same reload the Sort button uses.
            LoadParameterListToDataGrid();
            UpdateThermalImage();
            dataGridView.FirstDisplayedScrollingRowIndex = nDisplayedIndex;
            m_bInhibitValueChangeEvent = false;
            m_bInhibitAutoScale = false;
            UpdateHistory();
        }

        private void pbSortParameters_Click(object sender, EventArgs e)
        {
            // Sorting here is a reload of the grid from m_clPalette. The grid is not rebuilt into
            // the palette first, so it shows the palette as last built.
            int nDisplayedIndex = dataGridView.FirstDisplayedScrollingRowIndex;
            LoadParameterListToDataGrid();
            dataGridView.FirstDisplayedScrollingRowIndex = nDisplayedIndex;
        }

        private void CbAutoSpacing_CheckedChanged(object sender, EventArgs e)
        {
            // Only turning auto spacing on rebuilds: CreatePalette spaces the inputs evenly and
            // the reload shows them. Turning it off keeps the spaced values as they are.
            if (cbAutoSpacing.Checked)
            {
                int nDisplayedIndex = dataGridView.FirstDisplayedScrollingRowIndex;
                CreatePalette();
                UpdatePalette();
                LoadParameterListToDataGrid();
                UpdateThermalImage();
                dataGridView.FirstDisplayedScrollingRowIndex = nDisplayedIndex;
                UpdateHistory();
            }
        }

        private void cbAutoSort_CheckedChanged(object sender, EventArgs e)
        {
            // Turning auto sort on reorders the grid at once; turning it off leaves the current
            // order.
            if (cbAutoSort.Checked)
            {
                LoadParameterListToDataGrid();
            }
        }

        /// <summary>
        /// Builds a new palette from every real row and skips the last grid row, the new-row
        /// placeholder. It then copies the five shade colors from their text boxes and raises
        /// PaletteIsUpdated.
        /// </summary>
        private void CreatePalette()
        {
            List<ColorLinearizationParameter> rows = new List<ColorLinearizationParameter>();

            for (int i = 0; i < dataGridView.Rows.Count - 1; i++)
            {
                float fInput;

                if (cbAutoSpacing.Checked && !m_bInhibitAutoScale)
                {
                    // Auto spacing ignores the typed inputs and spreads the rows evenly over
                    // 0–100. With 5 real rows (Rows.Count 6), row i gets 25*i, giving 0, 25, 50,
                    // 75 and 100.
                    fInput = Scaling.Scale(i, 0, dataGridView.Rows.Count - 2, 0, 100);
                }
                else
                {
                    try
                    {
                        fInput = Convert.ToSingle(dataGridView.Rows[i].Cells[0].Value);
                    }
                    catch
                    {
                        // A bad cell stops the rebuild and keeps the previous m_clPalette. The
                        // reported line counts from 1.
                        System.Windows.Forms.MessageBox.Show("Wrong input parameter at line " + (i+1));
                        return;
                    }
                }
                RGBColor color = new RGBColor(
                    dataGridView.Rows[i].Cells[1].Style.BackColor.R,
                    dataGridView.Rows[i].Cells[1].Style.BackColor.G,
                    dataGridView.Rows[i].Cells[1].Style.BackColor.B);

                rows.Add(new ColorLinearizationParameter(fInput, color));
            }

            // m_clPalette is replaced, not modified, on every rebuild.
            m_clPalette = new ColorLinearization(rows);

            // All five shades are copied from the box colors every time, so a color chosen in a
            // shade box reaches the palette at the next rebuild.
            m_clPalette.ShaderIsoterm1 = ColorToRGBColor(txtShaderIsoterm1.BackColor);
            m_clPalette.ShaderIsoterm2 = ColorToRGBColor(txtShaderIsoterm2.BackColor);
            m_clPalette.ShaderOverflow = ColorToRGBColor(txtShaderOverflow.BackColor);
            m_clPalette.ShaderUnderflow = ColorToRGBColor(txtShaderUnderflow.BackColor);
            m_clPalette.ShaderMarker = ColorToRGBColor(txtShaderMarker.BackColor);
            // Listeners hear of every rebuild, including rebuilds made by loading or undo.
            PaletteIsUpdated(m_clPalette, EventArgs.Empty);
        }

        private void UpdateSpecialShades(ref ThermalImageFile thermalImage)
        {
            // Only the overflow and underflow colors are written into a radiometric image here;
            // for other sources nothing happens.
            if (Settings.ImageSource == Settings.ReferanceImageSources.Radiometric)
            {
                thermalImage.Palette.OverflowColor = txtShaderOverflow.BackColor;
                thermalImage.Palette.UnderflowColor = txtShaderUnderflow.BackColor;
                UpdateThermalImage();
            }
        }

        private void UpdateUndoRedoIcons()
        {
            // Grey icons mark the ends of the history: undo is grey at index 0, and redo is grey
            // at the last entry. With history [A, B] at index 1, undo is colored and redo is grey.
            if (m_nParaHistoryIndex <= 0)
            {
                undoToolStripMenuItem.Image = tsbUndo.Image = m_clUndoBWIcon;
            }
            else
            {
                undoToolStripMenuItem.Image = tsbUndo.Image = m_clUndoIcon;
            }
            if (m_colParaHistory.Count == m_nParaHistoryIndex + 1)
            {
                redoToolStripMenuItem.Image = tsbRedo.Image = m_clRedoBWIcon;
            }
            else
            {
                redoToolStripMenuItem.Image = tsbRedo.Image = m_clRedoIcon;
            }
        }

        private void tscbImageMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The text must match the combo box items exactly. An unmatched item keeps the current
            // mode but still redraws.
            switch ((string)tscbImageMode.SelectedItem)
            {
                case "MSX":
                    Settings.ImageMode = Settings.ImageModes.MSX;
                    break;
                case "Thermal":
                    Settings.ImageMode = Settings.ImageModes.Thermal;
                    break;
                case "Visible BW":
                    Settings.ImageMode = Settings.ImageModes.VisibleBW;
                    break;
                case "Visible Color":
                    Settings.ImageMode = Settings.ImageModes.VisibleColor;
                    break;
                case "Blending":
                    Settings.ImageMode = Settings.ImageModes.Blend;
                    break;
                default:
                    break;
            }
            UpdateThermalImage();
        }

        private void tscbImageScaling_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the same exact text match as the image mode; an unmatched item leaves the
            // scaling mode and still redraws.
            switch ((string)tscbImageScalingMode.SelectedItem)
            {
                case "Histogram":
                    Settings.ImageScalingMode = Settings.ImageScalingModes.Histogram;
                    break;
                case "Signal":
                    Settings.ImageScalingMode = Settings.ImageScalingModes.Signal;
                    break;
                case "Linear":
                    Settings.ImageScalingMode = Settings.ImageScalingModes.Linear;
                    break;
                default:
                    break;
            }
            UpdateThermalImage();
        }

        private void Settings_OnImageSourceChanged(object sender, EventArgs e)
        {
            SetFormComponentAvailability();
        }

        private void Settings_OnImageModeChanged(object sender, EventArgs e)
        {
            // Without fusion data only the thermal mode applies, so any other mode is set back to
            // Thermal.
            if (m_clValvobexImage.Fusion == null)
            {
                Settings.ImageMode = Settings.ImageModes.Thermal;
                return;
            }
            switch (Settings.ImageMode)
            {
                case Settings.ImageModes.MSX:
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.Msx;
                    // The trackbar runs 0–100 (set in the constructor) and shows MSX alpha on a
                    // 0–4 scale, so alpha 1 puts it at 25. Changing Value raises ValueChanged,
                    // which runs m_pclAdjustTrackBar_ValueChanged.
                    m_pclAdjustTrackBar.Value = (int)Scaling.Scale((float)m_clValvobexImage.Fusion.Msx.Alpha, 0f, 4f, m_pclAdjustTrackBar.Minimum, (float)m_pclAdjustTrackBar.Maximum);
                    tscbImageMode.Enabled = true;
                    tstbAdjustAmount.Enabled = true;
                    break;
                case Settings.ImageModes.Thermal:
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.ThermalOnly;
                    // The trackbar stays enabled only in the modes that have an amount to adjust.
                    tstbAdjustAmount.Enabled = false;
                    break;
                case Settings.ImageModes.VisibleBW:
                    m_clValvobexImage.Fusion.VisualOnly.Color = Valvobex.Atlas.Image.Fusion.VisualColorMode.BlackAndWhite;
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.VisualOnly;
                    tstbAdjustAmount.Enabled = false;
                    break;
                case Settings.ImageModes.VisibleColor:
                    m_clValvobexImage.Fusion.VisualOnly.Color = Valvobex.Atlas.Image.Fusion.VisualColorMode.Color;
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.VisualOnly;
                    tstbAdjustAmount.Enabled = false;
                    break;
                case Settings.ImageModes.Blend:
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.Blending;
                    // Blending level 0–100 maps one to one onto the 0–100 trackbar.
                    m_pclAdjustTrackBar.Value = (int)Scaling.Scale((float)m_clValvobexImage.Fusion.Blending.Level, 0, 100, m_pclAdjustTrackBar.Minimum, m_pclAdjustTrackBar.Maximum);
                    tstbAdjustAmount.Enabled = true;
                    break;
                default:
                    break;
            }
        }

        private void Settings_OnImageScalingModeChanged(object sender, EventArgs e)
        {
            // Only stores the distribution on the image; callers redraw afterwards.
            switch (Settings.ImageScalingMode)
            {
                case Settings.ImageScalingModes.Histogram:
                    m_clValvobexImage.ColorDistribution = ColorDistribution.HistogramEqualization;
                    break;
                case Settings.ImageScalingModes.Signal:
                    m_clValvobexImage.ColorDistribution = ColorDistribution.SignalLinear;
                    break;
                case Settings.ImageScalingModes.Linear:
                    m_clValvobexImage.ColorDistribution = ColorDistribution.TemperatureLinear;
                    break;
                default:
                    break;
            }
        }

        private void tbUpperTemp_LostFocus(object sender, EventArgs e)
        {
            UpdateImageScaleFromTextBox();
        }

        private void tbLowerTemp_LostFocus(object sender, EventArgs e)
        {
            UpdateImageScaleFromTextBox();
        }

        private void tbUpperTemp_GotFocus(object sender, EventArgs e)
        {
            // The values at focus time are saved so UpdateImageScaleFromTextBox can tell whether
            // anything changed and can put them back after bad input.
            m_strLowerTempPrev = tbLowerTemp.Text;
            m_strUpperTempPrev = tbUpperTemp.Text;
        }

        private void tbLowerTemp_GotFocus(object sender, EventArgs e)
        {
            m_strLowerTempPrev = tbLowerTemp.Text;
            m_strUpperTempPrev = tbUpperTemp.Text;
        }

        private void tbUpperTemp_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the range at once. Handled and SuppressKeyPress keep the key from
            // reaching the text box.
            if (e.KeyCode == Keys.Return)
            {
                UpdateImageScaleFromTextBox();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void tbLowerTemp_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                UpdateImageScaleFromTextBox();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void autoScaleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The auto-adjust range is applied only if it differs from the current range, so an
            // unchanged range causes no redraw.
            if ((m_clValvobexImage.Scale.Range.Maximum != m_clValvobexImage.Scale.AutoAdjust.Maximum) ||
                (m_clValvobexImage.Scale.Range.Minimum != m_clValvobexImage.Scale.AutoAdjust.Minimum))
            {
                m_clValvobexImage.Scale.Range = m_clValvobexImage.Scale.AutoAdjust;
                UpdateImageScaleToTextBox();
                UpdateThermalImage();
            }
        }

        private void UpdateImageScaleToTextBox()
        {
            // Shows one decimal and makes the shown text the new saved values, so a later focus
            // loss with no edits changes nothing.
            tbLowerTemp.Text = m_clValvobexImage.Scale.Range.Minimum.ToString("#0.0");
            tbUpperTemp.Text = m_clValvobexImage.Scale.Range.Maximum.ToString("#0.0");
            m_strLowerTempPrev = tbLowerTemp.Text;
            m_strUpperTempPrev = tbUpperTemp.Text;
        }

        private void UpdateImageScaleFromTextBox()
        {
            try
            {
                // The range is replaced only if either box differs numerically from its saved
                // value. For example, "20" against a saved "20.0" counts as unchanged.
                if ((Convert.ToDouble(tbUpperTemp.Text) != Convert.ToDouble(m_strUpperTempPrev)) ||
                    (Convert.ToDouble(tbLowerTemp.Text) != Convert.ToDouble(m_strLowerTempPrev)))
                {
                    double lower = Convert.ToDouble(tbLowerTemp.Text);
                    double upper = Convert.ToDouble(tbUpperTemp.Text);
                    m_clValvobexImage.Scale.Range = new Valvobex.Atlas.Image.Range<Double>(lower, upper);
                }
                // Rewrites both boxes from the range the image now holds.
                UpdateImageScaleToTextBox();
            }
            catch
            {
                // Any text that will not parse, such as "abc", throws and lands here, and both
                // boxes get back the saved text.
                tbUpperTemp.Text = m_strUpperTempPrev;
                tbLowerTemp.Text = m_strLowerTempPrev;
            }
            // Redraws in every case, including after the old text is put back.
            UpdateThermalImage();
        }

        /// <summary>
        /// Makes Settings and the mode combo box match the fusion mode stored in the file. Without
        /// fusion data, the combo box is locked to Thermal.
        /// </summary>
        private void SetImageModeFromFile(ThermalImageFile thermalImage)
        {
            if (thermalImage.Fusion == null)
            {
                Settings.ImageMode = Settings.ImageModes.Thermal;
                tscbImageMode.SelectedItem = "Thermal";
                tscbImageMode.Enabled = false;
                return;
            }
            // The mode is found by comparing Fusion.Mode with each of the fusion's mode objects,
            // and an unmatched mode falls back to MSX. Setting SelectedItem to a different item
            // raises SelectedIndexChanged, which runs tscbImageMode_SelectedIndexChanged.
            if (thermalImage.Fusion.Mode == thermalImage.Fusion.Msx)
            {
                Settings.ImageMode = Settings.ImageModes.MSX;
                tscbImageMode.SelectedItem = "MSX";
                tscbImageMode.Enabled = true;
            }
            else if (thermalImage.Fusion.Mode == thermalImage.Fusion.ThermalOnly)
            {
                Settings.ImageMode = Settings.ImageModes.Thermal;
                tscbImageMode.SelectedItem = "Thermal";
                tscbImageMode.Enabled = true;
            }
            else if (thermalImage.Fusion.Mode == thermalImage.Fusion.Blending)
            {
                Settings.ImageMode = Settings.ImageModes.Blend;
                tscbImageMode.SelectedItem = "Blending";
                tscbImageMode.Enabled = true;
            }
            else if (thermalImage.Fusion.Mode == thermalImage.Fusion.VisualOnly)
            {
                // Visual-only mode is split by its color setting into Visible Color or Visible BW.
                if (thermalImage.Fusion.VisualOnly.Color == Valvobex.Atlas.Image.Fusion.VisualColorMode.Color)
                {
                    Settings.ImageMode = Settings.ImageModes.VisibleColor;
                    tscbImageMode.SelectedItem = "Visible Color";
                }
                else
                {
                    Settings.ImageMode = Settings.ImageModes.VisibleBW;
                    tscbImageMode.SelectedItem = "Visible BW";
                }
                tscbImageMode.Enabled = true;
            }
            else
            {
                Settings.ImageMode = Settings.ImageModes.MSX;
                tscbImageMode.SelectedItem = "MSX";
                tscbImageMode.Enabled = true;
            }
        }

        private void SetImageScalingModeFromFile(ThermalImageFile thermalImage)
        {
            // Any other distribution leaves the setting and the combo box unchanged.
            if (thermalImage.ColorDistribution == ColorDistribution.HistogramEqualization)
            {
                Settings.ImageScalingMode = Settings.ImageScalingModes.Histogram;
                tscbImageScalingMode.SelectedItem = "Histogram";
            }
            else if (thermalImage.ColorDistribution == ColorDistribution.SignalLinear)
            {
                Settings.ImageScalingMode = Settings.ImageScalingModes.Signal;
                tscbImageScalingMode.SelectedItem = "Signal";
            }
            else if (thermalImage.ColorDistribution == ColorDistribution.TemperatureLinear)
            {
                Settings.ImageScalingMode = Settings.ImageScalingModes.Linear;
                tscbImageScalingMode.SelectedItem = "Linear";
            }
        }

        /// <summary>
        /// Check what mode we're in and sets control availability according.
        /// </summary>
        private void SetFormComponentAvailability()
        {
            // A radiometric source enables the image controls, but the mode and adjust controls
            // only when the file has fusion data. CSV, visual and no image each disable the same
            // set of controls.
            if (Settings.ImageSource == Settings.ReferanceImageSources.Radiometric)
            {
                if (m_clValvobexImage.Fusion != null)
                {
                    tslImageMode.Enabled = true;
                    tscbImageMode.Enabled = true;
                    tstbAdjustAmount.Enabled = true;
                }
                else
                {
                    tslImageMode.Enabled = false;
                    tscbImageMode.Enabled = false;
                    tstbAdjustAmount.Enabled = false;
                }
                tscbImageScalingMode.Enabled = true;
                saveImageAsRadiometricJPEGToolStripMenuItem.Enabled = true;
                saveImageAsRadiometricJPEGToolStripMenuItem1.Enabled = true;
                importPaletteFromImageToolStripMenuItem.Enabled = true;
                autoScaleToolStripMenuItem.Enabled = true;
                gbImageSettings.Enabled = true;
            }
            else if ((Settings.ImageSource == Settings.ReferanceImageSources.CSV) ||
                    (Settings.ImageSource == Settings.ReferanceImageSources.Visual))
            {
                tslImageMode.Enabled = false;
                tscbImageMode.Enabled = false;
                tscbImageScalingMode.Enabled = false;
                tstbAdjustAmount.Enabled = false;
                saveImageAsRadiometricJPEGToolStripMenuItem.Enabled = false;
                saveImageAsRadiometricJPEGToolStripMenuItem1.Enabled = false;
                importPaletteFromImageToolStripMenuItem.Enabled = false;
                autoScaleToolStripMenuItem.Enabled = false;
                gbImageSettings.Enabled = false;
            }
            else
            {
                tslImageMode.Enabled = false;
                tscbImageMode.Enabled = false;
                tscbImageScalingMode.Enabled = false;
                tstbAdjustAmount.Enabled = false;
                saveImageAsRadiometricJPEGToolStripMenuItem.Enabled = false;
                saveImageAsRadiometricJPEGToolStripMenuItem1.Enabled = false;
                importPaletteFromImageToolStripMenuItem.Enabled = false;
                autoScaleToolStripMenuItem.Enabled = false;
                gbImageSettings.Enabled = false;
            }
            // The MSX aligner group needs fusion data. m_clValvobexImage is null for CSV and
            // visual sources and before any image is loaded, so the group is disabled then.
            if ((pbThermalImage == null) || (m_clValvobexImage == null) || (m_clValvobexImage.Fusion == null))
            {
                MsxAlignerEnable(false);
            }
            else
            {
                MsxAlignerEnable();
            }
        }

        private void m_pclAdjustTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Acts only on a radiometric image, and only in MSX or Blend mode, the two modes whose
            // amount the trackbar sets.
            if (Settings.ImageSource == Settings.ReferanceImageSources.Radiometric)
            {
                if (Settings.ImageMode == Settings.ImageModes.MSX)
                {
                    // The 0–100 trackbar maps onto MSX alpha 0–4, so 50 gives 2.0.
                    m_clValvobexImage.Fusion.Msx.Alpha = (double)Scaling.Scale((float)m_pclAdjustTrackBar.Value, (float)m_pclAdjustTrackBar.Minimum, (float)m_pclAdjustTrackBar.Maximum, 0f, 4f);
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.ThermalOnly;
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.Msx;
                }
                else if (Settings.ImageMode == Settings.ImageModes.Blend)
                {
                    // The trackbar value maps one to one onto blending level 0–100.
                    m_clValvobexImage.Fusion.Blending.Level = (double)Scaling.Scale((float)m_pclAdjustTrackBar.Value, (float)m_pclAdjustTrackBar.Minimum, (float)m_pclAdjustTrackBar.Maximum, 0f, 100f);
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.ThermalOnly;
                    m_clValvobexImage.Fusion.Mode = m_clValvobexImage.Fusion.Blending;
                }
                UpdateThermalImage();
            }
        }

        private void pbPanUp_Click(object sender, EventArgs e)
        {
            // Each click moves the fusion pan by m_enSteps pixels (1, 2, 5 or 10, chosen by the
            // radio buttons). Up adds to PanY and down subtracts, while left adds to PanX and
            // right subtracts. UpdateImage only redisplays; the palette is not rebuilt.
            m_clValvobexImage.Fusion.PanY += (int)m_enSteps;
            UpdateImage();
        }

        private void pbPanDown_Click(object sender, EventArgs e)
        {
            m_clValvobexImage.Fusion.PanY -= (int)m_enSteps;
            UpdateImage();
        }

        private void pbPanLeft_Click(object sender, EventArgs e)
        {
            m_clValvobexImage.Fusion.PanX += (int)m_enSteps;
            UpdateImage();
        }

        private void pbPanRight_Click(object sender, EventArgs e)
        {
            m_clValvobexImage.Fusion.PanX -= (int)m_enSteps;
            UpdateImage();
        }

        private void rb1X_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both for the button turned off and for the one turned on, so
            // only the checked button sets the step.
            if (rb1X.Checked)
            {
                m_enSteps = StepAmounts.Single;
            }
        }

        private void rb2X_CheckedChanged(object sender, EventArgs e)
        {
            if (rb2X.Checked)
            {
                m_enSteps = StepAmounts.Double;
            }
        }

        private void rb5X_CheckedChanged(object sender, EventArgs e)
        {
            if (rb5X.Checked)
            {
                m_enSteps = StepAmounts.Five;
            }
        }

        private void rb10X_CheckedChanged(object sender, EventArgs e)
        {
            if (rb10X.Checked)
            {
                m_enSteps = StepAmounts.Ten;
            }
        }

        /// <summary>
        /// With no argument, the group is enabled.
        /// </summary>
        private void MsxAlignerEnable(bool enable = true)
        {
            gbMsxAligner.Enabled = enable;
        }

        /// <summary>
        /// Defaults are green for isotherm 1, yellow for isotherm 2, black for overflow, white for
        /// underflow and pink for the marker. They reach m_clPalette at the next CreatePalette.
        /// </summary>
        private void SetDefaultShaderColors()
        {
            txtShaderIsoterm1.BackColor = Color.FromArgb(0, 200, 0);
            txtShaderIsoterm2.BackColor = Color.FromArgb(255, 255, 0);
            txtShaderOverflow.BackColor = Color.FromArgb(0,0,0);
            txtShaderUnderflow.BackColor = Color.FromArgb(255, 255, 255);
            txtShaderMarker.BackColor = Color.FromArgb(255, 64, 255);
        }

        /// <summary>
        /// Each shade box picks its color with a ColorDialog that starts from the box's current
        /// color, and cancel changes nothing. UpdateSpecialShades passes only overflow and
        /// underflow on to a radiometric image; the others wait for CreatePalette.
        /// </summary>
        private void txtShaderMarker_Click(object sender, EventArgs e)
        {
            ColorDialog MyDialog = new ColorDialog();
            MyDialog.Color = txtShaderMarker.BackColor;
            MyDialog.FullOpen = true;
            if (MyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            txtShaderMarker.BackColor = MyDialog.Color;
            UpdateSpecialShades(ref m_clValvobexImage);
        }

        private void txtShaderUnderflow_Click(object sender, EventArgs e)
        {
            ColorDialog MyDialog = new ColorDialog();
            MyDialog.Color = txtShaderUnderflow.BackColor;
            MyDialog.FullOpen = true;
            if (MyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            txtShaderUnderflow.BackColor = MyDialog.Color;
            UpdateSpecialShades(ref m_clValvobexImage);
        }

        private void txtShaderOverflow_Click(object sender, EventArgs e)
        {
            ColorDialog MyDialog = new ColorDialog();
            MyDialog.Color = txtShaderOverflow.BackColor;
            MyDialog.FullOpen = true;
            if (MyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            txtShaderOverflow.BackColor = MyDialog.Color;
            UpdateSpecialShades(ref m_clValvobexImage);
        }

        private void txtShaderIsoterm2_Click(object sender, EventArgs e)
        {
            ColorDialog MyDialog = new ColorDialog();
            MyDialog.Color = txtShaderIsoterm2.BackColor;
            MyDialog.FullOpen = true;
            if (MyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            txtShaderIsoterm2.BackColor = MyDialog.Color;
            UpdateSpecialShades(ref m_clValvobexImage);
        }

        private void txtShaderIsoterm1_Click(object sender, EventArgs e)
        {
            ColorDialog MyDialog = new ColorDialog();
            MyDialog.Color = txtShaderIsoterm1.BackColor;
            MyDialog.FullOpen = true;
            if (MyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            txtShaderIsoterm1.BackColor = MyDialog.Color;
            UpdateSpecialShades(ref m_clValvobexImage);
        }

        private void saveImageAsJPEGToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            string strFileName = "";

            if (pbThermalImage.Image == null)
                return;
            // On OK, SaveFileDialogHandler replaces m_strImageFilePath with the chosen folder,
            // ending in a separator. Folder and name therefore join directly, and the next image
            // save starts there.
            if (SaveFileDialogHandler(c_strJpgFileFilter, ref m_strImageFilePath, ref strFileName))
            {
                pbThermalImage.Image.Save(m_strImageFilePath + strFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }

        private void PbThermalImage_MouseClick(object sender, MouseEventArgs e)
        {
            // The context menu opens at the cursor, only on a right-click and only while an image
            // is shown.
            if (e.Button != System.Windows.Forms.MouseButtons.Right)
            {
                return;
            }
            if (pbThermalImage.Image == null)
            {
                return;
            }
            cmsImageRightClick.Show(System.Windows.Forms.Cursor.Position);
        }

        private void saveImageAsPNGToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            string strFileName = "";

            if (pbThermalImage.Image == null)
                return;
            if (SaveFileDialogHandler(c_strPngFileFilter, ref m_strImageFilePath, ref strFileName))
            {
                pbThermalImage.Image.Save(m_strImageFilePath + strFileName, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        private void saveImageAsBMPToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            string strFileName = "";

            if (pbThermalImage.Image == null)
                return;
            if (SaveFileDialogHandler(c_strBmpFileFilter, ref m_strImageFilePath, ref strFileName))
            {
                pbThermalImage.Image.Save(m_strImageFilePath + strFileName, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// The context-menu saves share m_strImageFilePath with the Image menu saves.
        /// </summary>
        private void saveImageAsJPEGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strFileName = "";

            if (pbThermalImage.Image == null)
                return;
            if (SaveFileDialogHandler(c_strJpgFileFilter, ref m_strImageFilePath, ref strFileName))
            {
                pbThermalImage.Image.Save(m_strImageFilePath + strFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }

        private void saveImageAsPNGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strFileName = "";

            if (pbThermalImage.Image == null)
                return;
            if (SaveFileDialogHandler(c_strPngFileFilter, ref m_strImageFilePath, ref strFileName))
            {
                pbThermalImage.Image.Save(m_strImageFilePath + strFileName, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        private void saveImageAsBMPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strFileName = "";

            if (pbThermalImage.Image == null)
                return;
            if (SaveFileDialogHandler(c_strBmpFileFilter, ref m_strImageFilePath, ref strFileName))
            {
                pbThermalImage.Image.Save(m_strImageFilePath + strFileName, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SavePalette();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SavePaletteAs();
        }

        private void loadToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OpenPalette();
        }

        private void saveImageAsRadiometricJPEGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strFileName = "";
            // The file is written only when the source is radiometric. The image saves itself with
            // its current picture, and then Close is called on it.
            if (SaveFileDialogHandler(c_strJpegLoadFilter, ref m_strRadiometricFilePath, ref strFileName))
            {
                if (Settings.ImageSource == Settings.ReferanceImageSources.Radiometric)
                {
                    m_clValvobexImage.Save(m_strRadiometricFilePath + strFileName, m_clValvobexImage.Image);
                    m_clValvobexImage.Close();
                }
            }
        }

        private void tsbSave_Click(object sender, EventArgs e)
        {
            SavePalette();
        }

        private void SavePalette()
        {
            // For a first save, the palette name is offered as the file name.
            string strFileName = txtName.Text;
            // Save As if palette hasn't been saved before.
            if (!m_bFileLoadedSaved)
            {
                // The first save asks for a file; later saves skip the dialog and write to the
                // file last saved or opened.
                if (!SaveFileDialogHandler(c_strPpgFileFilter, ref m_strPaletteFilePath, ref strFileName))
                    return;
            }
            else
            {
                strFileName = m_strPaletteFileName;
            }
            // Rebuilt after the file is chosen, so the saved palette matches the grid.
            CreatePalette();
            // A failed write leaves the title, m_bPaletteChanged and m_bFileLoadedSaved as they
            // were.
            if (!SavePaletteFile(m_strPaletteFilePath + strFileName))
                return;
            this.Text = "Palette Generator - " + txtName.Text;
            m_bPaletteChanged = false;
            m_bFileLoadedSaved = true;
        }

        private void SavePaletteAs()
        {
            string strFileName = txtName.Text;
            // Always asks for a file, unlike SavePalette; cancel changes nothing.
            if (SaveFileDialogHandler(c_strPpgFileFilter, ref m_strPaletteFilePath, ref strFileName))
            {
                CreatePalette();
                if (!SavePaletteFile(m_strPaletteFilePath + strFileName))
                    return;
                this.Text = "Palette Generator - " + txtName.Text;
                m_bPaletteChanged = false;
                m_bFileLoadedSaved = true;
            }
        }

        /// <summary>
        /// Writes m_clPalette to the file and remembers its name for Save; false after a failed
        /// write, which is shown.
        /// </summary>
        private bool SavePaletteFile(string path)
        {
            try
            {
                // The name in txtName is written with the palette; only IOException is caught
                // here.
                m_clPalette.SaveToFile(path, txtName.Text);
            }
            catch (IOException ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            // Stored so that the next plain Save writes to the same name in m_strPaletteFilePath.
            m_strPaletteFileName = Path.GetFileName(path);
            return true;
        }

        private void LoadPaletteGeneratorConfiguration(string path)
        {
            // LoadFromFile works on the existing palette object, which is created here first if
            // none exists yet. That is the case when the constructor loads a file named on the
            // command line.
            if (m_clPalette == null)
            {
                m_clPalette = new ColorLinearization();
            }

            StringBuilder strMessage = new StringBuilder();

            m_clPalette.LoadFromFile(path, ref strMessage);

            // Errors come back as text in strMessage; any text stops the load before the name,
            // title or grid change.
            if (strMessage.Length > 0)
            {
                MessageBox.Show("Error during reading of files: " + strMessage);
                return;
            }
            txtName.Text = m_clPalette.Name;
            this.Text = "Palette Generator - " + m_clPalette.Name;

            // The grid is filled from the loaded palette, and CreatePalette then rebuilds
            // m_clPalette from the grid. This also copies the shade box colors and raises
            // PaletteIsUpdated.
            LoadParameterListToDataGrid();
            CreatePalette();
            UpdatePalette();
            UpdateThermalImage();
            // A freshly loaded palette counts as having no unsaved edits.
            m_bPaletteChanged = false;
        }

        private void loadCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strFileName = "";
            if ((OpenFileDialogHandler(c_strCsvFileFilter, ref m_strCsvFilePath, ref strFileName)))
            {
                // Dropping the radiometric image makes the CSV data the only source.
                // SetFormComponentAvailability then disables the radiometric controls and the MSX
                // aligner.
                m_clValvobexImage = null;
                Settings.ImageSource = Settings.ReferanceImageSources.CSV;
                // The new image starts with the current palette; UpdateThermalImage gives it each
                // later palette.
                m_clPalmImage = new RadiometricImage(m_clPalette);
                m_clPalmImage.ImportFromCSV(m_strCsvFilePath + strFileName);
                pbThermalImage.Image = m_clPalmImage.Image;
                SetFormComponentAvailability();
            }
        }

        private void loadImageAsRadiometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strFileName = "";
            if (OpenFileDialogHandler(c_strJpgFileFilter, ref m_strRadiometricFilePath, ref strFileName))
            {
                // Loads the JPEG into m_clPalmImage as a visual image, the same way OpenImage
                // treats non-radiometric files, but ViewFrameSize is not set.
                Settings.ImageSource = Settings.ReferanceImageSources.Visual;
                m_clValvobexImage = null;
                m_clPalmImage = new RadiometricImage(m_clPalette);
                m_clPalmImage.ImportFromVisualImage(m_strRadiometricFilePath + strFileName);
                pbThermalImage.Image = m_clPalmImage.Image;
                SetFormComponentAvailability();
            }
            
        }

        private void ImportPaletteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strFilePath = "";

            // Asks before unsaved edits are replaced; answering No cancels the import.
            if (!CheckForUnsavedChanges())
            {
                return;
            }
            if (OpenFileDialogHandler(c_strPalFileFilter, ref m_strImportPalettePath, ref strFilePath))
            {
                List<ColorLinearizationParameter> colPara;
                PaletteGenerator paletteGenerator = new PaletteGenerator();
                // colPara is used only when the import returns 0 and a list. Otherwise the code is
                // shown in hex and the palette stays as it was.
                int nReturnValue = paletteGenerator.ImportPalette(m_strImportPalettePath + strFilePath, out colPara);

                if ((nReturnValue != 0) || (colPara == null))
                {
                    MessageBox.Show(string.Format("Error importing palette. Error Code; 0:{0,0:X}", nReturnValue));
                    return;
                }

                m_clPalette = new ColorLinearization(colPara);
                // Auto spacing is switched off so the imported inputs are kept. Unchecking does
                // nothing in CbAutoSpacing_CheckedChanged.
                cbAutoSpacing.Checked = false;
                m_bPaletteChanged = false;
                // The grid is filled from the imported list and read back by CreatePalette, which
                // also adds the shade colors from their boxes.
                LoadParameterListToDataGrid();
                CreatePalette();
                UpdatePalette();
                UpdateThermalImage();
            }
        }

        private void importPaletteFromImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!CheckForUnsavedChanges())
            {
                return;
            }

            List<ColorLinearizationParameter> colPara;
            PaletteGenerator paletteGenerator = new PaletteGenerator();
            // Takes the palette stored in the loaded radiometric image. The menu item is enabled
            // only for a radiometric source, by SetFormComponentAvailability.
            int nReturnValue = paletteGenerator.ImportPalette(m_clValvobexImage.PaletteManager.FromImage, out colPara);

            if ((nReturnValue != 0) || (colPara == null))
            {
                MessageBox.Show(string.Format("Error importing palette. Error Code; 0:{0,0:X}", nReturnValue));
                return;
            }

            m_clPalette = new ColorLinearization(colPara);
            cbAutoSpacing.Checked = false;
            m_bPaletteChanged = false;
            LoadParameterListToDataGrid();
            CreatePalette();
            UpdatePalette();
            UpdateThermalImage();
        }

        private void tsbOpenImage_Click(object sender, EventArgs e)
        {
            OpenImage();
        }

        private void LoadRadiometricJPEGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenImage();
        }

        private void tsbOpen_Click(object sender, EventArgs e)
        {
            OpenPalette();
        }

        /// <summary>
        /// Opens a JPEG. A file that ThermalImageFile recognizes becomes the radiometric source in
        /// m_clValvobexImage; any other file becomes a visual source in m_clPalmImage.
        /// </summary>
        private void OpenImage()
        {
            string strFileName = "";
            if (OpenFileDialogHandler(c_strJpegLoadFilter, ref m_strRadiometricFilePath, ref strFileName))
            {
                if (!ThermalImageFile.IsThermalImage(m_strRadiometricFilePath + strFileName))
                {
                    Settings.ImageSource = Settings.ReferanceImageSources.Visual;
                    m_clValvobexImage = null;
                    m_clPalmImage = new RadiometricImage(m_clPalette);
                    // Set before the import so the visual image is prepared at the picture box's
                    // size.
                    m_clPalmImage.ViewFrameSize = pbThermalImage.Size;
                    m_clPalmImage.ImportFromVisualImage(m_strRadiometricFilePath + strFileName);
                    pbThermalImage.Image = m_clPalmImage.Image;
                    SetFormComponentAvailability();
                    saveImageAsRadiometricJPEGToolStripMenuItem.Enabled = false;
                    // Returns before the rebuild at the end; the visual image was built with the
                    // current palette.
                    return;
                }

                m_clValvobexImage = null;
                m_clValvobexImage = new ThermalImageFile(m_strRadiometricFilePath + strFileName);
                m_clValvobexImage.Close();
                // Inversion is switched off so the image uses the palette the way the grid and
                // color bar show it.
                m_clValvobexImage.Palette.IsInverted = false;
                pbThermalImage.Image = m_clValvobexImage.Image;
                // The source becomes radiometric before the file's mode and scaling are read. The
                // temperature boxes then take the file's range.
                Settings.ImageSource = Settings.ReferanceImageSources.Radiometric;
                SetImageModeFromFile(m_clValvobexImage);
                SetImageScalingModeFromFile(m_clValvobexImage);
                UpdateImageScaleToTextBox();
                SetFormComponentAvailability();
                saveImageAsRadiometricJPEGToolStripMenuItem.Enabled = true;
                StringBuilder strMessage = new StringBuilder();

                if (strMessage.Length > 0)
                {
                    MessageBox.Show("Error during reading of files: " + strMessage);
                    return;
                }
            }
            // Reached after a radiometric load and after a cancelled dialog. It rebuilds the
            // palette, applies the overflow and underflow colors to a radiometric image, and
            // redraws.
            CreatePalette();
            UpdatePalette();
            UpdateSpecialShades(ref m_clValvobexImage);
            UpdateThermalImage();
        }

        private void OpenPalette()
        {
            string strFileName = "";
            if (!CheckForUnsavedChanges())
            {
                return;
            }
            // On OK, m_bPaletteChanged is cleared before the load. The file name is stored so
            // later plain saves write to it.
            if (OpenFileDialogHandler(c_strPpgFileFilter, ref m_strPaletteFilePath, ref strFileName))
            {
                m_bPaletteChanged = false;
                LoadPaletteGeneratorConfiguration(m_strPaletteFilePath + strFileName);
                m_strPaletteFileName = strFileName;
                m_bFileLoadedSaved = true;
            }
            // Runs whether or not a file was opened: the history restarts with the current palette
            // as its only entry, so undo cannot go back past this point.
            ClearHistory();
            UpdateHistory();
        }

        /// <summary>
        /// On OK, splits the chosen path into a folder with trailing separator and a file name.
        /// Example: "D:\pal\a.ppg" gives "D:\pal\" and "a.ppg". Cancel returns false and leaves
        /// both unchanged.
        /// </summary>
        private bool SaveFileDialogHandler(string fileFliter, ref string folder, ref string fileName)
        {
            SaveFileDialog MyDialog = new SaveFileDialog();
            MyDialog.Filter = fileFliter;

            // An empty folder or name leaves the dialog's own default.
            if (folder != "")
            {
                MyDialog.InitialDirectory = folder;
            }
            if (fileName != "")
            {
                MyDialog.FileName = fileName;
            }
            DialogResult result = MyDialog.ShowDialog();

            // CheckPathExists is the dialog's option, true by default, so the OK result is what
            // decides this branch.
            if ((result == System.Windows.Forms.DialogResult.OK) && MyDialog.CheckPathExists)
            {
                folder = Path.GetDirectoryName(MyDialog.FileName) + Path.DirectorySeparatorChar;
                fileName = Path.GetFileName(MyDialog.FileName);
            }
            else
            {
                // Any result other than OK, Cancel or Abort shows a failure message before
                // returning false.
                if ((result == System.Windows.Forms.DialogResult.Abort) || 
                    (result == System.Windows.Forms.DialogResult.Cancel))
                {
                    return false;
                }
                else
                {
                    MessageBox.Show("Failed to save.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Splits the chosen path into folder and file name the same way SaveFileDialogHandler
        /// does, for opening files.
        /// </summary>
        private bool OpenFileDialogHandler(string fileFilter, ref string folder, ref string fileName)
        {
            OpenFileDialog MyDialog = new OpenFileDialog();
            MyDialog.Filter = fileFilter;

            if (folder != "")
            {
                MyDialog.InitialDirectory = folder;
            }
            if (fileName != "")
            {
                MyDialog.FileName = fileName;
            }
            DialogResult result = MyDialog.ShowDialog();

            // CheckFileExists is the dialog's option, true by default, so the OK result is what
            // decides this branch.
            if ((result == System.Windows.Forms.DialogResult.OK) && MyDialog.CheckFileExists)
            {
                folder = Path.GetDirectoryName(MyDialog.FileName) + Path.DirectorySeparatorChar;
                fileName = Path.GetFileName(MyDialog.FileName);
            }
            else
            {
                if ((result == System.Windows.Forms.DialogResult.Abort) ||
                    (result == System.Windows.Forms.DialogResult.Cancel))
                {
                    return false;
                }
                else if (!MyDialog.CheckFileExists)
                {
                    MessageBox.Show("File not found. Please try to load again.");
                    return false;
                }
                else
                {
                    MessageBox.Show("Failed to load.");
                    
                }
            }
            return true;
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewPalette();
        }

        private void tsbNew_Click(object sender, EventArgs e)
        {
            NewPalette();
        }

        private void NewPalette()
        {
            if (!CheckForUnsavedChanges())
            {
                return;
            }
            // Clearing m_bFileLoadedSaved makes the next Save ask for a file name.
            m_bFileLoadedSaved = false;
            this.Text = "Palette Generator";
            txtName.Text = "";

            // Rows.Clear keeps only the placeholder. CreateDefaultPalette then adds black at 0 and
            // white at 100 and resets the shade colors.
            dataGridView.Rows.Clear();
            CreateDefaultPalette();
            CreatePalette();
            UpdatePalette();
            UpdateThermalImage();
            m_bPaletteChanged = false;
            // A new palette starts a new history with one entry.
            ClearHistory();
            UpdateHistory();
        }

        private void graphEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenGraphEditor();
        }

        private void OpenGraphEditor()
        {
            // Only one editor is open at a time, and a repeated request just focuses it.
            // graphEditor_Closed disposes the editor and clears the field, so the next request
            // creates a new one.
            if (m_clGraphEditor == null)
            {
                // The editor gets m_clPalette by ref together with this form. Its three events are
                // wired before Show.
                m_clGraphEditor = new GraphEditor(ref m_clPalette, this);
                m_clGraphEditor.FormClosed += new FormClosedEventHandler(graphEditor_Closed);
                m_clGraphEditor.FormClosing += new FormClosingEventHandler(graphEditor_Closing);
                m_clGraphEditor.PaletteIsUpdated += new EventHandler(graphEditor_PaletteUpdated);
                m_clGraphEditor.Show();
            }
            m_clGraphEditor.Focus();
        }

        private void graphEditor_Closed(object sender, EventArgs e)
        {
            m_clGraphEditor.Dispose();
            m_clGraphEditor = null;
        }

        private void graphEditor_Closing(object sender, EventArgs e)
        {

        }

        private void graphEditor_PaletteUpdated(object sender, EventArgs e)
        {
            // CreatePalette is not called here; the grid is loaded from m_clPalette as the editor
            // left it. Auto spacing is switched off first so the editor's inputs are not respaced
            // later.
            m_bPaletteChanged = true;
            cbAutoSpacing.Checked = false;
            LoadParameterListToDataGrid();
            // Passing true merges a run of editor updates into one undo entry.
            UpdateHistory(true);
            UpdatePalette();
            UpdateThermalImage();
        }

        private void tsbGraphEditor_Click(object sender, EventArgs e)
        {
            OpenGraphEditor();
        }

        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Undo();
        }

        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Redo();
        }

        private void tsbUndo_Click(object sender, EventArgs e)
        {
            Undo();
        }

        private void tsbRedo_Click(object sender, EventArgs e)
        {
            Redo();
        }

        private void Undo()
        {
            // Clamped at 0, so with history [A, B, C] at index 0, Undo applies A again.
            m_nParaHistoryIndex--;
            if (m_nParaHistoryIndex < 0)
            {
                m_nParaHistoryIndex = 0;
            }
            SetPaletteToHistoricalPara();
        }

        private void Redo()
        {
            // Clamped at the last entry, so Redo at the end applies the current entry again.
            m_nParaHistoryIndex++;
            if (m_nParaHistoryIndex >= m_colParaHistory.Count)
            {
                m_nParaHistoryIndex = m_colParaHistory.Count - 1;
            }
            SetPaletteToHistoricalPara();
        }

        private void SetPaletteToHistoricalPara()
        {
            // Switched off so CreatePalette keeps the stored inputs instead of spacing them
            // evenly.
            cbAutoSpacing.Checked = false;
            // The stored list is loaded into the current palette. The grid is reloaded from it,
            // and CreatePalette then rebuilds m_clPalette from that grid.
            m_clPalette.SetParameters(m_colParaHistory[m_nParaHistoryIndex]);
            LoadParameterListToDataGrid();
            CreatePalette();
            UpdatePalette();
            UpdateThermalImage();
            UpdateUndoRedoIcons();
        }

        private void UpdateHistory(bool fromGraphEditor = false)
        {
            // A new entry discards the redo branch. Example: history [A, B, C] at index 1 plus a
            // new edit D gives [A, B, D] at index 2. The entry undone to is kept, so a graph edit
            // after an Undo adds an entry too.
            if (m_nParaHistoryIndex < (m_colParaHistory.Count - 1))
            {
                m_colParaHistory.RemoveRange(m_nParaHistoryIndex + 1,
                    m_colParaHistory.Count - (m_nParaHistoryIndex + 1));
                m_bGraphEditorLastUpdate = false;
            }
            // The first editor update after any other change adds an entry. Each further editor
            // update replaces that entry, so a run of editor changes undoes in one step.
            if (fromGraphEditor && m_bGraphEditorLastUpdate)
            {
                m_colParaHistory[m_nParaHistoryIndex] = m_clPalette.ParameterList;
            }
            else
            {
                m_colParaHistory.Add(m_clPalette.ParameterList);
                m_nParaHistoryIndex = m_colParaHistory.Count - 1;
            }

            m_bGraphEditorLastUpdate = fromGraphEditor;
            UpdateUndoRedoIcons();
        }

        private void ClearHistory()
        {
            // Leaves the history empty; the callers add the first entry with UpdateHistory right
            // after.
            m_nParaHistoryIndex = 0;
            m_colParaHistory.Clear();
            UpdateUndoRedoIcons();
        }

        private void mSXAlignerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Modal; the aligner works on m_clValvobexImage, so the image is redrawn afterwards.
            MSXAligner aligner = new MSXAligner(ref m_clValvobexImage);
            aligner.ShowDialog();
            aligner.Dispose();
            UpdateThermalImage();
        }
    }
}
