/*
 * Converts colors between System.Drawing.Color and the palette library's RGBColor, and handles the
 * About and Settings menu entries. The Settings entry copies the saved folders into the form's
 * folder fields through LoadSettings. It does so only if the dialog returns OK and the user then
 * answers Yes to a second prompt.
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
        private ValvobexLeptonInterface.RGBColor ColorToRGBColor(Color color)
        {
            return new ValvobexLeptonInterface.RGBColor(color.R, color.G, color.B);
        }

        private Color RGBColorToColor(ValvobexLeptonInterface.RGBColor color)
        {
            // The three-argument Color.FromArgb gives a fully opaque color (alpha 255). Alpha is
            // never carried either way, because RGBColor is built from red, green and blue only.
            return Color.FromArgb(color.R, color.G, color.B);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void configurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
        }

        private void aboutToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            AboutBox1 MyDialog = new AboutBox1();
            MyDialog.ShowDialog();
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SettingsBox MyDialog = new SettingsBox();
            // Cancelling either the dialog or the Yes/No prompt leaves the form's folder fields as
            // they were.
            if (MyDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string strMessage = "Do you want to update program settings from settings dialog?";
                string caption = "Load settings";
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                if (MessageBox.Show(strMessage, caption, buttons) == System.Windows.Forms.DialogResult.Yes)
                {
                    LoadSettings();
                }
            }
        }
    }
}
