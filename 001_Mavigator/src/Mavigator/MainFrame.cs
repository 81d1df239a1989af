/*
 * Main MDI window of a Windows Forms application. It opens an object database, restores a per-user
 * basket from stored user data, and launches the navigation, basket and object-viewer child
 * windows. The constructor finds the data folders from the parent of the working directory, loads
 * localized menu texts and an XML profile, and compiles the default extension source. Forms that
 * take time to build follow one pattern: a worker thread marshals their construction onto the UI
 * thread through the static singleton, while the UI thread sits in a modal wait dialog that the
 * worker then closes. Static helpers cover resource strings with "$$" substitution, message boxes,
 * list set operations, toolbar icons and an interval timer.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;
using com.mt.UndoManager;
using AMS.Profile;
using com.mt.Mavigator.ActiveExtensions;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using System.Diagnostics;

namespace com.mt.Mavigator {
	/// <summary>
	/// Summary description for MainFrame.
	/// </summary>
	public class MainFrame : System.Windows.Forms.Form {
		  /// <summary>
		  /// Resolves the localized texts read by both GetString overloads from the resources
		  /// embedded in this assembly.
		  /// </summary>
		  static ResourceManager resourceManager = 
				new ResourceManager("com.mt.Mavigator.Mavigator", 
				typeof(MainFrame).Assembly);

		public const string programName = "Mavigator";
		public const string copyright = "(C)2004, 2005 Example Author. All Rights Reserved.";
		public const string contactInformation = "E-mail: author@mail.example";
		
		
		/// <summary>
		/// Placeholder that GetString(key, valueS) replaces with its argument.
		/// </summary>
		private const string ValueToReplace = "$$"; 

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuView;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpAbout;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.MenuItem mnuViewIntensionalNavigation;
		private System.Windows.Forms.MenuItem mnuViewBasket;
		private System.Windows.Forms.MenuItem mnuViewExtensionalNavigation;
		private System.Windows.Forms.MenuItem mnuFileOpen;

		private System.Windows.Forms.MenuItem mnuViewActiveExtensionsEditor;
		/// <summary>
		/// Compiled once in the constructor from the default source, and exposed through the
		/// ActiveExtensionEngine property.
		/// </summary>
		private ActiveExtensionEngine activeExtensionEngine; 


		//paths
		static private String pathMain;		// main mavigator dir

		/// <summary>
		/// Replaced with a new instance after each successful login in OpenDatabase.
		/// </summary>
		private UserSettings userSettings;

		static BasketForm staticBasketForm;
		static Form staticIntensionalNavigationForm;
		static ObjectsViewerForm staticObjectsViewerForm;
		static ObjectViewerForm staticObjectViewerForm;


		/// <summary>
		/// Set first thing in the constructor so that static thread procedures can Invoke onto the
		/// UI thread through it.
		/// </summary>
		static MainFrame staticSingleton;
		/// <summary>
		/// Static fields such as this one carry arguments to worker thread procedures, because
		/// ThreadStart takes no parameters.
		/// </summary>
		static IList staticObjectsList;
		static string staticTitle;
		/// <summary>
		/// One wait dialog is shared by every ShowWait/HideWait pair, so only one wait can be in
		/// progress at a time.
		/// </summary>
		static ProgressWaitForm progressWaitForm = new ProgressWaitForm();
		static Cursor prevCursor;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Credentials of the logged-in user, used when saving the basket; OpenDatabase sets
		/// userName back to null when the login check fails.
		/// </summary>
		static private string userName;
		static private string userPassword;

		//-------------------------

		static Xml profile;

		/// <summary>
		/// Object picked by the last context menu or ShowObject call; the click handlers and the
		/// worker thread read it later.
		/// </summary>
		static AdUniqueID staticSelectObjectId;
		AdWrapper database;



		public MainFrame()
		{	
			InitTracing();

			// Must run before InitializeConfigFile, because ConfigsPath is built from pathMain.
			InitPath();

			// Set before anything that may reach a static helper needing the singleton.
			staticSingleton = this;

			Form splashForm = new SplashForm();
			splashForm.Show();
			splashForm.Refresh();

			Trace.WriteLine("Mavigator V" + typeof(MainFrame).Assembly.GetName().Version.ToString());
			Trace.WriteLine("Started on " + DateTime.Now);
			Trace.WriteLine("Current directory: " + Directory.GetCurrentDirectory());

			

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//--------------------------
			Text = "Mavigator V" + typeof(MainFrame).Assembly.GetName().Version.ToString();

			resetTimer();

			// Needs the menu items that InitializeComponent has just created.
			InitializeLanguage();	

			// Init config file init file is located in Config directory
			string	fileName = ConfigsPath + "configMavigator.xml";
			InitializeConfigFile(fileName);

			//-------------------------

			activeExtensionEngine = new ActiveExtensionEngine();
			// Compiles the default extension source so the engine is ready before the user opens
			// the editor.
			String sourceCode = FormActiveExtensionsEditor.getDefaultSourceCode();
			activeExtensionEngine.SourceCode = sourceCode;
			activeExtensionEngine.Compile();


			statusBar.Text = GetString("Waiting");

			// Blocks the UI thread for two seconds so the splash screen stays up.
			System.Threading.Thread.Sleep(2000);
			splashForm.Hide();
			
		}

		//-------------------------------------------------

		public UserSettings UserSettings
		{
			get
			{
				return userSettings;
			}
			set
			{
				userSettings = value;
			}
		}
		private static void InitPath() {

			// Get the current directory.
			string curDir = Directory.GetCurrentDirectory();
			// Cuts the last path segment, so the data folders sit beside the working directory.
			// For example, "C:\app\bin" gives "C:\app\", and GeneralDataPath then gives
			// "C:\app\_Data\". This assumes the working directory has a parent.
			pathMain = curDir.Substring(0, curDir.LastIndexOf(Path.DirectorySeparatorChar));
			pathMain = pathMain + Path.DirectorySeparatorChar;
		}

		public ActiveExtensionEngine ActiveExtensionEngine {
			get {
				return activeExtensionEngine;
			}

		}

		//-----------------------------------------------
		public string Status
		{
			set
			{
				statusBar.Text = value;
			}
		}


		protected override void OnClosing(CancelEventArgs e)
		{
			// Cleanup runs only when a database was opened; otherwise the form just closes.
			if (database != null) {
				Trace.WriteLine("Closing...");
				Trace.Indent();
				// Lets the close go ahead.
				e.Cancel = false;
				// The basket has to be saved while the database is still open, so this comes
				// before CleanUp.
				SaveUserSettings();
				database.CleanUp();
				database = null;
				Trace.Unindent();
				Trace.WriteLine("Closing...done");
			}
			Trace.WriteLine("Ended on " + DateTime.Now);
		}
		/// <summary>
		/// Serializes the basket into memory and stores it under the current user's credentials. It
		/// does nothing if no basket exists, for example after a failed login.
		/// </summary>
		protected void SaveUserSettings()
		{
			if (staticBasketForm != null)
			{
				MemoryStream ms = new MemoryStream();
				staticBasketForm.SaveBasket(ms);
				// Passes false here, where the new-user path in OpenDatabase passes true.
				database.SetUserData(userName, userPassword, ms, false);
				ms.Close();
			}

		}
		private void InitializeLanguage()
		{
			mnuFile.Text					= GetString("MainFrame.mnuFile");
			mnuFileOpen.Text				= GetString("MainFrame.mnuFileOpen");
			mnuEdit.Text					= GetString("MainFrame.mnuEdit");
			mnuView.Text					= GetString("MainFrame.mnuView");
			mnuHelp.Text					= GetString("MainFrame.mnuHelp");
			mnuHelpAbout.Text				= GetString("MainFrame.mnuHelpAbout");

			mnuViewIntensionalNavigation.Text = GetString("MainFrame.mnuViewIntentionalNavigation");
			mnuViewBasket.Text				= GetString("MainFrame.mnuViewbasket");
			mnuViewExtensionalNavigation.Text = GetString("MainFrame.mnuViewExtensionalNavigation");
			mnuViewActiveExtensionsEditor.Text = GetString("MainFrame.mnuViewActiveExtensionsEditor");
		}

		//----------------Language stuff-----------------------------------

		public static String GetString(String key)
		{
			return resourceManager.GetString(key);
		}

		/// <summary>
		/// Fills a template text. For example, with a resource text "Connected to $$" and valueS
		/// "db", every "$$" is replaced, giving "Connected to db".
		/// </summary>
		public static String GetString(String key, String valueS)
		{
			String returned = GetString(key);
			String valueReplaced = returned.Replace(ValueToReplace, valueS);
			return valueReplaced;
		}

		//---------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuFileOpen = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuView = new System.Windows.Forms.MenuItem();
			this.mnuViewIntensionalNavigation = new System.Windows.Forms.MenuItem();
			this.mnuViewBasket = new System.Windows.Forms.MenuItem();
			this.mnuViewExtensionalNavigation = new System.Windows.Forms.MenuItem();
			this.mnuViewActiveExtensionsEditor = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// statusBar
			// 
			this.statusBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.statusBar.Location = new System.Drawing.Point(0, 182);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(292, 24);
			this.statusBar.TabIndex = 1;
			this.statusBar.Text = "statusBar1";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuFile,
																					  this.mnuEdit,
																					  this.mnuView,
																					  this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuFileOpen});
			this.mnuFile.Text = "mnuFile";
			// 
			// mnuFileOpen
			// 
			this.mnuFileOpen.Index = 0;
			this.mnuFileOpen.Text = "mnuFileOpen";
			this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
			// 
			// mnuEdit
			// 
			this.mnuEdit.Index = 1;
			this.mnuEdit.Text = "mnuEdit";
			// 
			// mnuView
			// 
			this.mnuView.Index = 2;
			this.mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuViewIntensionalNavigation,
																					this.mnuViewBasket,
																					this.mnuViewExtensionalNavigation,
																					this.mnuViewActiveExtensionsEditor});
			this.mnuView.Text = "mnuView";
			// 
			// mnuViewIntensionalNavigation
			// 
			this.mnuViewIntensionalNavigation.Index = 0;
			this.mnuViewIntensionalNavigation.Text = "mnuViewIntentionalNavigation";
			this.mnuViewIntensionalNavigation.Click += new System.EventHandler(this.mnuViewIntensionalNavigation_Click);
			// 
			// mnuViewBasket
			// 
			this.mnuViewBasket.Index = 1;
			this.mnuViewBasket.Text = "mnuViewBasket";
			this.mnuViewBasket.Click += new System.EventHandler(this.mnuViewBasket_Click);
			// 
			// mnuViewExtensionalNavigation
			// 
			this.mnuViewExtensionalNavigation.Index = 2;
			this.mnuViewExtensionalNavigation.Text = "mnuViewExtensionalNavigation";
			this.mnuViewExtensionalNavigation.Click += new System.EventHandler(this.mnuViewExtensionalNavigation_Click);
			// 
			// mnuViewActiveExtensionsEditor
			// 
			this.mnuViewActiveExtensionsEditor.Index = 3;
			this.mnuViewActiveExtensionsEditor.Text = "mnuViewActiveExtensionsEditor";
			this.mnuViewActiveExtensionsEditor.Click += new System.EventHandler(this.mnuViewActiveExtensionsEditor_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 3;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpAbout});
			this.mnuHelp.Text = "mnuHelp";
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Index = 0;
			this.mnuHelpAbout.Text = "mnuHelpAbout";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
			// 
			// MainFrame
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 206);
			this.Controls.Add(this.statusBar);
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu1;
			this.Name = "MainFrame";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms and its dialogs need a single-threaded apartment on the main thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainFrame());
		}


		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			showAbout();
		
		}

		private void showAbout()
		{

			MessageBox.Show("Mavigator V" + Version + "\n"
				 + "(C)2004, 2005 Example Author. All Rights Reserved.\n"
				 + "E-mail: author@mail.example", "About",
				 MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		public static string Version
		{
			get
			{
				return typeof(MainFrame).Assembly.GetName().Version.ToString();
			}

		}

		private void mnuViewIntensionalNavigation_Click(object sender, System.EventArgs e)
		{
			startIntensionalNavigation();
		}

		private void mnuViewBasket_Click(object sender, System.EventArgs e)
		{
			OpenBasket();
		}


		private void mnuViewExtensionalNavigation_Click(object sender, System.EventArgs e)
		{
			StartExtensionalNavigation(null);
		}

		//------------------------------------------------------
		protected void OpenBasket()
		{
			// Does nothing when no basket exists; the basket is created only by a successful login
			// in OpenDatabase.
			if (staticBasketForm != null)
			{
				staticBasketForm.Show();
				staticBasketForm.Focus();
			}
		}

		protected void CreateEmptyBasket()
		{
			if (database == null)
			{
				ShowWarning(GetString("MainFrame.OpenDatabaseFirst"));
				// Leaves no basket, so OpenBasket and SaveUserSettings skip their work.
				staticBasketForm = null;
			}
			else
			{
				// Invoke runs synchronously, so the basket exists when this returns, whatever
				// thread the call came from.
				staticSingleton.Invoke(new MethodInvoker(Invoke_CreateBasketForm));
			}
		}

		/**
			 * @roseuid 40C87E0E01F9
			 */
		static void Invoke_CreateBasketForm() {
			// The basket title has the current user name in place of "$$".
			String basketTitle = GetString("BasketForm.BasketTitle", userName);
			staticBasketForm = new BasketForm(basketTitle, staticSingleton);
			staticBasketForm.MdiParent = staticSingleton;
		}
		/// <summary>
		/// Builds a new intensional navigation window. A worker thread creates it on the UI thread
		/// while the modal wait dialog is up. HideWait closes the dialog, and control returns here
		/// to dock and show the form.
		/// </summary>
		public void startIntensionalNavigation()
		{
			if (database == null)
			{
				ShowWarning(GetString("MainFrame.OpenDatabaseFirst"));
				return;
			}
			// Only one navigation window is kept; the user must confirm before the old one is
			// thrown away.
			if (staticIntensionalNavigationForm != null)
			{
				if (ShowConfirm(GetString("MainFrame.DoYouStart")) == DialogResult.No)
					return;
				else 
				{
					staticIntensionalNavigationForm.Hide();
					staticIntensionalNavigationForm.Dispose();
				}
			}
			ThreadStart ts = new ThreadStart(ThreadProc_StartIntensionalNavigation);
			Thread thread = new Thread(ts);
			thread.Start();
			// Blocks in a modal loop until the worker's HideWait closes the dialog. The loop keeps
			// pumping messages, so the worker's Invoke can run meanwhile.
			ShowWait(GetString("Starting_"));
			// The form exists by now, because the worker's Invoke finished before it called
			// HideWait.
			staticIntensionalNavigationForm.MdiParent = this;
			staticIntensionalNavigationForm.Show();
		}
		/// <summary>
		/// Each call opens an extra window. A null id gives an empty start list; otherwise the
		/// graph starts from that one object.
		/// </summary>
		public void StartExtensionalNavigation(AdUniqueID idObject)
		{
			ExtensionalNavigationForm newEnf = new ExtensionalNavigationForm(this);
			IList ids = new ArrayList();
			if (idObject != null)
				ids.Add(idObject);
			newEnf.Show();
			newEnf.FillGraph(ids);
		}
		/**
			 * @roseuid 40C8AEB501C4
			 */
		static void ThreadProc_StartIntensionalNavigation() {
			// Synchronous Invoke, so the form is built before the wait dialog is dismissed.
			staticSingleton.Invoke(new MethodInvoker (Invoke_CreateIntensionalNavigationForm));
			HideWait();
		}

		/**
			 * @roseuid 40C8B2820053
			 */
		static void Invoke_CreateIntensionalNavigationForm() {
			staticIntensionalNavigationForm = new IntensionalNavigationForm(staticSingleton);
		}
		

		/**
			 * @roseuid 40CFC5CF0281
			 */
		public static string GeneralDataPath {
			get {
				return pathMain + "_Data" + Path.DirectorySeparatorChar;
			}
		}

		/**
			 * @roseuid 40CFBCE90060
			 */
		public static string ConfigsPath {
			get {
				return GeneralDataPath+"Configs" + Path.DirectorySeparatorChar;
			}
		}

		/**
			 * @roseuid 40CFBCF80245
			 */
		public static string IconsPath {
			get {
				return GeneralDataPath+"Icons" + Path.DirectorySeparatorChar;
			}
		}

		/// <summary>
		/// Folder of the extension sources; like the other data paths, it ends with a directory
		/// separator.
		/// </summary>
		public static string ActiveExtensionsPath {
			get {
				return GeneralDataPath+"ActiveExtensions" + Path.DirectorySeparatorChar;
			}
		}

		// Measuring interval (timer functions)
		//-----------------------------------------------------------------------

		protected static long frequency = 0;
		/// <summary>
		/// Seconds per timer tick, set by resetTimer.
		/// </summary>
		protected static float timerFactor = 0;
		/// <summary>
		/// Zero means no reading has been taken since the last reset.
		/// </summary>
		protected static long previousTimer = 0;


		/// <summary>
		/// Returns the seconds since the previous call, using tick counts. For example, at
		/// 10,000,000 ticks per second the factor is 1e-7, so a difference of 5,000,000 ticks gives
		/// 0.5. The first call after a reset only records the time and returns -1.
		/// </summary>
		public static float GetInterval() {
			long timer = 0;
			long previous = 0;
			QueryPerformanceCounter(ref timer);

			if (previousTimer == 0) {
				previousTimer = timer;
				return -1;
			}
			previous = previousTimer;
			previousTimer = timer;
			return ((float)(timer-previous)) * timerFactor;
		}
		/// <summary>
		/// Must be called before GetInterval gives real values, because it computes timerFactor;
		/// the constructor calls it once.
		/// </summary>
		public static void resetTimer() {
			previousTimer = 0;
			QueryPerformanceFrequency(ref frequency);
			timerFactor = 1.0f / frequency;
		}

		private void OpenDatabase() {
			LoginForm loginForm = new LoginForm(this);
			// The login dialog is expected to call back into the public OpenDatabase overload with
			// the entered details.
			loginForm.ShowDialog();
			loginForm.Dispose();
		}

	
		/// <summary>
		/// Remembers the cursor for HideWait, then blocks in the modal wait dialog until another
		/// thread calls HideWait.
		/// </summary>
		public static void ShowWait(String caption) {
			prevCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			progressWaitForm.SetCaption(caption);
			progressWaitForm.Refresh();
			progressWaitForm.ShowDialog();
		}

	
		public static void ShowWait() {
			ShowWait(GetString("PleaseWait_"));
		}

	
		public static void HideWait() {
			// Polls every 100 ms until the dialog is actually shown. If DialogResult were set
			// before ShowDialog displayed it, the dialog would not close.
			do
				Thread.Sleep(100);
			while (!progressWaitForm.Visible);
			// Setting DialogResult on the dialog's own thread ends its ShowDialog loop.
			// BeginInvoke does not wait for that, so this worker does not block.
			progressWaitForm.BeginInvoke(new MethodInvoker(delegate { progressWaitForm.DialogResult = DialogResult.OK; }));
			// Sets the cursor saved by ShowWait back.
			Cursor.Current = prevCursor;
		}

	
		public static void SetWaitCaption(string caption) {
			progressWaitForm.SetCaption(caption);
		}

		private void mnuFileOpen_Click(object sender, System.EventArgs e)
		{
			OpenDatabase();
		}

		//For debug purposes
		private void InitTracing()
		{
			// Set up Trace output
			Trace.AutoFlush = true;
			// Output is written immediately, and later trace lines start one level in.
			Trace.Indent();
		}
		//---------------------------------------------------

		public void OpenDatabase(string address, string name, string user, string password, bool createNewUser)
		{
			statusBar.Text = GetString("MainFrame.Connecting_", name);

			String  template;
			// The caller picks the current scheme through the address: the literal "Default
			// scheme" selects one template file, and any other address selects the other.
			String  otherTemplate;	// the database's other scheme, for the class graph's scheme drop-down
			
			// When switching databases, the previous user's basket is saved, the basket window is
			// disposed and the old connection is closed.
			if (database != null)
			{
				// the basket of the user logged in so far is saved, and closed with the database
				SaveUserSettings();
				if (staticBasketForm != null)
					staticBasketForm.Dispose();
				staticBasketForm = null;
				database.CleanUp();
			}

			String baseName;
			if (address== "Default scheme")
			{
				baseName = ConfigsPath + "Northwind.odb";
				template = ConfigsPath+ "Northwind_Virtual.xml";
				otherTemplate = ConfigsPath + "NorthwindV2_Virtual.xml";
			}
			else
			{
				// Both branches use the same database file; only the order of the two templates
				// changes.
				baseName = ConfigsPath + "Northwind.odb";
				template = ConfigsPath + "NorthwindV2_Virtual.xml";
				otherTemplate = ConfigsPath + "Northwind_Virtual.xml";
			}
				
			// The cast below requires that this wrapper also be a VirtualSchemesManager.
			database = new com.mt.AbstractDatabase2.OdraWrapper.OdraWrapper();
			this.database.Open(baseName, otherTemplate);
			// the address's scheme is added last, so that it is the current one
			((com.mt.VirtualScheme.VirtualSchemesManager)database).AddVirtualScheme(template);

			// Read DB configuration file
			String fileName = ConfigsPath + "config" + database.Name + "_Northwind.xml";
			database.ReloadConfigFile(fileName);

			// Only the caption is set here; this method does not show the wait dialog.
			SetWaitCaption("Loading user's data...");

			userName = user;
			userPassword = password;
			// A new user must not already have stored data; an existing user must. On either
			// mismatch, the method warns and returns with the database left open and no basket.
			if (createNewUser)
			{
				if (database.IsUserDataExist(user, password))
				{
					ShowWarning(GetString("MainFrame.UserExist", user));
					userName = null;
					return;
				}
				// The empty basket is saved right away so the new user has stored data.
				this.CreateEmptyBasket();

				MemoryStream ms = new MemoryStream();
				staticBasketForm.SaveBasket(ms);
				database.SetUserData(user, password, ms, true);
				ms.Close();
			}
			else
			{
				if (!database.IsUserDataExist(user, password))
				{
					ShowWarning(GetString("MainFrame.UserDontExist", user));
					userName = null;
					return;
				}
				// The basket window must exist before the stored basket is loaded into it.
				this.CreateEmptyBasket();
			
				System.IO.Stream os = database.GetUserData(user, password);
				staticBasketForm.LoadBasket(os);
				os.Close();
			}

			this.UserSettings = new UserSettings();

			statusBar.Text = GetString("MainFrame.ConnectedTo", name);

		}

		public AdWrapper Database
		{
			get {
				return database;
			}
		}
		/// <summary>
		/// Uses the same worker-and-wait-dialog pattern as startIntensionalNavigation, passing the
		/// id through a static field, then shows the viewer modally.
		/// </summary>
		public void ShowObject(AdUniqueID objectID)
		{
			staticSelectObjectId = objectID;
			ThreadStart ts = new ThreadStart(ThreadProcShowObject);
			Thread thread = new Thread(ts);
			thread.Start();
			ShowWait(GetString("MainFrame.LoadingObjects"));
			staticObjectViewerForm.ShowDialog();
		}
		
		/// <summary>
		/// Appends the object actions to a context menu. The id is stored now and read when an item
		/// is clicked, so a menu built later overrides which object earlier menus act on.
		/// </summary>
		public void AddObjectMenuItems(ContextMenu menu, AdUniqueID idObject)
		{
			staticSelectObjectId = idObject;
			
			menu.MenuItems.Add("-");
			
			menu.MenuItems.Add(GetString("ObjectsViewer.ShowObject"), new EventHandler(mnuShowObject_Click));
			
			menu.MenuItems.Add(GetString("MainFrame.mnuStartExtensionalNavigation"), new EventHandler(mnuStartExtensionalNavigation_Click));
			
			menu.MenuItems.Add("Add to main basket", new EventHandler(mnuAddToMainBasket_Click));

		}

		private void mnuStartExtensionalNavigation_Click(object sender, System.EventArgs e)
		{
			StartExtensionalNavigation(staticSelectObjectId);
		}

		private void mnuShowObject_Click(object sender, System.EventArgs e)
		{
			ShowObject(staticSelectObjectId);
		}

		private void mnuAddToMainBasket_Click(object sender, System.EventArgs e)
		{
			staticBasketForm.AddObjectToMainBasket(staticSelectObjectId);
		}
		/// <summary>
		/// Uses Invoke for all status and refresh updates, so it can run off the UI thread. Each
		/// call narrows the class's current object list and records the step for undo.
		/// </summary>
		public void PerformFiltering(AdClass aClass, string  whereClause, IUndoManager undoManager) {	
			string description="";
			Trace.WriteLine("Filtering - start. Class: " + aClass.Name + "; where clause: " + whereClause);
			Invoke(new MethodInvoker(delegate { Status = GetString("MainFrame.FIltering_"); }));	// on the UI thread, as below
			IList ids; //all objects in the class


			IList filteredIDs = null;
			// The class's UserObject caches the result of the previous filter, so filters chain.
			// For example, 100 objects filtered to 30 are stored here, and the next filter tests
			// only those 30.
			ids = (IList)aClass.UserObject;
			if (ids == null) {
				// With no cached list, an empty where clause fetches every object of the class.
				AdCriterion filter = new com.mt.AbstractDatabase2.OdraWrapper.AdOdraCriterionFilter("", aClass.UniqueID);
				ids = database.GetObjectsIDs(filter);
			}
			AdCriterion  criterion = new com.mt.AbstractDatabase2.OdraWrapper.AdOdraCriterionFilter(whereClause, aClass.UniqueID);
			filteredIDs = database.GetObjectsIDs(ids, criterion);

			
			string str = GetString("IntentionalNavigation.FilteringToolTip",
				aClass.Label)+filteredIDs.Count+")";
			if (whereClause == "")
				description = str + "\n" + GetString("IntentionalNavigation.Predicate", "Mark all objects");
			else
				description = str + "\n" + GetString("IntentionalNavigation.Predicate", whereClause);
			// Recorded before the cache is replaced, so the step holds the filtered list it
			// produced.
			IEditItem editItem = new IntensionalNavigationStep(str, aClass, filteredIDs, description);
			undoManager.AddEdit(editItem);
			aClass.UserObject = filteredIDs;
			Invoke(new MethodInvoker(delegate
			{
				Status = GetString("MainFrame.FilteringOK")+filteredIDs.Count;

				if (staticIntensionalNavigationForm != null)
					staticIntensionalNavigationForm.Refresh();
			}));

			Trace.WriteLine("Filtering - end");
		}


		/// <summary>
		/// Uses the same worker-and-wait-dialog pattern to build the list viewer. When returnNewIDs
		/// is true, it returns the viewer's IDs after the modal dialog closes; otherwise it returns
		/// null.
		/// </summary>
		public IList ShowObjects(IList objectsIDs, string title, bool returnNewIDs)
		{
			staticObjectsList = objectsIDs;
			staticTitle = title;
			ThreadStart ts = new ThreadStart(ThreadProcShowObjects);
			Thread thread = new Thread(ts);
			thread.Start();
			ShowWait(GetString("MainFrame.LoadingObjects"));
			staticObjectsViewerForm.ShowDialog();
			if (returnNewIDs)
			{
				return staticObjectsViewerForm.IDs;
			}
			return null;
		}
		static void ThreadProcShowObjects() {
			StaticSingleton.Invoke(new MethodInvoker(ThreadCreateShowObjectsForm));
			MainFrame.HideWait();
		}

		/**
			 * @roseuid 40C8B08401BF
			 */
		static void ThreadProcShowObject() {
			StaticSingleton.Invoke(new MethodInvoker(ThreadCreateShowObjectForm));
			HideWait();
		}

		/**
			 * @roseuid 40C8CEB60393
			 */
		static void ThreadCreateShowObjectForm() {
			staticObjectViewerForm = new ObjectViewerForm(staticSingleton, staticSelectObjectId);
		}

		/**
			 * @roseuid 40C8CEFE00B9
			 */
		static void ThreadCreateShowObjectsForm() {
			staticObjectsViewerForm = new ObjectsViewerForm(staticSingleton, staticObjectsList, staticTitle);
		} 

		//---------------------------------------------

		public static IList SumTwoSets(IList setOne, IList setTwo, bool allowDuplicating)
		{
			// Keeps setOne as given, including its own duplicates, then appends setTwo. For
			// example, {a,b} plus {b,c} gives {a,b,c}, or {a,b,b,c} when allowDuplicating is true.
			ArrayList result = new ArrayList();
			result.AddRange(setOne);
			// Each element of setTwo must be an AdUniqueID, or the foreach cast throws.
			foreach (AdUniqueID id in setTwo)
				if (allowDuplicating)
					result.Add(id);
				else
				{
					if (!result.Contains(id))
						result.Add(id);
				}
			return result;
		}
		public static IList IntersectTwoSets(IList setOne, IList setTwo)
		{
			ArrayList result = new ArrayList();
			// Keeps setOne's order and repeats; for example, {a,b,a} with {a} gives {a,a}.
			foreach (AdUniqueID id in setOne)
				if (setTwo.Contains(id))
					result.Add(id);
			return result;
		}	

		public static IList DifferentTwoSets(IList setOne, IList setTwo)
		{
			ArrayList result = new ArrayList();
			// Order of setOne is kept; for example, {a,b,c} minus {b} gives {a,c}.
			foreach (AdUniqueID id in setOne)
				if (!setTwo.Contains(id))
					result.Add(id);
			return result;

		}
		public static DialogResult ShowWarning(string text)
		{
			return MessageBox.Show(text, GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		public static DialogResult ShowInfo(string text)
		{
			return MessageBox.Show(text, GetString("Information"), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		public static DialogResult ShowError(string text)
		{
			return MessageBox.Show(text, GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		public static DialogResult ShowConfirm(string text)
		{
			return MessageBox.Show(text, GetString("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		/**
			 * @roseuid 40CFB3B700BE
			 */
		private void InitializeConfigFile(string fileName) {
			Trace.WriteLine("Initializing config file: " + fileName +" - Start");
			// Loads the profile that LoadToolbarIcons reads later, so that method works only after
			// the constructor has run this.
			profile = new Xml(fileName);

			Trace.Indent();
			Trace.Unindent();
			Trace.WriteLine("Initializing config file: " + fileName +" - Done");
		}

		/**
			 * @roseuid 40CFB3C400DB
			 */
		public static void LoadToolbarIcons(string toolBarName, ToolBar toolBar) {
			// Each entry in the "Toolbar.<name>" section maps an entry name to an icon file;
			// buttons whose Tag equals that entry name get the icon.
			string section = "Toolbar." + toolBarName;
			if (!profile.HasSection(section))
				throw new Exception ("Unable to find section "+ section);
			// Clears the old images, so calling this again reloads the icons rather than adding
			// duplicates.
			toolBar.ImageList.Images.Clear();
			String[] entries = profile.GetEntryNames(section);
			foreach (string entry in entries) {
				string resource_name = profile.GetValue(section, entry, null);
				if (resource_name != null) {
					// add image to image list and tag
					System.Drawing.Image pic;
					// Copies the image into a new Bitmap and disposes the loaded one, which
					// releases the file that Image.FromFile keeps locked.
					using (System.Drawing.Image file = System.Drawing.Image.FromFile(IconsPath + resource_name))
						pic = new System.Drawing.Bitmap(file);
					toolBar.ImageList.Images.Add(pic);
					// The new image is last in the list, so its index is Count - 1.
					int index = toolBar.ImageList.Images.Count - 1;
					for (int i = 0; i < toolBar.Buttons.Count; i++)
						if((string) toolBar.Buttons[i].Tag == entry)
							toolBar.Buttons[i].ImageIndex = index;
				}
			}			
		}


		private void mnuViewActiveExtensionsEditor_Click(object sender, System.EventArgs e)
		{			  
			FormActiveExtensionsEditor fae = new FormActiveExtensionsEditor(this);
			fae.ShowDialog();

		}

		/// <summary>
		/// Returns the edited text only when the dialog ends with OK, and null otherwise.
		/// </summary>
		public static string EditString(String dialogTitle, String stringToEdit)
		{	 
			TextEditForm te = new TextEditForm(dialogTitle, stringToEdit);
			te.ShowDialog();
			
			if (te.DialogResult == DialogResult.OK)
				return te.TextToEdit;
			return null;
		}

		public static MainFrame StaticSingleton {
			get {
				return staticSingleton;
			}
		}

		//-------- Timer: System.Diagnostics.Stopwatch in place of kernel32's, which Mono on Linux lacks

		static short QueryPerformanceCounter(ref long x) { x = Stopwatch.GetTimestamp(); return 1; }
		/// <summary>
		/// Both stubs always report success, so callers that check the return value carry on
		/// unchanged.
		/// </summary>
		static short QueryPerformanceFrequency(ref long x) { x = Stopwatch.Frequency; return 1; }

	}
}
