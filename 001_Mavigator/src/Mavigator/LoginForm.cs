/*
 * Open-database dialog: it collects the address, database name, user, password and the new-user
 * choice, and OK hands them to MainFrame.OpenDatabase before closing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace com.mt.Mavigator
{
	/// <summary>
	/// File > Open: where and which database to open, and who opens it (an existing user, or a new one).
	/// </summary>
	public class LoginForm : Form
	{
		public const string DefaultScheme = "Default scheme";
		public const string SecondScheme = "Customers and employees scheme";

		private MainFrame mainFrame;
		private ComboBox cmbAddress;
		private TextBox txtName;
		private TextBox txtUser;
		private TextBox txtPassword;
		private CheckBox chkNewUser;
		private Button btnOK;
		private Button btnCancel;

		public LoginForm(MainFrame mainFrame)
		{
			this.mainFrame = mainFrame;
			InitializeComponent();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// A blank user name keeps the dialog open with a warning and opens nothing.
			if (txtUser.Text.Trim() == "")
			{
				MainFrame.ShowWarning("Enter the user's name.");
				return;
			}
			// The database is opened here, before the dialog closes, with the user name trimmed
			// and the password passed as typed.
			mainFrame.OpenDatabase(cmbAddress.Text, txtName.Text, txtUser.Text.Trim(), txtPassword.Text, chkNewUser.Checked);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private Label AddLabel(string text, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(8, y + 3, 90, 20);
			this.Controls.Add(label);
			return label;
		}

		private void InitializeComponent()
		{
			this.cmbAddress = new ComboBox();
			this.txtName = new TextBox();
			this.txtUser = new TextBox();
			this.txtPassword = new TextBox();
			this.chkNewUser = new CheckBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();

			AddLabel("Address:", 8);
			this.cmbAddress.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbAddress.Items.AddRange(new object[] { DefaultScheme, SecondScheme });
			this.cmbAddress.SelectedIndex = 0;
			this.cmbAddress.SetBounds(100, 8, 220, 21);
			AddLabel("Database:", 36);
			this.txtName.Text = "Northwind";
			this.txtName.SetBounds(100, 36, 220, 21);
			AddLabel("User:", 64);
			this.txtUser.SetBounds(100, 64, 220, 21);
			AddLabel("Password:", 92);
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.SetBounds(100, 92, 220, 21);
			this.chkNewUser.Text = "New user";
			this.chkNewUser.SetBounds(100, 120, 220, 21);
			this.btnOK.Text = "OK";
			this.btnOK.SetBounds(164, 152, 75, 24);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.SetBounds(245, 152, 75, 24);

			this.ClientSize = new Size(330, 186);
			this.Controls.AddRange(new Control[] { this.cmbAddress, this.txtName, this.txtUser, this.txtPassword,
				this.chkNewUser, this.btnOK, this.btnCancel });
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Open database";
		}
	}
}
