using System;
using System.Drawing;
using System.Windows.Forms;
using Valvobex.Atlas.Image;

namespace Palette_Generator
{
    /// <summary>
    /// Aligns the visual image of an MSX fusion: the arrows pan Fusion.PanX/PanY by the chosen
    /// step, as Form1's MSX Aligner group does.
    /// </summary>
    public class MSXAligner : Form
    {
        private ThermalImageFile m_clImage;
        private PictureBox pbImage;
        private ComboBox cbStep;

        public MSXAligner(ref ThermalImageFile image)
        {
            m_clImage = image;

            pbImage = new PictureBox();
            pbImage.Location = new Point(12, 12);
            pbImage.Size = new Size(480, 360);
            pbImage.SizeMode = PictureBoxSizeMode.Zoom;

            Label lblStep = new Label();
            lblStep.Text = "Step:";
            lblStep.Location = new Point(504, 15);
            lblStep.AutoSize = true;
            cbStep = new ComboBox();
            cbStep.DropDownStyle = ComboBoxStyle.DropDownList;
            cbStep.Items.AddRange(new object[] { Form1.StepAmounts.Single, Form1.StepAmounts.Double, Form1.StepAmounts.Five, Form1.StepAmounts.Ten });
            cbStep.SelectedIndex = 0;
            cbStep.Location = new Point(545, 12);
            cbStep.Size = new Size(80, 24);

            this.Controls.AddRange(new Control[] {
                pbImage, lblStep, cbStep,
                PanButton("Up", 545, 60, 0, 1),
                PanButton("Left", 504, 94, 1, 0),
                PanButton("Right", 586, 94, -1, 0),
                PanButton("Down", 545, 128, 0, -1) });

            Button btnClose = new Button();
            btnClose.Text = "Close";
            btnClose.DialogResult = DialogResult.OK;
            btnClose.Location = new Point(550, 349);
            this.Controls.Add(btnClose);

            this.AcceptButton = btnClose;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(640, 384);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "MSX Aligner";
            UpdateImage();
        }

        /// <summary>
        /// Up and Left increase PanY and PanX; Down and Right decrease them.
        /// </summary>
        private Button PanButton(string text, int x, int y, int dx, int dy)
        {
            Button button = new Button();
            button.Text = text;
            button.Location = new Point(x, y);
            button.Size = new Size(50, 30);
            button.Click += (s, e) =>
            {
                if ((m_clImage == null) || (m_clImage.Fusion == null))
                {
                    return;
                }
                int step = (int)(Form1.StepAmounts)cbStep.SelectedItem;
                m_clImage.Fusion.PanX += dx * step;
                m_clImage.Fusion.PanY += dy * step;
                UpdateImage();
            };
            return button;
        }

        private void UpdateImage()
        {
            if (m_clImage != null)
            {
                pbImage.Image = m_clImage.Image;
            }
        }
    }
}
