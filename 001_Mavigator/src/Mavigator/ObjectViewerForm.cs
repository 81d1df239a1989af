/*
 * Read-only window for one object: one row per attribute value, then one row per link showing the
 * association and the linked object's label.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Shows one object: the values of its attributes and the objects it is linked to.
	/// </summary>
	public class ObjectViewerForm : Form
	{
		private MainFrame mainFrame;
		private ListView lstValues;
		private Button btnClose;

		public ObjectViewerForm(MainFrame mainFrame, AdUniqueID objectID)
		{
			this.mainFrame = mainFrame;
			InitializeComponent();

			AdWrapper database = mainFrame.Database;
			AdObject theObject = database.GetObject(objectID);
			AdClass theClass = (AdClass)database.GetLocalItem(theObject.MetaClassID);
			this.Text = theClass.Label + ": " + theObject.Label;

			foreach (AdAttributeValue value in theObject.Values)
			{
				AdAttribute attribute = (AdAttribute)database.GetLocalItem(value.MetaAttributeID);
				lstValues.Items.Add(new ListViewItem(new string[] { attribute.Label, value.Value }));
			}

			IList targets = new ArrayList();
			foreach (AdLink link in theObject.Links)
				targets.Add(link.TargetID);
			// Labels are fetched in one call for all link targets.
			IList labels = database.GetLabels(targets);
			// Row i pairs the i-th label with the i-th link, so this relies on labels coming back
			// in the order of the targets.
			for (int i = 0; i < labels.Count; i++)
			{
				AdAssociation association = (AdAssociation)database.GetLocalItem(theObject.Links[i].MetaAssociationID);
				lstValues.Items.Add(new ListViewItem(new string[] { association.Label, "-> " + ((AdLabel)labels[i]).Label }));
			}
		}

		private void InitializeComponent()
		{
			this.lstValues = new ListView();
			this.btnClose = new Button();
			this.lstValues.View = View.Details;
			this.lstValues.FullRowSelect = true;
			this.lstValues.Columns.Add("Attribute", 140, HorizontalAlignment.Left);
			this.lstValues.Columns.Add("Value", 220, HorizontalAlignment.Left);
			this.lstValues.SetBounds(8, 8, 370, 260);
			this.lstValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.btnClose.Text = "Close";
			this.btnClose.DialogResult = DialogResult.OK;
			this.btnClose.SetBounds(303, 276, 75, 24);
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ClientSize = new Size(386, 308);
			this.Controls.AddRange(new Control[] { this.lstValues, this.btnClose });
			this.AcceptButton = this.btnClose;
			this.CancelButton = this.btnClose;
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
