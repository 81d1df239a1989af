using System.Drawing;
using System.Windows.Forms;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Window shown while Mavigator starts.
	/// </summary>
	public class SplashForm : Form
	{
		private Label lblName;
		private Label lblInformation;

		public SplashForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Paints the window at once: MainFrame refreshes it and then keeps the UI thread busy while it starts.
		/// </summary>
		public override void Refresh()
		{
			Application.DoEvents();
			base.Refresh();
		}

		/// <summary>
		/// lblInformation is added first because the last-added control docks first, so the name
		/// keeps the top.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblName = new Label();
			this.lblInformation = new Label();
			this.lblName.Dock = DockStyle.Top;
			this.lblName.Height = 70;
			this.lblName.TextAlign = ContentAlignment.MiddleCenter;
			this.lblName.Font = new Font(this.Font.FontFamily, 24F, FontStyle.Bold);
			this.lblName.Text = MainFrame.programName;
			this.lblInformation.Dock = DockStyle.Fill;
			this.lblInformation.TextAlign = ContentAlignment.MiddleCenter;
			this.lblInformation.Text = "Version " + MainFrame.Version + "\n\n" + MainFrame.copyright + "\n" + MainFrame.contactInformation;
			this.ClientSize = new Size(420, 180);
			this.Controls.Add(this.lblInformation);
			this.Controls.Add(this.lblName);
			this.BackColor = Color.White;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
		}
	}
}
