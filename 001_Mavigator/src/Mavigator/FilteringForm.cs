/*
 * Dialog that edits one predicate of a filter condition from a class's attributes. Picking an
 * attribute rebuilds the operator list for its type, and GetValueText turns the typed value into a
 * literal matching that type. Canceled stays true unless OK was pressed.
 */
using System.Drawing;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;
using Odra.Store;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Edits one predicate of a condition: an attribute of the class, an operator and a value.
	/// The value is given back as an SBQL literal (strings quoted).
	/// </summary>
	public class FilteringForm : Form
	{
		private AdClass aClass;
		/// <summary>
		/// Only btnOK_Click clears this, so Esc, Cancel or closing the window all read as canceled.
		/// </summary>
		private bool canceled = true;
		private ComboBox cmbAttribute;
		private ComboBox cmbOperator;
		private TextBox txtValue;
		private Button btnOK;
		private Button btnCancel;

		public FilteringForm(gcPredicate p, AdClass aClass)
		{
			this.aClass = aClass;
			InitializeComponent();
			this.Text = aClass.Label;
			foreach (AdAttribute attribute in aClass.Attributes)
				cmbAttribute.Items.Add(attribute.Name);
			// Selecting an attribute fires cmbAttribute_SelectedIndexChanged, which narrows the
			// operators first; the predicate's operator is chosen after that, and falls back to
			// "=" when, for example, "<" is not offered for a string attribute.
			cmbAttribute.SelectedItem = p.AttributeName;
			if (cmbAttribute.SelectedIndex < 0 && cmbAttribute.Items.Count > 0)
				cmbAttribute.SelectedIndex = 0;
			cmbOperator.SelectedItem = p.OperatorName;
			if (cmbOperator.SelectedIndex < 0)
				cmbOperator.SelectedIndex = 0;
			// Quotes are stripped for display; GetValueText puts them back for string attributes.
			txtValue.Text = p.ValueText.Trim('"');
		}

		public bool Canceled
		{
			get { return canceled; }
		}

		/// <summary>
		/// Looks the attribute up by the selected name, first match wins; null when nothing is
		/// selected.
		/// </summary>
		private AdAttribute SelectedAttribute
		{
			get
			{
				foreach (AdAttribute attribute in aClass.Attributes)
					if (attribute.Name == (string)cmbAttribute.SelectedItem)
						return attribute;
				return null;
			}
		}

		public string GetAttributeName()
		{
			return (string)cmbAttribute.SelectedItem;
		}

		public string GetOperatorName()
		{
			return (string)cmbOperator.SelectedItem;
		}

		public string GetValueText()
		{
			string value = txtValue.Text.Trim();
			// For a string attribute, typed abc or "abc" both give "abc" in quotes; for a Boolean,
			// True gives true; other types pass the trimmed text unchanged.
			if (SelectedAttribute != null && SelectedAttribute.TypeI == DataStore.STRING_TYPE)
				return "\"" + value.Trim('"') + "\"";
			if (SelectedAttribute != null && SelectedAttribute.TypeI == DataStore.BOOLEAN_TYPE)
				return value.ToLower();
			return value;
		}

		// Strings and Booleans are only compared for (in)equality.
		private void cmbAttribute_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Keeps the previous operator when it is still offered.
			object selected = cmbOperator.SelectedItem;
			cmbOperator.Items.Clear();
			cmbOperator.Items.AddRange(new object[] { "=", "<>" });
			if (SelectedAttribute != null && SelectedAttribute.TypeI != DataStore.STRING_TYPE && SelectedAttribute.TypeI != DataStore.BOOLEAN_TYPE)
				cmbOperator.Items.AddRange(new object[] { "<", ">" });
			cmbOperator.SelectedItem = selected;
			if (cmbOperator.SelectedIndex < 0)
				cmbOperator.SelectedIndex = 0;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			canceled = false;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void InitializeComponent()
		{
			this.cmbAttribute = new ComboBox();
			this.cmbOperator = new ComboBox();
			this.txtValue = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.cmbAttribute.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbAttribute.SetBounds(8, 8, 140, 21);
			this.cmbAttribute.SelectedIndexChanged += new System.EventHandler(this.cmbAttribute_SelectedIndexChanged);
			this.cmbOperator.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbOperator.Items.AddRange(new object[] { "=", "<>", "<", ">" });
			this.cmbOperator.SetBounds(156, 8, 50, 21);
			this.txtValue.SetBounds(214, 8, 150, 21);
			this.btnOK.Text = "OK";
			this.btnOK.SetBounds(208, 40, 75, 24);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.SetBounds(289, 40, 75, 24);
			this.ClientSize = new Size(372, 72);
			this.Controls.AddRange(new Control[] { this.cmbAttribute, this.cmbOperator, this.txtValue, this.btnOK, this.btnCancel });
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
