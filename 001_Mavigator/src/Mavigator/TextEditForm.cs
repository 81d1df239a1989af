/*
 * Dialog that edits a multi-line text under a given title; the caller reads TextToEdit after OK.
 * The box does not accept Return, so Enter presses OK instead of breaking the line.
 */
using System.Drawing;
using System.Windows.Forms;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Dialog that edits a text (MainFrame.EditString).
	/// </summary>
	public class TextEditForm : Form
	{
		private TextBox txtText;
		private Button btnOK;
		private Button btnCancel;

		public TextEditForm(string dialogTitle, string stringToEdit)
		{
			InitializeComponent();
			this.Text = dialogTitle;
			txtText.Text = stringToEdit;
		}

		public string TextToEdit
		{
			get { return txtText.Text; }
		}

		private void InitializeComponent()
		{
			this.txtText = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.txtText.Multiline = true;
			this.txtText.ScrollBars = ScrollBars.Vertical;
			this.txtText.SetBounds(8, 8, 324, 120);
			this.btnOK.Text = "OK";
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.SetBounds(176, 136, 75, 24);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.SetBounds(257, 136, 75, 24);
			this.ClientSize = new Size(340, 168);
			this.Controls.AddRange(new Control[] { this.txtText, this.btnOK, this.btnCancel });
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
