/*
 * Dialog that lists objects with their class and attribute values and lets the user remove some of
 * them. It works on its own copy of the IDs; a right-click menu adds the main frame's object
 * actions, and a double-click opens the object. After closing, IDs tells the caller whether the
 * list changed.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Lists objects with their attribute values. Objects can be removed from the list; IDs then gives
	/// the objects left (null when the list was not changed).
	/// </summary>
	public class ObjectsViewerForm : Form
	{
		private MainFrame mainFrame;
		private ArrayList ids;
		private bool changed;
		private ListView lstObjects;
		private Button btnRemove;
		private Button btnOK;
		private Button btnCancel;

		public ObjectsViewerForm(MainFrame mainFrame, IList ids, string title)
		{
			this.mainFrame = mainFrame;
			// Copies the list so removals never touch the caller's list; null gives an empty list.
			this.ids = ids == null ? new ArrayList() : new ArrayList(ids);
			InitializeComponent();
			this.Text = title;

			AdWrapper database = mainFrame.Database;
			foreach (AdUniqueID id in this.ids)
			{
				AdObject theObject = database.GetObject(id);
				string values = "";
				foreach (AdAttributeValue value in theObject.Values)
					values += (values == "" ? "" : "; ") + ((AdAttribute)database.GetLocalItem(value.MetaAttributeID)).Label + " = " + value.Value;
				ListViewItem item = new ListViewItem(new string[] { theObject.Label, ((AdClass)database.GetLocalItem(theObject.MetaClassID)).Label, values });
				item.Tag = id;
				lstObjects.Items.Add(item);
			}
		}

		public IList IDs
		{
			get
			{
				// Null means cancelled or nothing removed, so the caller can keep its list
				// unchanged.
				if (DialogResult != DialogResult.OK || !changed)
					return null;
				return ids;
			}
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			// Enumerates a copy, because removing items from the view changes SelectedItems during
			// the loop.
			foreach (ListViewItem item in new ArrayList(lstObjects.SelectedItems))
			{
				ids.Remove(item.Tag);
				lstObjects.Items.Remove(item);
				changed = true;
			}
		}

		private void lstObjects_MouseUp(object sender, MouseEventArgs e)
		{
			ListViewItem item = lstObjects.GetItemAt(e.X, e.Y);
			// Only a right-click on an item opens the menu.
			if (item == null || e.Button != MouseButtons.Right)
				return;
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add(btnRemove.Text, new System.EventHandler(btnRemove_Click));
			// The main frame appends its own commands for the clicked object.
			mainFrame.AddObjectMenuItems(menu, (AdUniqueID)item.Tag);
			menu.Show(lstObjects, new Point(e.X, e.Y));
		}

		private void lstObjects_DoubleClick(object sender, System.EventArgs e)
		{
			if (lstObjects.SelectedItems.Count > 0)
				mainFrame.ShowObject((AdUniqueID)lstObjects.SelectedItems[0].Tag);
		}

		private void InitializeComponent()
		{
			this.lstObjects = new ListView();
			this.btnRemove = new Button();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.lstObjects.View = View.Details;
			this.lstObjects.FullRowSelect = true;
			this.lstObjects.Columns.Add("Object", 150, HorizontalAlignment.Left);
			this.lstObjects.Columns.Add("Class", 90, HorizontalAlignment.Left);
			this.lstObjects.Columns.Add("Values", 360, HorizontalAlignment.Left);
			this.lstObjects.SetBounds(8, 8, 610, 300);
			this.lstObjects.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstObjects.MouseUp += new MouseEventHandler(this.lstObjects_MouseUp);
			this.lstObjects.DoubleClick += new System.EventHandler(this.lstObjects_DoubleClick);
			this.btnRemove.Text = "Remove";
			this.btnRemove.SetBounds(8, 316, 75, 24);
			this.btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			this.btnOK.Text = "OK";
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.SetBounds(462, 316, 75, 24);
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.SetBounds(543, 316, 75, 24);
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ClientSize = new Size(626, 348);
			this.Controls.AddRange(new Control[] { this.lstObjects, this.btnRemove, this.btnOK, this.btnCancel });
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
