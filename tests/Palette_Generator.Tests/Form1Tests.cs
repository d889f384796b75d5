using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ValvobexLeptonInterface;
using Xunit;

namespace Palette_Generator.Tests
{
    public class Form1Tests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static void InAnotherWorkingFolder(Action action)
        {
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Path.GetTempPath());
            try
            {
                action();
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Fact]
        public void Starts_FromAnotherWorkingFolder()
        {
            InAnotherWorkingFolder(() => new Form1().Dispose());
        }

        [Fact]
        public void GraphEditor_Opens_FromAnotherWorkingFolder()
        {
            using (Form1 form = new Form1())
            {
                InAnotherWorkingFolder(() => typeof(Form1).GetMethod("OpenGraphEditor", Private).Invoke(form, null));
                ((Form)typeof(Form1).GetField("m_clGraphEditor", Private).GetValue(form)).Dispose();
            }
        }

        [Fact]
        public void DragDrop_OnPlaceholderRow_MovesStopToTheEnd()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                DataGridView grid = (DataGridView)typeof(Form1).GetField("dataGridView", Private).GetValue(form);
                // Drag the black stop at 0 onto the empty new-row placeholder.
                typeof(Form1).GetField("m_clDragDropRow", Private).SetValue(form, grid.Rows[0]);
                typeof(Form1).GetField("m_nSelectedRowIndex", Private).SetValue(form, 0);
                Rectangle r = grid.GetRowDisplayRectangle(grid.NewRowIndex, false);
                Point p = grid.PointToScreen(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
                typeof(Form1).GetMethod("DataGridView_DragDrop", Private)
                    .Invoke(form, new object[] { grid, new DragEventArgs(null, 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move) });

                ColorLinearization palette = (ColorLinearization)typeof(Form1).GetField("m_clPalette", Private).GetValue(form);
                Assert.Equal(100f, palette.ParameterList.Single(s => s.OutputColor.Equals(new RGBColor(0, 0, 0))).Input);
            }
        }

        [Fact]
        public void GraphEditorEdit_AfterUndo_KeepsTheEntryUndoneTo()
        {
            using (Form1 form = new Form1())
            {
                FieldInfo paletteField = typeof(Form1).GetField("m_clPalette", Private);
                MethodInfo graphEdited = typeof(Form1).GetMethod("graphEditor_PaletteUpdated", Private);
                Func<RGBColor> firstStop = () => ((ColorLinearization)paletteField.GetValue(form)).ParameterList[0].OutputColor;
                // The graph editor changes the shared palette, then tells the form.
                Action<RGBColor> editInGraph = color =>
                {
                    ((ColorLinearization)paletteField.GetValue(form)).SetParameters(new[]
                        { new ColorLinearizationParameter(0, color), new ColorLinearizationParameter(100, new RGBColor(255, 255, 255)) }.ToList());
                    graphEdited.Invoke(form, new object[] { null, EventArgs.Empty });
                };
                RGBColor start = firstStop();

                editInGraph(new RGBColor(255, 0, 0));
                typeof(Form1).GetMethod("Undo", Private).Invoke(form, null);
                editInGraph(new RGBColor(0, 0, 255));
                typeof(Form1).GetMethod("Undo", Private).Invoke(form, null);

                Assert.Equal(start, firstStop());
            }
        }

        [Fact]
        public void Undo_ToFewerStops_WhileScrolledDown_KeepsTheFirstShownRowInTheGrid()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                DataGridView grid = (DataGridView)typeof(Form1).GetField("dataGridView", Private).GetValue(form);
                ColorLinearization palette = (ColorLinearization)typeof(Form1).GetField("m_clPalette", Private).GetValue(form);
                palette.SetParameters(Enumerable.Range(0, 40).Select(i => new ColorLinearizationParameter(i * 2.5f, new RGBColor((byte)i, 0, 0))).ToList());
                typeof(Form1).GetMethod("graphEditor_PaletteUpdated", Private).Invoke(form, new object[] { null, EventArgs.Empty });
                grid.FirstDisplayedScrollingRowIndex = 35;

                typeof(Form1).GetMethod("Undo", Private).Invoke(form, null);

                Assert.InRange(grid.FirstDisplayedScrollingRowIndex, 0, grid.Rows.Count - 1);
            }
        }
    }
}
