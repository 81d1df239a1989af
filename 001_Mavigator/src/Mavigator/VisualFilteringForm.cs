/*
 * A dialog for building a condition over one class's attributes in an embedded
 * GraphicalConditionControl; on OK it turns the condition into a where-clause text and filters the
 * class on a worker thread. The clause is stored in a field before the thread starts, and the
 * thread reads it from there. The wait display is shown on the UI thread and hidden by the worker
 * once PerformFiltering returns.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;
using com.mt.UndoManager;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Builds a condition of predicates over the attributes of a class (GraphicalConditionControl);
	/// OK marks the objects of the class that satisfy it.
	/// </summary>
	public class VisualFilteringForm : Form
	{
		private MainFrame mainFrame;
		private AdClass aClass;
		private IUndoManager undoManager;
		private string whereClause;
		private GraphicalConditionControl conditionControl;
		private Panel pnlButtons;
		private Button btnZoomIn;
		private Button btnZoomReset;
		private Button btnZoomOut;
		private Button btnOK;
		private Button btnCancel;

		public VisualFilteringForm(string title, MainFrame mainFrame, AdClass aClass, IUndoManager undoManager)
		{
			this.mainFrame = mainFrame;
			this.aClass = aClass;
			this.undoManager = undoManager;
			this.conditionControl = new GraphicalConditionControl(mainFrame, aClass, null);
			InitializeComponent();
			this.Text = title;
		}

		public GraphicalConditionControl ConditionControl
		{
			get { return conditionControl; }
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// A non-null incomplete item stops OK here, so the dialog stays open and keeps the
			// condition being edited.
			if (conditionControl.GetIncompleteItem() != null)
			{
				MainFrame.ShowWarning("Complete every predicate first: a predicate marked " + MainFrame.GetString("INCOMPLETE") + " has no attribute, operator or value.");
				return;
			}
			whereClause = conditionControl.GetTextCriterion();
			// The worker starts before ShowWait and the form closes right after, so filtering can
			// still be running when the dialog has already returned OK.
			Thread thread = new Thread(new ThreadStart(ThreadProcFiltering));
			thread.Start();
			MainFrame.ShowWait(MainFrame.GetString("MainFrame.FIltering_"));
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void ThreadProcFiltering()
		{
			mainFrame.PerformFiltering(aClass, whereClause, undoManager);
			MainFrame.HideWait();
		}

		/// <summary>
		/// Buttons sit in one row, 6 px down and 80 by 24 each; a null handler leaves the click to
		/// the button's DialogResult, as for Cancel.
		/// </summary>
		private Button AddButton(string text, int x, System.EventHandler handler)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(x, 6, 80, 24);
			if (handler != null)
				button.Click += handler;
			this.pnlButtons.Controls.Add(button);
			return button;
		}

		private void InitializeComponent()
		{
			this.pnlButtons = new Panel();
			this.pnlButtons.Dock = DockStyle.Bottom;
			this.pnlButtons.Height = 36;
			this.btnZoomIn = AddButton("Zoom in", 8, new System.EventHandler(delegate { conditionControl.ZoomIn(); }));
			this.btnZoomReset = AddButton("Zoom reset", 92, new System.EventHandler(delegate { conditionControl.SetScale(1f); conditionControl.Invalidate(); }));
			this.btnZoomOut = AddButton("Zoom out", 176, new System.EventHandler(delegate { conditionControl.ZoomOut(); }));
			this.btnOK = AddButton("OK", 352, new System.EventHandler(this.btnOK_Click));
			this.btnCancel = AddButton("Cancel", 436, null);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.conditionControl.Dock = DockStyle.Fill;
			this.conditionControl.UseHighQuality = true;
			this.ClientSize = new Size(524, 360);
			this.Controls.Add(this.conditionControl);
			this.Controls.Add(this.pnlButtons);
			this.CancelButton = this.btnCancel;
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
