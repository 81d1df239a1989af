/*
 * Window for writing, compiling, loading and saving the C# source of the active extensions held by
 * the main frame's engine. The text box is a draft: in this form the engine takes the text only in
 * CompileSource, which then rebuilds the method list on the right from the engine's method names
 * and reports to the main frame's status line. Load and Save move text between the box and a file
 * in the extensions folder and leave the engine and the list untouched. getDefaultSourceCode
 * supplies the starting source.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace com.mt.Mavigator.ActiveExtensions
{
	/// <summary>
	/// Editor of the active extensions' source: compiles it and lists its extension methods
	/// (public static, with the parameters IList and AdWrapper), loads and saves it in MainFrame.ActiveExtensionsPath.
	/// </summary>
	public class FormActiveExtensionsEditor : Form
	{
		private MainFrame mainFrame;
		private TextBox txtSource;
		private ListBox lstMethods;
		private Panel pnlButtons;
		private Button btnCompile;
		private Button btnLoad;
		private Button btnSave;
		private Button btnClose;

		/// <summary>
		/// Shows the engine's current source and the methods it already has, without compiling
		/// anything.
		/// </summary>
		public FormActiveExtensionsEditor(MainFrame mainFrame)
		{
			this.mainFrame = mainFrame;
			InitializeComponent();
			txtSource.Text = mainFrame.ActiveExtensionEngine.SourceCode;
			ListMethods();
		}

		public string SourceCode
		{
			get { return txtSource.Text; }
			set { txtSource.Text = value; }
		}

		public ListBox Methods
		{
			get { return lstMethods; }
		}

		/// <summary>Compiles the source shown; errors are reported with their lines.</summary>
		public bool CompileSource()
		{
			// The box's text must reach the engine before Compile, or a loaded or edited source
			// would not be the one compiled.
			mainFrame.ActiveExtensionEngine.SourceCode = txtSource.Text;
			bool compiled = mainFrame.ActiveExtensionEngine.Compile();
			// The list is rebuilt whether or not compiling succeeded, so it always mirrors what
			// the engine now reports.
			ListMethods();
			// With three listed methods the status reads "Active extensions compiled: 3
			// method(s)".
			mainFrame.Status = compiled ? "Active extensions compiled: " + lstMethods.Items.Count + " method(s)" : "Active extensions not compiled";
			return compiled;
		}

		public void LoadSource(string fileName)
		{
			// Replaces only the shown text; the engine and the method list stay as they were until
			// the next compile.
			txtSource.Text = File.ReadAllText(fileName);
		}

		public void SaveSource(string fileName)
		{
			// Writes the box as it is, compiled or not.
			File.WriteAllText(fileName, txtSource.Text);
		}

		private void ListMethods()
		{
			lstMethods.Items.Clear();
			foreach (string name in mainFrame.ActiveExtensionEngine.MethodsNames)
				lstMethods.Items.Add(name);
		}

		private FileDialog PrepareDialog(FileDialog dialog)
		{
			// Creates the extensions folder if it is missing, so the dialog can open in it; an
			// existing folder is left as it is.
			Directory.CreateDirectory(MainFrame.ActiveExtensionsPath);
			dialog.InitialDirectory = MainFrame.ActiveExtensionsPath;
			dialog.Filter = "C# source (*.cs)|*.cs|All files (*.*)|*.*";
			return dialog;
		}

		private void btnLoad_Click(object sender, System.EventArgs e)
		{
			FileDialog dialog = PrepareDialog(new OpenFileDialog());
			if (dialog.ShowDialog() == DialogResult.OK)
				LoadSource(dialog.FileName);
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			FileDialog dialog = PrepareDialog(new SaveFileDialog());
			if (dialog.ShowDialog() == DialogResult.OK)
				SaveSource(dialog.FileName);
		}

		/// <summary>
		/// Every button sits at y 6 on the bottom panel, 80 by 24; the x values 8, 92 and 176 leave
		/// a 4-pixel gap. A null handler attaches nothing, as for Close, which ends the form
		/// through its DialogResult.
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

		/// <summary>
		/// Docked controls are laid out from the last added to the first, so the button panel takes
		/// the bottom edge, the method list the right side above it, and the source box fills the
		/// rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtSource = new TextBox();
			this.lstMethods = new ListBox();
			this.pnlButtons = new Panel();
			this.pnlButtons.Dock = DockStyle.Bottom;
			this.pnlButtons.Height = 36;
			this.btnCompile = AddButton("Compile", 8, new System.EventHandler(delegate { CompileSource(); }));
			this.btnLoad = AddButton("Load...", 92, new System.EventHandler(this.btnLoad_Click));
			this.btnSave = AddButton("Save...", 176, new System.EventHandler(this.btnSave_Click));
			this.btnClose = AddButton("Close", 600, null);
			this.btnClose.DialogResult = DialogResult.OK;
			this.txtSource.Multiline = true;
			this.txtSource.AcceptsTab = true;
			this.txtSource.AcceptsReturn = true;
			this.txtSource.WordWrap = false;
			this.txtSource.ScrollBars = ScrollBars.Both;
			this.txtSource.Font = new Font(FontFamily.GenericMonospace, 9F);
			this.txtSource.Dock = DockStyle.Fill;
			this.lstMethods.Dock = DockStyle.Right;
			this.lstMethods.Width = 180;
			this.ClientSize = new Size(690, 460);
			this.Controls.Add(this.txtSource);
			this.Controls.Add(this.lstMethods);
			this.Controls.Add(this.pnlButtons);
			this.CancelButton = this.btnClose;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Active extensions editor";
		}

		/// <summary>
		/// The extensions Mavigator starts with.
		/// </summary>
		public static string getDefaultSourceCode()
		{
			// In this verbatim string each doubled quote is one quote in the compiled text. It
			// declares one class with three public static (IList, AdWrapper) methods;
			// NumericAttributes has no access modifier, so it is private.
			return
@"using System;
using System.Collections;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;
using com.mt.Mavigator.ActiveExtensions;

// Each public static method with the parameters (IList IDs, AdWrapper wrapper) is an active extension:
// it runs on the marked objects of a class or on the objects of a basket folder.
public class MavigatorExtensions
{
	// The numeric (integer or real) attributes of the class of the first object.
	static ArrayList NumericAttributes(IList IDs, AdWrapper wrapper)
	{
		ArrayList attributes = new ArrayList();
		if (IDs == null || IDs.Count == 0)
			return attributes;
		AdClass theClass = (AdClass)wrapper.GetLocalItem(wrapper.GetClassID((AdUniqueID)IDs[0]));
		foreach (AdAttribute attribute in theClass.Attributes)
			if (attribute.TypeI == 2 || attribute.TypeI == 3)
				attributes.Add(attribute);
		return attributes;
	}

	public static void CountObjects(IList IDs, AdWrapper wrapper)
	{
		MessageBox.Show(""Number of objects: "" + (IDs == null ? 0 : IDs.Count), ""Count objects"");
	}

	public static void MinimumAndMaximum(IList IDs, AdWrapper wrapper)
	{
		string text = """";
		foreach (AdAttribute attribute in NumericAttributes(IDs, wrapper))
		{
			AdObject minObject = null, maxObject = null;
			int counter = 0;
			double min = ActiveExtensionsUsefulMethods.GetMinValue(wrapper, IDs, attribute, ref minObject, ref counter);
			double max = ActiveExtensionsUsefulMethods.GetMaxValue(wrapper, IDs, attribute, ref maxObject, ref counter);
			text += attribute.Name + "": minimum "" + min + "" ("" + minObject.Label + ""), maximum "" + max + "" ("" + maxObject.Label + "")\n"";
		}
		MessageBox.Show(text == """" ? ""The objects have no numeric attribute."" : text, ""Minimum and maximum"");
	}

	public static void ProjectObjects(IList IDs, AdWrapper wrapper)
	{
		ArrayList attributes = NumericAttributes(IDs, wrapper);
		if (attributes.Count < 2)
		{
			MessageBox.Show(""A projection needs two numeric attributes."", ""Project objects"");
			return;
		}
		new ActiveProjectionForm(wrapper, (AdAttribute)attributes[0], (AdAttribute)attributes[1], IDs).Show();
	}
}
";
		}
	}
}
