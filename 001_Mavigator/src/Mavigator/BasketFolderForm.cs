/*
 * Dialog that edits a basket folder's name and description: the constructor fills the title and
 * both boxes, and the caller reads BasketName and BasketDescription after OK closes it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Name and description of a basket folder.
	/// </summary>
	public class BasketFolderForm : Form
	{
		private MainFrame mainFrame;
		private TextBox txtName;
		private TextBox txtDescription;
		private Button btnOK;
		private Button btnCancel;

		public BasketFolderForm(MainFrame mainFrame, string title, string name, string description)
		{
			this.mainFrame = mainFrame;
			InitializeComponent();
			this.Text = title;
			txtName.Text = name;
			txtDescription.Text = description;
		}

		public string BasketName
		{
			get { return txtName.Text; }
		}

		public string BasketDescription
		{
			get { return txtDescription.Text; }
		}

		private void InitializeComponent()
		{
			Label lblName = new Label();
			Label lblDescription = new Label();
			this.txtName = new TextBox();
			this.txtDescription = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			lblName.Text = "Name:";
			lblName.SetBounds(8, 11, 80, 20);
			this.txtName.SetBounds(90, 8, 240, 21);
			lblDescription.Text = "Description:";
			lblDescription.SetBounds(8, 39, 80, 20);
			this.txtDescription.Multiline = true;
			this.txtDescription.SetBounds(90, 36, 240, 80);
			this.btnOK.Text = "OK";
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.SetBounds(174, 124, 75, 24);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.SetBounds(255, 124, 75, 24);
			this.ClientSize = new Size(340, 156);
			this.Controls.AddRange(new Control[] { lblName, this.txtName, lblDescription, this.txtDescription, this.btnOK, this.btnCancel });
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
