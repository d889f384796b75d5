using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Palette_Generator
{
    /// <summary>
    /// About window: product name, version and the text of AboutInfo.Description.
    /// </summary>
    public class AboutBox1 : Form
    {
        public AboutBox1()
        {
            Label lblProduct = new Label();
            lblProduct.Text = "Palette Generator";
            lblProduct.Font = new Font(Font.FontFamily, 14F, FontStyle.Bold);
            lblProduct.Location = new Point(12, 12);
            lblProduct.AutoSize = true;

            Label lblVersion = new Label();
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
            lblVersion.Location = new Point(12, 48);
            lblVersion.AutoSize = true;

            TextBox txtDescription = new TextBox();
            txtDescription.Multiline = true;
            txtDescription.ReadOnly = true;
            txtDescription.ScrollBars = ScrollBars.Vertical;
            txtDescription.Text = AboutInfo.Description().ToString();
            txtDescription.Location = new Point(12, 76);
            txtDescription.Size = new Size(456, 240);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(393, 326);

            this.Controls.AddRange(new Control[] { lblProduct, lblVersion, txtDescription, btnOk });
            this.AcceptButton = btnOk;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(480, 361);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About Palette Generator";
        }
    }
}
