/*
 * A small fixed-size dialog built in code, with a label, a text box, and OK and Cancel buttons
 * whose DialogResult values close it. The label and title depend on whether a camera model or an
 * application is being asked for. After ShowDialog, the caller reads the typed text from
 * ModelName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valvobex.LicenseManager
{
	/// <summary>
	/// Asks for the name of a camera model or an application that is not in the registration lists.
	/// </summary>
	internal class AddModelDialog : Form
	{
		private Label labelModelName;
		private TextBox textBoxModelName;
		private Button buttonOK;
		private Button buttonCancel;

		public AddModelDialog(bool isCamera)
		{
			this.labelModelName = new Label();
			this.textBoxModelName = new TextBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.labelModelName.Location = new Point(12, 12);
			this.labelModelName.Size = new Size(260, 20);
			this.labelModelName.Text = isCamera ? "Camera model:" : "Application:";
			this.textBoxModelName.Location = new Point(12, 35);
			this.textBoxModelName.Size = new Size(260, 20);
			this.buttonOK.Location = new Point(116, 65);
			this.buttonOK.Text = "OK";
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonCancel.Location = new Point(197, 65);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			// AcceptButton and CancelButton make Enter and Escape act as OK and Cancel.
			base.AcceptButton = this.buttonOK;
			base.CancelButton = this.buttonCancel;
			base.ClientSize = new Size(284, 100);
			base.Controls.AddRange(new Control[] { this.labelModelName, this.textBoxModelName, this.buttonOK, this.buttonCancel });
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = isCamera ? "Add camera" : "Add application";
		}

		public string ModelName
		{
			get
			{
				// The text is returned as typed, without trimming or checks, whichever button
				// closed the dialog.
				return this.textBoxModelName.Text;
			}
		}
	}
}
