/*
 * Wait box with a centred bold caption that SetCaption changes; it has no close box and no taskbar
 * entry.
 */
using System.Drawing;
using System.Windows.Forms;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Modal "please wait" box shown while a worker thread runs (MainFrame.ShowWait/HideWait).
	/// </summary>
	public class ProgressWaitForm : Form
	{
		private Label lblCaption;

		public ProgressWaitForm()
		{
			InitializeComponent();
		}

		public void SetCaption(string caption)
		{
			lblCaption.Text = caption;
		}

		private void InitializeComponent()
		{
			this.lblCaption = new Label();
			this.lblCaption.Dock = DockStyle.Fill;
			this.lblCaption.TextAlign = ContentAlignment.MiddleCenter;
			this.lblCaption.Font = new Font(this.Font.FontFamily, 10F, FontStyle.Bold);
			this.ClientSize = new Size(320, 80);
			this.Controls.Add(this.lblCaption);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = MainFrame.programName;
		}
	}
}
