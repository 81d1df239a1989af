using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;
using com.mt.Mavigator;

namespace Tests
{
	// Starts Mavigator as its Main does, in a fresh copy of its folders, and opens the sample database.
	public static class Mavigator
	{
		/// <summary>
		/// Set by Start to the folder Files.NewLayout made; Restart, UserDataExists and the tests'
		/// paths all read it, so Start must run first.
		/// </summary>
		public static string Root;

		public static MainFrame Start()
		{
			Root = Files.NewLayout();
			return Restart();
		}

		// Starts Mavigator again in the same folders.
		public static MainFrame Restart()
		{
			// MainFrame is built with the copy's bin as current directory, as when started from
			// there, so it works in this copy and not in the test run's folder.
			Directory.SetCurrentDirectory(Path.Combine(Root, "bin"));
			// Messages left from an earlier start are dropped, so tests see only those from this
			// one.
			Gui.Messages.Clear();
			MainFrame frame = null;
			// The frame is built and shown on Mavigator's UI thread; the local is read only after
			// Gui.Run has returned.
			Gui.Run(delegate { frame = new MainFrame(); frame.Show(); });
			return frame;
		}

		public static MainFrame Open(string user, bool newUser)
		{
			MainFrame frame = Start();
			Login(frame, LoginForm.DefaultScheme, user, newUser);
			return frame;
		}

		// File > Open, filled in and confirmed.
		public static void Login(MainFrame frame, string address, string user, bool newUser)
		{
			Gui.Run(delegate
			{
				LoginForm login = new LoginForm(frame);
				((ComboBox)Gui.Field(login, "cmbAddress")).SelectedItem = address;
				((TextBox)Gui.Field(login, "txtUser")).Text = user;
				((CheckBox)Gui.Field(login, "chkNewUser")).Checked = newUser;
				// The OK handler is called directly, so the form is never shown; any warning lands
				// in Gui.Messages.
				Gui.Call(login, "btnOK_Click", null, EventArgs.Empty);
			});
		}

		// View > Intensional navigation.
		public static IntensionalNavigationForm Intensional(MainFrame frame)
		{
			Gui.Run(delegate { frame.startIntensionalNavigation(); });
			// The form lives in a static field of MainFrame, so it is read from the type, not from
			// the frame.
			return (IntensionalNavigationForm)Gui.Field(typeof(MainFrame), "staticIntensionalNavigationForm");
		}

		public static IList Marked(AdClass theClass)
		{
			// An unmarked class has a null UserObject, so callers get an empty list instead of
			// null.
			return theClass.UserObject == null ? new ArrayList() : (IList)theClass.UserObject;
		}

		// The labels of objects, sorted.
		public static string[] Labels(AdWrapper database, IList ids)
		{
			ArrayList labels = new ArrayList();
			foreach (AdLabel label in database.GetLabels(ids))
				labels.Add(label.Label);
			labels.Sort();
			// Sorting keeps comparisons independent of the order GetLabels returns.
			return (string[])labels.ToArray(typeof(string));
		}

		public static string Status(MainFrame frame)
		{
			string text = null;
			Gui.Run(delegate { text = ((StatusBar)Gui.Field(frame, "statusBar")).Text; });
			return text;
		}

		// The thread of each change of the status bar's text from now on, after Mavigator's UI thread.
		public static ArrayList StatusThreads(MainFrame frame)
		{
			ArrayList threads = new ArrayList();
			Gui.Run(delegate
			{
				// The first entry is the UI thread itself, so later entries can be compared with
				// threads[0].
				threads.Add(Thread.CurrentThread);
				((StatusBar)Gui.Field(frame, "statusBar")).TextChanged += delegate { threads.Add(Thread.CurrentThread); };
			});
			return threads;
		}

		public static BasketForm Basket
		{
			get { return (BasketForm)Gui.Field(typeof(MainFrame), "staticBasketForm"); }
		}

		public static TreeView BasketTree
		{
			get { return (TreeView)Gui.Field(Basket, "treeView"); }
		}

		public static AdClass Class(AdWrapper database, string name)
		{
			foreach (AdClass c in database.MetaData.Classes)
				if (c.Name == name)
					return c;
			// Null when no class has that name; Objects then fails on UniqueID.
			return null;
		}

		public static IList Objects(MainFrame frame, string className, string where)
		{
			return frame.Database.GetObjectsIDs(new com.mt.AbstractDatabase2.OdraWrapper.AdOdraCriterionFilter(where, Class(frame.Database, className).UniqueID));
		}

		// Answers the next dialog by setting its text boxes, in their order, and pressing OK.
		public static void AnswerTexts(params string[] texts)
		{
			Gui.OnDialog(delegate (Form dialog)
			{
				int i = 0;
				// Text boxes are filled in the order of dialog.Controls; extra boxes keep their
				// text and extra strings are ignored.
				foreach (Control control in dialog.Controls)
					if (control is TextBox && i < texts.Length)
						control.Text = texts[i++];
				dialog.DialogResult = DialogResult.OK;
			});
		}

		public static bool UserDataExists(string user)
		{
			// For user "" this looks for Data_.bin.
			return File.Exists(Path.Combine(Root, "_UserData", "Data_" + user + ".bin"));
		}
	}
}
