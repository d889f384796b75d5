/*
 * Handles exit confirmation, keyboard shortcuts and the palette grid's editing events: deleting
 * rows, editing values, double-clicking colors and drag-and-drop reordering. Each grid handler
 * that changes the palette runs the same steps. It marks the palette changed, rebuilds m_clPalette
 * from the grid with CreatePalette, and redraws the color bar and the image. When auto sort or
 * auto spacing is on, it reloads the grid from the palette, and it records an undo entry with
 * UpdateHistory. Reloading clears and refills the rows, so the handlers save the first displayed
 * row and restore it afterwards. m_bInhibitValueChangeEvent stops CellValueChanged from reacting
 * to cell values the code writes itself.
 */
using System;
using System.Linq;
using Valvobex.Atlas.Image;
using System.Drawing;
using System.Windows.Forms;
using ValvobexLeptonInterface;

namespace Palette_Generator
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The exit is confirmed only when there are unsaved palette edits; otherwise the
            // application exits at once.
            if (m_bPaletteChanged)
            {
                if (MessageBox.Show("There is unsaved changes. Are you sure you want to exit?", "Exit", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    Application.Exit();
                }
            }
            else
            {
                Application.Exit();
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Answering No sets e.Cancel and keeps the form open. A close with no unsaved edits
            // goes ahead without a prompt.
            if (m_bPaletteChanged)
            {
                if (MessageBox.Show("There are unsaved changes. Are you sure you want to exit?", "Exit", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        private void Form1_MouseClick(object sender, MouseEventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// The constructor sets KeyPreview, so these shortcuts reach the form even while a child
        /// control has focus. Ctrl+Shift+S is tested in its own branch, so it saves as instead of
        /// being taken as the plain Ctrl+S save. Keys pressed without Ctrl are ignored.
        /// </summary>
        void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
                if (e.Shift)
                {
                    if (e.KeyCode == Keys.S)
                    {
                        SavePaletteAs();
                    }
                }
                else
                {
                    if (e.KeyCode == Keys.G)
                    {
                        OpenGraphEditor();
                    }
                    else if (e.KeyCode == Keys.N)
                    {
                        NewPalette();
                    }
                    else if (e.KeyCode == Keys.O)
                    {
                        OpenPalette();
                    }
                    else if (e.KeyCode == Keys.S)
                    {
                        SavePalette();
                    }
                    else if (e.KeyCode == Keys.Y)
                    {
                        Redo();
                    }
                    else if (e.KeyCode == Keys.Z)
                    {
                        Undo();
                    }
                }
        }

        /// <summary>
        /// The file dialogs start in these folders, and each dialog replaces its field with the
        /// folder of the file chosen. m_strImportPalettePath takes the export folder, so .pal
        /// import opens where Generate Palette writes.
        /// </summary>
        private void LoadSettings()
        {
            m_strRadiometricFilePath = Settings.RadiometricFolder;
            m_strPaletteFilePath = Settings.PaletteFolder;
            m_strCsvFilePath = Settings.CsvFolder;
            m_strImageFilePath = Settings.ImageFolder;
            m_strImportPalettePath = Settings.PaletteExportPath;
        }

        private void DataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // If more than one row is still selected, every selected row is removed here as well.
            // Each row's index is read as the loop reaches it, after the earlier removals.
            if (dataGridView.SelectedRows.Count > 1)
            {
                foreach (DataGridViewRow row in dataGridView.SelectedRows)
                {
                    dataGridView.Rows.RemoveAt(row.Index);
                }
            }
            // Rows.Count includes the new-row placeholder, so a count of 1 means no palette point
            // is left. A black point at input 0 is added so the palette never ends up empty.
            if (dataGridView.Rows.Count <= 1)
            {
                // Cloning the placeholder gives a row with the grid's columns, ready to fill and
                // add.
                DataGridViewRow row = (DataGridViewRow)dataGridView.Rows[dataGridView.NewRowIndex].Clone();
                row.Cells[0].Value = 0.0f.ToString();
                row.Cells[1].Style.BackColor = Color.FromArgb(0, 0, 0);
                dataGridView.Rows.Add(row);
            }
            CreatePalette();
            UpdatePalette();
            UpdateThermalImage();
            m_bPaletteChanged = true;
            // Reloading shows the rows in the palette's order and, with auto spacing, shows the
            // spaced inputs. The scroll position is put back afterwards.
            if (cbAutoSort.Checked || cbAutoSpacing.Checked)
            {
                int nFirstRowIndex = dataGridView.FirstDisplayedScrollingRowIndex;
                LoadParameterListToDataGrid();
                dataGridView.FirstDisplayedScrollingRowIndex = nFirstRowIndex;
            }
            // Adds the result as a new undo entry and drops any redo entries past the current
            // index.
            UpdateHistory();
        }

        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Set while code writes cells itself (drag-drop and invert), so those writes do not
            // each trigger a rebuild.
            if (m_bInhibitValueChangeEvent)
            {
                return;
            }
            DataGridViewCell cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            try
            {
                // Non-numeric text is reported and left in the cell; the palette is not rebuilt
                // from it.
                if (!Microsoft.VisualBasic.Information.IsNumeric(cell.Value))
                {
                    MessageBox.Show("An invalid value is written into the parameter.");
                    return;
                }
                // Values are stored as text with one decimal and clamped to 0–100. For example,
                // 12.345 becomes "12.3", 130 becomes "100.0" and -5 becomes "0.0".
                float fValue = Convert.ToSingle(cell.Value);
                cell.Value = fValue.ToString("#0.0");
                if (fValue > 100)
                {
                    cell.Value = 100.0f.ToString("#0.0");
                }
                else if (fValue < 0)
                {
                    cell.Value = 0f.ToString("#0.0");
                }
            }
            catch (Exception)
            {
                // If the conversion fails, the cell is left as typed and no rebuild happens.
                return;
            }

            // NewRowIndex - 1 is the last real row, where a value typed into the placeholder ends
            // up. If that row has no color yet, the user is asked for one. Cancelling removes the
            // row, so no uncolored point enters the palette.
            if (dataGridView.CurrentRow.Index == (dataGridView.NewRowIndex - 1))
            {
                if (dataGridView.CurrentRow.Cells[1].Style.BackColor.IsEmpty)
                {
                    ColorDialog MyDialog = new ColorDialog();
                    MyDialog.FullOpen = true;
                    if (MyDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        dataGridView.CurrentRow.Cells[1].Style.BackColor = MyDialog.Color;
                    }
                    else
                    {
                        dataGridView.Rows.RemoveAt(dataGridView.CurrentRow.Index);
                        return;
                    }
                }
            }

            m_bPaletteChanged = true;
            CreatePalette();
            UpdatePalette();
            if (cbAutoSort.Checked || cbAutoSpacing.Checked)
            {
                int nFirstRowIndex = dataGridView.FirstDisplayedScrollingRowIndex;
                LoadParameterListToDataGrid();
                dataGridView.FirstDisplayedScrollingRowIndex = nFirstRowIndex;
            }
            UpdateThermalImage();
            UpdateHistory();
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = dataGridView.CurrentCell;
            // Only the Color column (index 1) opens the picker, and the picker starts from the
            // cell's current color.
            if (cell.ColumnIndex != 1)
            {
                return;
            }
            ColorDialog MyDialog = new ColorDialog();
            MyDialog.Color = cell.Style.BackColor;
            MyDialog.FullOpen = true;

            if (MyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            Color clr = MyDialog.Color;
            cell.Style.BackColor = clr;

            // Picking a color on the placeholder row adds a real row at input 100 with that color.
            // The placeholder itself is never read into the palette.
            if (cell.RowIndex == dataGridView.NewRowIndex)
            {
                DataGridViewRow row = (DataGridViewRow)dataGridView.Rows[dataGridView.NewRowIndex].Clone();
                row.Cells[0].Value = 100.0f;
                row.Cells[1].Style.BackColor = clr;
                dataGridView.Rows.Add(row);
            }

            // Deselecting the cell shows its own color instead of the selection highlight.
            cell.Selected = false;
            m_bPaletteChanged = true;
            CreatePalette();
            UpdatePalette();
            if (cbAutoSort.Checked || cbAutoSpacing.Checked)
            {
                int displayedIndex = dataGridView.FirstDisplayedScrollingRowIndex;
                LoadParameterListToDataGrid();
                dataGridView.FirstDisplayedScrollingRowIndex = displayedIndex;
            }
            UpdateThermalImage();
            UpdateHistory();
        }

        private void DataGridView_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A drag starts only when exactly one row is selected and the left button is held. The
            // row and its index are stored for DataGridView_DragDrop.
            if ((dataGridView.SelectedRows.Count == 1) && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                m_clDragDropRow = dataGridView.SelectedRows[0];
                m_nSelectedRowIndex = dataGridView.SelectedRows[0].Index;
                dataGridView.DoDragDrop(m_clDragDropRow, DragDropEffects.Move);
            }
        }

        private void DataGridView_DragEnter(object sender, DragEventArgs e)
        {
            // Setting Effect to Move is what allows the drop; left at None, DragDrop does not
            // fire.
            if (dataGridView.SelectedRows.Count > 0 && Control.MouseButtons == System.Windows.Forms.MouseButtons.Left)
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        private void DataGridView_DragDrop(object sender, DragEventArgs e)
        {
            Point clientPoint = dataGridView.PointToClient(new Point(e.X, e.Y));
            int rowIndex;

            // HitTest gives -1 when the drop point is not over a row.
            rowIndex = dataGridView.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

            if (e.Effect == DragDropEffects.Move && rowIndex != m_nSelectedRowIndex)
            {
                // The dragged row is removed first, so rowIndex now points into the shortened
                // list. A drop above the rows goes to the top, and a drop on or past the
                // placeholder is appended.
                dataGridView.Rows.RemoveAt(m_nSelectedRowIndex);
                if (rowIndex < 0)
                {
                    rowIndex = 0;
                }
                if (rowIndex < dataGridView.Rows.Count - 1)
                {
                    dataGridView.Rows.Insert(rowIndex, m_clDragDropRow);
                }
                else
                {
                    rowIndex = dataGridView.Rows.Add(m_clDragDropRow);
                }

                m_bInhibitValueChangeEvent = true;
                // With auto sort on and auto spacing off, the moved row gets a new input so that
                // sorting keeps it where it was dropped. It gets 0 at the top, 100 at the bottom,
                // and otherwise a point between its neighbours. Each call passes 50 on a 0–100
                // range with the neighbours' inputs as the target range. Read as a linear map,
                // neighbours at 20 and 60 give 40.
                if (cbAutoSort.Checked && !cbAutoSpacing.Checked)
                {
                    float fInput;
                    if (rowIndex == 0)
                    {
                        fInput = 0;
                        // With at least three real rows, the next row inward is also moved between
                        // its neighbours. For example, at the top with the third row at 30, the
                        // second row becomes 15.
                        if (dataGridView.Rows.Count - 1 > 2)
                        {
                            dataGridView.Rows[rowIndex + 1].Cells[0].Value = Scaling.Scale(50f, 0f, 100f, fInput, Convert.ToSingle((dataGridView.Rows[rowIndex + 2].Cells[0].Value)));
                        }
                    }
                    else if (rowIndex == dataGridView.Rows.Count - 2)
                    {
                        fInput = 100f;
                        if (dataGridView.Rows.Count - 1 > 2)
                        {
                            dataGridView.Rows[rowIndex - 1].Cells[0].Value = Scaling.Scale(50f, 0f, 100f, Convert.ToSingle((dataGridView.Rows[rowIndex - 2].Cells[0].Value)), fInput);
                        }
                    }
                    else
                    {
                        fInput = Scaling.Scale(50f, 0f, 100f, Convert.ToSingle((dataGridView.Rows[rowIndex - 1].Cells[0].Value)), Convert.ToSingle((dataGridView.Rows[rowIndex + 1].Cells[0].Value)));
                    }
                    dataGridView.Rows[rowIndex].Cells[0].Value = fInput;
                }
                // Cleared before the rebuild, so later user edits are handled again.
                m_bInhibitValueChangeEvent = false;
                m_bPaletteChanged = true;
                CreatePalette();
                UpdatePalette();
                if (cbAutoSort.Checked || cbAutoSpacing.Checked)
                {
                    int dsp = dataGridView.FirstDisplayedScrollingRowIndex;
                    LoadParameterListToDataGrid();
                    dataGridView.FirstDisplayedScrollingRowIndex = dsp;
                }
                UpdateThermalImage();
                UpdateHistory();
            }
        }
    }
}
