using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using com.mt.UndoManager;
using System.Diagnostics;
using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Summary description for IntensionalNavigationForm.
	/// </summary>
	public class IntensionalNavigationForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.ToolBar toolBar;
        private System.Windows.Forms.ToolBarButton separator1;
        private System.Windows.Forms.ToolBarButton btBack;
        private System.Windows.Forms.ToolBarButton btZoomIn;
        private System.Windows.Forms.ToolBarButton btZoomReset;
        private System.Windows.Forms.ToolBarButton btZoomOut;
        private System.Windows.Forms.ToolBarButton btForward;
        private GraphPanel graph;
        private System.Windows.Forms.Panel pnlBackground;
        private System.Windows.Forms.Panel pnlHistory;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label lblHistory;
        private System.Windows.Forms.ListBox lstHistory;
        private System.Windows.Forms.Panel pnlHistoryButtons;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnOperations;
        private System.Windows.Forms.ToolBarButton separator2;
        private System.Windows.Forms.ImageList toolBarImageList;
        private System.Windows.Forms.ToolBarButton btnCurrentVirtualScheme;
        private System.Windows.Forms.ToolBarButton btnTemp;

        // Casovac pro animaci objektu typu Vertex. Animovany objekt strida viditelnost (Visible TRUE/FALSE).
        // Kdyz nedojde k animaci, je vzdy viditelny (Visible je TRUE).
        // Promenna timerCount urcuje, jak dlouho trva animace. V pripade, ze se animace dostane do stavu, ze tento citac ma
        // hodnotu 0, je animace ukoncena.
        private static System.Windows.Forms.Timer timer;

        // Pocet zbyvajicich tiku animace
        private static int timerCount = 0;

        // Promenna, v ktere je ulozen ukazatel na objekt tridy Vertex, ktery je v dany okamzik animovan
        private static Vertex vertexToAnimate;

		/// <summary>
		/// MainForm that owns this form.
		/// </summary>
		protected MainFrame mainFrame;

		/// <summary>
		/// Hashtable that maps a class unique id to Vertex.
		/// </summary>
		private Hashtable idToVertex;
		private Hashtable idToEdge;
		private Hashtable idToNumberOfObjects;

		/// <summary>
		/// Active objects:
		/// 
		/// Stores last used class from one of the operations 
		/// on marked objects. 
		/// </summary>
		protected AdClass activeClass;
		
		/// <summary>
		/// List with active objects.
		/// </summary>
		protected IList activeList;

		/// <summary>
		/// Stores last used association from the Navigate operation.
		/// </summary>
		protected AdAssociation activeAssociation;

		/// <summary>
		/// Stores last used action from the Navigate operation.
		/// </summary>
		protected IntensionalNavigationAction activeNavigationAction;

		/// <summary>
		/// Undo mechanism
		/// </summary>
		protected IUndoManager undoManager;

		/// <summary>
		/// Stores ToolTip that is used to show items inside the list of operations.
		/// </summary>
		protected ToolTip toolTip;

		/// <summary>
		/// Type of the operation on marked objects.
		/// </summary>
		protected enum IntensionalNavigationAction
		{
			Replace,
			Add,
			Intersect,
			DifferenceNO,
			DifferenceON
		}
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Creates a new instance of IntensionalNavigationForm class.
		/// </summary>
		/// <param name="mainFrame">
		/// Reference to the application form that is used as a main form.
		/// </param>
		public IntensionalNavigationForm(MainFrame mainFrame)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            Size imageSize = new Size(24, 24); // Width and Height of icons that will be used in ToolBar

			//
			// Variable assigment
			//
			this.mainFrame = mainFrame;

			//
			// Graph initializing
			//
			graph.Owner = this;
			// This overrides the false value set in InitializeComponent.
			graph.UseHighQuality = true;
			
			// Attaching existing event handlers
			graph.ToolTipSet += new ToolTipSetHandler(ToolTipSetCatch);
			graph.MouseUpSet += new MouseUpSetHandler(MouseUpSetCatch);
			graph.DragStartSet += new DragStartSetHandler(DragStartSetCatch);
			graph.DragOver += new DragEventHandler(graph_DragOver);
			graph.DragDrop += new DragEventHandler(graph_DragDrop);
			graph.VertexPainterSet += new PaintHandler(graph_ClassVertexPainter); 
			graph.DoubleClickSet += new DoubleClickSetHandler(DoubleClickSetCatch);

			// Operations on graph
			graph.AllowDrop = true;

			//
			// Icons for Toolbar
			//
			toolBarImageList = new ImageList();
			toolBarImageList.ImageSize = imageSize; 
			// White pixels in the toolbar icons are drawn transparent.
			toolBarImageList.TransparentColor = Color.White;
			toolBar.ImageList = toolBarImageList;
			// The icons are loaded only after the image list is attached to the toolbar.
			MainFrame.LoadToolbarIcons("IntentionalNavigation", toolBar);

			//
			// ToolTips
			//
			toolTip = new ToolTip();

			lstHistory.Font = new Font (lstHistory.Font.FontFamily,12);
			lstHistory.MouseMove+=new MouseEventHandler(lstHistory_MouseMove);


			//
			// Fill in graph with nodes and edges
			//
			FillInGraph();

			//
			// Creates new undo manage for operations on marked objects.
			//
			undoManager = new MtUndoManager.UndoManager();
			// The undo manager must exist before this call, because it reads the manager to fill
			// the history and set the Back and Forward buttons.
			UpdateNavigationSteps();

			// Zde vytvarime strukturu menu pro tlacitko pro prechod mezi virtualnimi schematy
			ContextMenu mnu = new ContextMenu();
			// Each scheme name becomes a menu item. mnuVirtualScheme_Click takes the item Text as
			// the scheme to activate.
			foreach(string name in mainFrame.Database.VirtualSchemes.Keys)
			{
				MenuItem mnuItem = new MenuItem(name, new System.EventHandler(mnuVirtualScheme_Click));
				mnu.MenuItems.Add(mnuItem);
			}
			btnCurrentVirtualScheme.DropDownMenu = mnu;
			//
			// Zobrazeni jmena aktualniho virtualniho schematu v baze dat
			//
			btnCurrentVirtualScheme.Text = mainFrame.Database.CurrentScheme.Name;
		}

        /// <summary>
        /// Slouzi pro vykresleni ramecku do toho objektu tridy Vertex, ktery zrovna animuji
        /// </summary>
        public void graph_ClassVertexPainter(Vertex caller, System.Drawing.Graphics g)
        {
            // Nuti vykreslit objekt tridy Vertex
            caller.PaintBase(g);
            // A vertex hidden by the blink animation also loses its count badge, so the badge
            // blinks together with the icon.
            if (caller.Visible == false) return;

            System.Drawing.Font fnt = caller.BelongsTo.Font;
            System.Drawing.Brush bru = null;
            AdClass aClass = (AdClass)caller.UserObject;
            // The owner chain leads back to this form only because the constructor sets
            // graph.Owner to it. The count comes from the cache that FillInGraph filled, so it is
            // not refreshed by marking, filtering or navigating.
            int iNumberOfObjects = ((IntensionalNavigationForm)caller.getOwner().Owner).GetNumberOfObjects(aClass.UniqueID);
            string str = "" + iNumberOfObjects;
            // With marked objects the badge reads "marked/total" in blue, for example 3 of 40
            // objects marked gives "3/40". Without marked objects it shows only the total in gray.
            if (aClass.UserObject != null)
            {
                str = "" + ((System.Collections.IList)aClass.UserObject).Count + "/" + str;
                bru = System.Drawing.Brushes.Blue;
            }
            else
            {
                bru = System.Drawing.Brushes.Gray;
            }
            System.Drawing.SizeF size = g.MeasureString(str, fnt);
            // The box is 6 wider and 4 taller than the text. Drawing the text at +2,+2 leaves 2
            // pixels on the left and top, 4 on the right and 2 on the bottom.
            size.Width = size.Width + 6;
            size.Height = size.Height + 4;

            g.FillRectangle(System.Drawing.Brushes.White, caller.Bounds.X, caller.Bounds.Y, size.Width, size.Height);
            g.DrawRectangle(System.Drawing.Pens.Black, caller.Bounds.X, caller.Bounds.Y, size.Width, size.Height);
            g.DrawString(str, fnt, bru, caller.Bounds.X + 2, caller.Bounds.Y + 2);
        }

        /// <summary>
        /// Zde se tvori animace pro vertex v grafu v okne pro tvorbu virtualniho schematu
        /// </summary>
        private void AddAnimationVertex()
        {
            // Prislusny casovac se zastavi
            if (timer != null) timer.Dispose();

            // A vertex that the stopped animation left hidden is shown again
            foreach (Vertex v in graph.GetVertices()) v.Visible = true;

            // Zde zacina animace
            timerCount = 7;

            // Vytvori se casovac
            timer = new System.Windows.Forms.Timer();

            // Nastavi se casovac na intervaly po 0.1 s
            timer.Interval = 100;

            // Pridaji se klikani
            timer.Tick += new System.EventHandler(TimerOnClick_Vertex);

            // Casovac se spusti
            timer.Enabled = true;
        }

        /// <summary>
        /// Obsluhuje jeden tik casovace, ktery je pro animaci Vertexu
        /// </summary>
        protected virtual void TimerOnClick_Vertex(Object obj, System.EventArgs ea)
        {
            // timerCount starts at 7 with a 100 ms interval, so the ticks see 6 to 0. Even values
            // show the vertex and odd values hide it: three blinks in about 0.7 s, then it ends
            // shown.
            timerCount--;
            if ((timer != null) && (timerCount < 1))
            {
                timer.Dispose();
                timer = null;
                // Stopping must restore Visible. Otherwise a vertex stopped on an odd tick would
                // stay hidden, and its badge with it.
                if (vertexToAnimate != null)
                {
                    vertexToAnimate.Visible = true;
                    vertexToAnimate = null;
                }
                graph.Invalidate();
                return;
            }
            if (vertexToAnimate != null)
            {
                if ((timerCount % 2) == 0)
                    vertexToAnimate.Visible = true;
                else
                    vertexToAnimate.Visible = false;
                graph.Invalidate();
            }
            else // Neni co animovat, casovac se zastavi
            {
                // With nothing to animate the timer stops on its first tick rather than running
                // out its count.
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

		/// <summary>
		/// Clicking on items inside "VS" button displays menu and allows to choose and change virtual scheme.
		/// </summary>
		/// <param name="sender">MenuItem</param>
		/// <param name="e">Event arguments.</param>
		private void mnuVirtualScheme_Click(object sender, System.EventArgs e)
		{
			string nameOfTheScheme = ((MenuItem)sender).Text;
			ChangeVirtualScheme(nameOfTheScheme);
		}
		
		/// <summary>
		/// Changes the current virtual scheme.
		/// </summary>
		/// <param name="nameOfTheScheme">Identifier of the scheme that will be used.</param>
		private void ChangeVirtualScheme(string nameOfTheScheme)
		{
			((com.mt.VirtualScheme.VirtualSchemesManager)mainFrame.Database).SetActiveVirtualScheme(nameOfTheScheme);
			// The cast requires the database to be a VirtualSchemesManager, otherwise
			// InvalidCastException. FillInGraph rebuilds the id tables, so vertices and counts of
			// the old scheme are no longer found.
			graph.BeginUpdate();
			graph.Clear();
			FillInGraph();
			graph.EndUpdate();
			btnCurrentVirtualScheme.Text = mainFrame.Database.CurrentScheme.Name;
			graph.Invalidate();
		}


		/// <summary>
		/// Fills in the diagram panel with all available classes and their associations.		
		/// All associations and edges are created and for each class there is a vertex.
		/// </summary>
		private void FillInGraph()
		{
			Trace.WriteLine("FillInGraph - start");
			Trace.Indent();

			mainFrame.Status = MainFrame.GetString("IntentionalNavigation.MarkedObjects");

			if (mainFrame.Database == null)
			{
				string message = MainFrame.GetString("IntentionalNavigation.FailedToStart");
				mainFrame.Status = message;
				Trace.WriteLine(message);
				return;
			}

			idToVertex = new Hashtable();
			idToEdge = new Hashtable();
			idToNumberOfObjects = new Hashtable();

			AdMetaData mdata = mainFrame.Database.MetaData;

			Thread.Sleep(1);

			Random random = new Random();

			foreach(AdClass c in mdata.Classes)
			{
                // Zde zjistuji souradnice dane tridy z databaze
                Point location = c.Location;

                // Podle uprav souradnic tridy bude vykreslen graf
				Vertex v = graph.AddVertex(location,c,c.Label,c.Icon);
				// Hashtable.Add throws ArgumentException on a repeated UniqueID, so two classes
				// sharing an id stop the fill here.
				idToVertex.Add(c.UniqueID,v);

                int iNumberOfObjects = mainFrame.Database.GetNumberOfObjects(c.UniqueID);
                idToNumberOfObjects.Add(c.UniqueID,iNumberOfObjects);
			}

			Trace.WriteLine("Number of classes: " + mdata.Classes.Count);

			foreach(AdAssociation a in mdata.Associations)
			{
				// Association is a "bilink" in MetaData so we have to check if the other
				// part is already not in the Graph. If it is in the Graph we ignore it
				// because there is already an edge with other direction.
				// We use unique id of association to lookup edge in the graph.
				Edge e = (Edge)idToEdge[a.ReverseAssociation];
				// Each association appears twice in the metadata, once per direction. The first
				// one seen creates the edge keyed by its own UniqueID. Its reverse then finds that
				// edge through ReverseAssociation and only adds the second role label, so every
				// pair gets one edge whichever direction comes first.
				if(e == null)
				{
					Vertex sourceV = (Vertex)idToVertex[a.Source];
					// A missing vertex ends the whole fill. Later associations get no edges, and
					// the final status and trace lines are not reached.
					if(sourceV == null)
					{
						string message = "Unable to find source class vertex for class id: " + a.Source.StringValue;
						Trace.WriteLine(message);
						return;
					}

					Vertex targetV = (Vertex)idToVertex[a.Target];
					if(targetV == null)
					{
						string message = "Unable to find target class vertex for class id: " + a.Target.StringValue;
						Trace.WriteLine(message);
						return;
					}

					// Edge A -> B
					Edge newEdge = graph.AddEdge(sourceV,targetV,null);
					// Keyed by this association's UniqueID so that its reverse can find the edge
					// at the lookup above.
					idToEdge.Add(a.UniqueID, newEdge);

					// Role label for this direction.
					graph.AddRoleLabelA(newEdge,a.Label,a);
				}
				else
				{
					// If the association has already been processed (the label on B->A edge is NOT NULL),
					// we just set the role label for direction A -> B on Edge B -> A.
					graph.AddRoleLabelB(e,a.Label,a);
				}
			}
			Trace.WriteLine("Number of associations: " + mdata.Associations.Count);

			mainFrame.Status = MainFrame.GetString("IntentionalNavigation.Started");
			
			Trace.Unindent();
			Trace.WriteLine("FillInGraph - end");
		}

		/// <summary>
		/// Callback function for graph that requests text for tooltip.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="theCell">cell to show tooltip for</param>
		public void ToolTipSetCatch(GraphPanel sender, GraphCell theCell)
		{
			string text = null;

			if(theCell is Vertex)
			{
				if(theCell.UserObject != null)
				{
					AdClass c = (AdClass)theCell.UserObject;
					text = MainFrame.GetString("IntentionalNavigation.Class_") + c.Label + "\n";
					for(int i=0;i<c.Attributes.Length;i++)
						text = text + "  " + c.Attributes[i].Label + "\n";

					// For a class vertex the tooltip lists the class label and then one line per
					// attribute label.
					sender.SetToolTipText(text);
				}
			}
			else if(theCell is RoleLabel)
			{
				AdAssociation a = (AdAssociation)((RoleLabel)theCell).UserObject;
				AdClass source = (AdClass)(mainFrame.Database.GetLocalItem(a.Source));
				AdClass target = (AdClass)(mainFrame.Database.GetLocalItem(a.Target));
				text = MainFrame.GetString("IntentionalNavigation.Navigate_") + source.Label + " --> " + target.Label + MainFrame.GetString("IntentionalNavigation.Navigate_via") + a.Label;
			}

			sender.SetToolTipText(text);
		}

		/// <summary>
		/// Callback function for graph that supports operation such as
		/// displaying a menu on specific graph cell, navigating, displaying marked-objects
		/// on a specific class.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		/// <param name="theCell">cell that was clicked or null</param>
		public void MouseUpSetCatch(GraphPanel sender, System.Windows.Forms.MouseEventArgs e, GraphCell theCell)
		{
			// A right click on a vertex opens the marked-objects menu. A left click on a role
			// label opens the navigation menu. Other clicks do nothing.
			if (theCell is Vertex) 
			{
				if (e.Button == MouseButtons.Right && theCell.UserObject != null)
				{
					ShowMenuForClass((AdClass)theCell.UserObject, this.graph, new Point(e.X, e.Y));
				}
			} 
			else if (e.Button == MouseButtons.Left && theCell is RoleLabel && theCell.UserObject != null)
			{
				Navigate((AdAssociation)theCell.UserObject, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Caled when double click was made on some cell in the diagram.
		/// </summary>
		/// <param name="sender">sender of the event.</param>
		/// <param name="p">Absolute position of mouse.</param>
		/// <param name="theCell">Cell on which the double click was performed.</param>
		public void DoubleClickSetCatch(GraphPanel sender, Point p, GraphCell theCell)
		{
			if (theCell is Vertex && theCell.UserObject != null)
			{
				this.ShowObjects((AdClass)theCell.UserObject,MainFrame.GetString("IntentionalNavigation.MarkedObjectsOf_",((AdClass)theCell.UserObject).Label));
			}
		}

		/// <summary>
		/// Starts dragging of a class icon in the diagram with the left mouse button.
		/// </summary>
		/// <param name="sender">Control where the drag starts.</param>
		/// <param name="e">Mouse event arguments.</param>
		/// <param name="theCell">Cell under the mouse.</param>
		public void DragStartSetCatch(Control sender, MouseEventArgs e, GraphCell theCell)
		{
			// Only a left-button drag of a vertex starts a drag, and it carries the class.
			// graph_DragDrop uses it to move that vertex.
			if (theCell is Vertex && e.Button == MouseButtons.Left) 
			{
				TransporterAdClass transporter = new TransporterAdClass((AdClass)theCell.UserObject);
				sender.DoDragDrop(transporter, DragDropEffects.Copy | DragDropEffects.Move);
			}
		}
		
		/// <summary>
		/// Shows the menu of navigation operations over an association.
		/// </summary>
		/// <param name="association">Association used for navigation.</param>
		/// <param name="point">Point where the intensional navigation notes are showed.</param>
		protected void Navigate(AdAssociation association, Point point)
		{
			// Stored because the menu click handlers get no arguments. The navigation thread reads
			// it later.
			activeAssociation = association;
			ContextMenu contextMenu1 = new ContextMenu();

			MenuItem mnuNavigatingReplace = new MenuItem(MainFrame.GetString("IntentionalNavigation.NavigateReplace"));
			mnuNavigatingReplace.Click += new System.EventHandler(mnuNavigatingReplace_Click);

			MenuItem mnuNavigatingAdd = new MenuItem(MainFrame.GetString("IntentionalNavigation.NavigateAdd"));
			mnuNavigatingAdd.Click +=new EventHandler(mnuNavigatingAdd_Click);

			MenuItem mnuNavigatingAnd = new MenuItem(MainFrame.GetString("IntentionalNavigation.NavigateAnd"));
			mnuNavigatingAnd.Click +=new EventHandler(mnuNavigatingAnd_Click);

			MenuItem mnuNavigatingDifferenceNO = new MenuItem(MainFrame.GetString("IntentionalNavigation.NavigateDifNO"));
			mnuNavigatingDifferenceNO.Click +=new EventHandler(mnuNavigatingDifNO_Click);

			MenuItem mnuNavigatingDifferenceON = new MenuItem(MainFrame.GetString("IntentionalNavigation.NavigateDifON"));
			mnuNavigatingDifferenceON.Click +=new EventHandler(mnuNavigatingDifON_Click);

			contextMenu1.MenuItems.Add(mnuNavigatingReplace);
			contextMenu1.MenuItems.Add(mnuNavigatingAdd);
			contextMenu1.MenuItems.Add(mnuNavigatingAnd);
			contextMenu1.MenuItems.Add(mnuNavigatingDifferenceNO);
			contextMenu1.MenuItems.Add(mnuNavigatingDifferenceON);

			contextMenu1.Show(this.graph,point);
		}

		/// <summary>
		/// Creates a new navigational thread and runs it.
		/// </summary>
		private void CreateAndRunNavigationThread()
		{
			Thread t;
			// The thread starts before the wait window is shown. ThreadProc_Navigate hides it
			// again.
			t = new Thread(new ThreadStart(ThreadProc_Navigate));
			t.Start();
			MainFrame.ShowWait(MainFrame.GetString("IntentionalNavigation.Navigating"));
		}
        
		/// <summary>
		/// Callback for clicking menu item "Replace" in the association menu.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuNavigatingReplace_Click(object sender, System.EventArgs e)
		{
			activeNavigationAction = IntensionalNavigationAction.Replace;
			CreateAndRunNavigationThread();
		}
        
		/// <summary>
		/// Callback for clicking menu item "Add" in the association menu.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuNavigatingAdd_Click(object sender, System.EventArgs e)
		{
			activeNavigationAction = IntensionalNavigationAction.Add;
			CreateAndRunNavigationThread();
		}
        
		/// <summary>
		/// Callback for clicking menu item "And" in the association menu.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuNavigatingAnd_Click(object sender, System.EventArgs e)
		{
			activeNavigationAction = IntensionalNavigationAction.Intersect;
			CreateAndRunNavigationThread();
		}
        
		/// <summary>
		/// Callback for clicking menu item "Difference NO" in the association menu.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuNavigatingDifNO_Click(object sender, System.EventArgs e)
		{
			activeNavigationAction = IntensionalNavigationAction.DifferenceNO;
			CreateAndRunNavigationThread();
		}
        
		/// <summary>
		/// Callback for clicking menu item "Difference ON" in the association menu.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuNavigatingDifON_Click(object sender, System.EventArgs e)
		{
			activeNavigationAction = IntensionalNavigationAction.DifferenceON;
			CreateAndRunNavigationThread();
		}

		/// <summary>
		/// Navigates over one association.
		/// </summary>
		private void ThreadProc_Navigate()
		{
			Trace.WriteLine("Navigating - start");

			// This runs on a worker thread and reads activeAssociation and activeNavigationAction
			// when it starts, not when the menu was opened. Every exit path must call HideWait to
			// close the wait window shown by CreateAndRunNavigationThread.
			AdClass source = (AdClass)mainFrame.Database.GetLocalItem(activeAssociation.Source);
			AdClass target = (AdClass)mainFrame.Database.GetLocalItem(activeAssociation.Target);
			IList objectsToProcess = (IList)source.UserObject;
			// A source with no marked objects, null or empty, changes nothing and records no undo
			// step.
			if(objectsToProcess == null || objectsToProcess.Count<1)
			{
				MainFrame.HideWait();
				MainFrame.ShowWarning(MainFrame.GetString("IntentionalNavigation.MarkSomeObjectsFirst", ""+source.Label));
				return;
			}


			// Get navigated objects
			IList navigatedObjects = mainFrame.Database.GetObjectsIDs(objectsToProcess, activeAssociation);

			// Get current state of target class for further operations
			IList currentContentOfTargetList = (IList)target.UserObject;
			// A target with nothing marked is treated as an empty set, so the set operators below
			// always get two lists.
			if(currentContentOfTargetList == null)
				currentContentOfTargetList = new ArrayList();

			// Based on what operator was selected, different approach is used
			switch(this.activeNavigationAction)
			{
				case IntensionalNavigationAction.Replace:
					// No further operation needed
					break;

				case IntensionalNavigationAction.Add:
					// Sum of both sets
					navigatedObjects= MainFrame.SumTwoSets(currentContentOfTargetList, navigatedObjects, false);					
					break;

				case IntensionalNavigationAction.Intersect:
					// Intersection of both sets
					navigatedObjects = MainFrame.IntersectTwoSets(currentContentOfTargetList, navigatedObjects);
					break;

				// The argument order is the only difference between the two Difference operators.
				// ON passes the current target content first and NO passes the navigated objects
				// first.
				case IntensionalNavigationAction.DifferenceON:
					// Difference of old and new
					navigatedObjects = MainFrame.DifferentTwoSets(currentContentOfTargetList, navigatedObjects);
					break;

				case IntensionalNavigationAction.DifferenceNO:
					// Difference of new and old
					navigatedObjects = MainFrame.DifferentTwoSets(navigatedObjects, currentContentOfTargetList);
					break;
			}

			// Final checking
			string name = MainFrame.GetString("IntentionalNavigation.Navigating_via") + source.Label + " --> " + target.Label + MainFrame.GetString("IntentionalNavigation.Navigate_via") + activeAssociation.Label + " (" + navigatedObjects.Count + ")";
			IEditItem step = new IntensionalNavigationStep(name,target,navigatedObjects,name);
			this.undoManager.AddEdit(step);

			target.UserObject = navigatedObjects;
			// the graph, the status and the history are updated on the UI thread
			MainFrame.StaticSingleton.Invoke(new MethodInvoker(delegate
			{
				this.graph.Refresh();

				mainFrame.Status = MainFrame.GetString("IntentionalNavigation.NavigatingOK", ""+navigatedObjects.Count);
				UpdateNavigationSteps();
			}));
			MainFrame.HideWait();

			// Zde se animuje vertex v grafu
			vertexToAnimate = (Vertex)idToVertex[activeAssociation.Target];
			MainFrame.StaticSingleton.Invoke(new MethodInvoker(this.AddAnimationVertex));

			Trace.WriteLine("Navigating - end");
		}

		
		/// <summary>
		/// Shows menu containing operations on a marked objects.
		/// </summary>
		/// <param name="aClass">Source class to operate with.</param>
		/// <param name="sender">Control that was sender of selection (right mouse click).</param>
		/// <param name="position">Position of the pop-up menu.</param>
		public void ShowMenuForClass(AdClass aClass, Control sender, Point position)
		{
			ContextMenu contextMenu1 = new ContextMenu();

			MenuItem mnuMarkedObjects = new MenuItem(MainFrame.GetString("IntentionalNavigation.MarkedObjects"));
			MenuItem mnuMarkedObjectsFilter = new MenuItem(MainFrame.GetString("IntentionalNavigation.MarkedObjectsFilter"));
			MenuItem mnuMarkedObjectsClear = new MenuItem(MainFrame.GetString("IntentionalNavigation.MarkedObjectsClear"));
			MenuItem mnuMarkedObjectsShow = new MenuItem(MainFrame.GetString("IntentionalNavigation.MarkedObjectsShow"));
			MenuItem mnuMarkedObjectsActiveEM = new MenuItem(MainFrame.GetString("IntentionalNavigation.mnuMarkedObjectsActiveE"));

			mnuMarkedObjectsFilter.Click +=new EventHandler(mnuMarkedObjectsFilter_Click);
			mnuMarkedObjectsShow.Click +=new EventHandler(mnuMarkedObjectsShow_Click);
			mnuMarkedObjectsClear.Click +=new EventHandler(mnuMarkedObjectsClear_Click);

			contextMenu1.MenuItems.Add(mnuMarkedObjects);
			mnuMarkedObjects.MenuItems.Add(mnuMarkedObjectsClear);
			mnuMarkedObjects.MenuItems.Add("-");
			mnuMarkedObjects.MenuItems.Add(MainFrame.GetString("IntentionalNavigation.MarkAll"), new EventHandler(mnuMarkedObjectsMarkAll_Click));
			mnuMarkedObjects.MenuItems.Add(mnuMarkedObjectsFilter);
			mnuMarkedObjects.MenuItems.Add("-");
			mnuMarkedObjects.MenuItems.Add(mnuMarkedObjectsShow);
			mnuMarkedObjects.MenuItems.Add("-");
			mnuMarkedObjects.MenuItems.Add(mnuMarkedObjectsActiveEM);

			// Each extension method becomes one menu item. Its Text is passed on as the method
			// name in mnuMarkedObjectsActiveExtensionRun_Click.
			foreach(string name in mainFrame.ActiveExtensionEngine.MethodsNames)
			{
				MenuItem mi = new MenuItem(name);
				mi.Click += new EventHandler(mnuMarkedObjectsActiveExtensionRun_Click);
				mnuMarkedObjectsActiveEM.MenuItems.Add(mi);
			}
			
			// The menu handlers read activeClass, so it must be set before the menu is shown.
			this.activeClass = aClass;
			contextMenu1.Show(sender,position);
		}

		/// <summary>
		/// Clicked on the item under marked objects menu.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event arguments</param>
		private void mnuMarkedObjectsActiveExtensionRun_Click(object sender, System.EventArgs e)
		{
			string methodName = ((MenuItem)sender).Text;
			RunActiveExtension(methodName);
		}

		/// <summary>
		/// Runs an extension methodou nad marked objects.
		/// </summary>
		/// <param name="methodName">Name of the method.</param>
		private void RunActiveExtension(string methodName)
		{
			// This is null when the class has nothing marked. It goes to the extension engine as
			// it is.
			IList marked = (IList)activeClass.UserObject;
			AdWrapper wrapper = mainFrame.Database;

			// Zde se spusti externi metoda nad oznacenymi objekty
			mainFrame.ActiveExtensionEngine.Run(methodName,marked,wrapper);
		}

		/// <summary>
		/// Callback function for menu "Filter" under operations on marked objects.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event arguments</param>
		private void mnuMarkedObjectsFilter_Click(object sender, System.EventArgs e)
		{
			FilterMarkedObjects(activeClass);
		}

		/// <summary>
		/// Callback function for menu "MarkAll" under operations on marked objects.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event arguments</param>
		private void mnuMarkedObjectsMarkAll_Click(object sender, System.EventArgs e)
		{
			MarkAllObjects(activeClass);
		}

		/// <summary>
		/// Callback function for menu "Clear" under operations on marked objects.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event arguments</param>
		private void mnuMarkedObjectsClear_Click(object sender, System.EventArgs e)
		{
			ClearMarkedObjects(activeClass);
		}

		/// <summary>
		/// Removes content of UserObject in parameter theClass and displays it 
		/// onto the diagram.
		/// </summary>
		/// <param name="theClass">Class to clear UserObject attribute.</param>
		protected void ClearMarkedObjects(AdClass theClass)
		{
			string command, shortDescription;
			command = MainFrame.GetString("IntentionalNavigation.CommandClear",theClass.Label);
			shortDescription = command;
			IEditItem step = new IntensionalNavigationStep(command,theClass,null,shortDescription);
			this.undoManager.AddEdit(step);

			theClass.UserObject = null;
			this.graph.Refresh();
			UpdateNavigationSteps();
		}

		/// <summary>
		/// Marks all objects.
		/// </summary>
		/// <param name="aClass">Class that contains all objects.</param>
		private void MarkAllObjects(AdClass aClass)
		{
			Thread t;
			t = new Thread(new ThreadStart(ThreadProcMarkAllObjects));
			t.Start();
			MainFrame.ShowWait(MainFrame.GetString("MainFrame.FIltering_"));
			UpdateNavigationSteps();

			vertexToAnimate = (Vertex)idToVertex[aClass.UniqueID];
			// Called on the UI thread, so Invoke runs AddAnimationVertex at once. The worker
			// thread may still be filtering at that point.
			MainFrame.StaticSingleton.Invoke(new MethodInvoker(this.AddAnimationVertex));
		}

		/// <summary>
		/// Starts whole filtering process in a thread.
		/// </summary>
		private void ThreadProcMarkAllObjects()
		{
			mainFrame.PerformFiltering(this.activeClass,"",this.undoManager);


			MainFrame.HideWait();
		}

		/// <summary>
		/// Callback function for menu "Filter" under operations on marked objects.
		/// </summary>
		/// <param name="aClass">Class to be filtered.</param>
		public void FilterMarkedObjects(AdClass aClass)
		{
			IList lst = (IList)aClass.UserObject;
			// Only a non-null empty list is refused. A class never marked, whose UserObject is
			// null, still opens the filter dialog.
			if(lst != null && lst.Count<1)
			{
				MainFrame.ShowWarning(MainFrame.GetString("IntentionalNavigation.MarkSomeObjectsFirst",aClass.Label));
				return;
			}

			string formTitle =  MainFrame.GetString("VisualFilteringForm.Title",aClass.Label);

			VisualFilteringForm filteringForm = new VisualFilteringForm(formTitle,mainFrame,aClass, this.undoManager);
			filteringForm.ShowDialog();
			// The dialog gets the same undo manager and may add steps, so the history is rebuilt
			// after it closes even when it was cancelled.
			this.UpdateNavigationSteps();

			// The class blinks only if the dialog was not cancelled.
			if (filteringForm.DialogResult!=DialogResult.Cancel)
			{
				vertexToAnimate = (Vertex)idToVertex[aClass.UniqueID];
				MainFrame.StaticSingleton.Invoke(new MethodInvoker(this.AddAnimationVertex));
			}

			filteringForm.Dispose();
		}

		/// <summary>
		/// Callback for clicking menu item "ShowMarkedObjects" under operations on marked objects.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuMarkedObjectsShow_Click(object sender, System.EventArgs e)
		{
			ShowObjects(activeClass,MainFrame.GetString("IntentionalNavigation.MarkedObjectsOf_",activeClass.Label));
		}

		/// <summary>
		/// Show objects from aClass into multiobject basic browser and copies
		/// result into aClass.UserObject.
		/// </summary>
		/// <param name="aClass">class to show the objects from as input</param>
		/// <param name="title">title of the multiobject form</param>
		public void ShowObjects(AdClass aClass,string title)
		{
			IList lst = mainFrame.ShowObjects((IList)aClass.UserObject,title,true);
			// A null result from the object browser means no change: no undo step and no new
			// marks.
			if(lst!=null)
			{
				string shortDescription;
				shortDescription = MainFrame.GetString("IntentionalNavigation.ManualEditing_MO",aClass.Label) + " (" + lst.Count + ")";
				IEditItem step = new IntensionalNavigationStep(shortDescription,aClass,lst,shortDescription);
				this.undoManager.AddEdit(step);
				UpdateNavigationSteps();

				aClass.UserObject = lst;
				this.graph.Refresh();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The timer is static and shared by every instance, so disposing one form stops a
				// running animation for all of them.
				if (timer != null)
				{
					timer.Dispose();
					timer = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.graph = new Mavigator.GraphPanel();
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.btBack = new System.Windows.Forms.ToolBarButton();
            this.btForward = new System.Windows.Forms.ToolBarButton();
            this.separator1 = new System.Windows.Forms.ToolBarButton();
            this.btZoomIn = new System.Windows.Forms.ToolBarButton();
            this.btZoomReset = new System.Windows.Forms.ToolBarButton();
            this.btZoomOut = new System.Windows.Forms.ToolBarButton();
            this.separator2 = new System.Windows.Forms.ToolBarButton();
            this.btnCurrentVirtualScheme = new System.Windows.Forms.ToolBarButton();
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pnlHistory = new System.Windows.Forms.Panel();
            this.lstHistory = new System.Windows.Forms.ListBox();
            this.lblHistory = new System.Windows.Forms.Label();
            this.pnlHistoryButtons = new System.Windows.Forms.Panel();
            this.btnOperations = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnTemp = new System.Windows.Forms.ToolBarButton();
            this.pnlBackground.SuspendLayout();
            this.pnlHistory.SuspendLayout();
            this.pnlHistoryButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // graph
            // 
            this.graph.AutoScroll = true;
            this.graph.BackColor = System.Drawing.Color.White;
            this.graph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graph.Location = new System.Drawing.Point(203, 0);
            this.graph.Name = "graph";
            this.graph.Owner = null;
            this.graph.Size = new System.Drawing.Size(589, 491);
            this.graph.TabIndex = 2;
            this.graph.UseHighQuality = false;
            // 
            // toolBar
            // 
            this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.btBack,
            this.btForward,
            this.separator1,
            this.btZoomIn,
            this.btZoomReset,
            this.btZoomOut,
            this.separator2,
            this.btnCurrentVirtualScheme,
            this.btnTemp});
            this.toolBar.DropDownArrows = true;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(792, 43);
            this.toolBar.TabIndex = 0;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // btBack
            // 
            this.btBack.Tag = "btBack";
            this.btBack.Text = "<< Back";
            this.btBack.ToolTipText = "Undo last navigation step";
            // 
            // btForward
            // 
            this.btForward.Tag = "btForward";
            this.btForward.Text = "Forward >>";
            this.btForward.ToolTipText = "Redo last step in navigation";
            // 
            // separator1
            // 
            this.separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // btZoomIn
            // 
            this.btZoomIn.Tag = "btZoomIn";
            this.btZoomIn.Text = "Zoom In";
            this.btZoomIn.ToolTipText = "Zoom in graph";
            // 
            // btZoomReset
            // 
            this.btZoomReset.Tag = "btZoomReset";
            this.btZoomReset.Text = "Zoom Reset";
            this.btZoomReset.ToolTipText = "Reset zoom to 100%";
            // 
            // btZoomOut
            // 
            this.btZoomOut.Tag = "btZoomOut";
            this.btZoomOut.Text = "Zoom Out";
            this.btZoomOut.ToolTipText = "Zoom out the graph";
            // 
            // separator2
            // 
            this.separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // btnCurrentVirtualScheme
            // 
            this.btnCurrentVirtualScheme.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.btnCurrentVirtualScheme.Text = "Virtual scheme";
            // 
            // pnlBackground
            // 
            this.pnlBackground.Controls.Add(this.graph);
            this.pnlBackground.Controls.Add(this.splitter1);
            this.pnlBackground.Controls.Add(this.pnlHistory);
            this.pnlBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBackground.Location = new System.Drawing.Point(0, 43);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(792, 491);
            this.pnlBackground.TabIndex = 3;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(200, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 491);
            this.splitter1.TabIndex = 0;
            this.splitter1.TabStop = false;
            // 
            // pnlHistory
            // 
            this.pnlHistory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlHistory.Controls.Add(this.lstHistory);
            this.pnlHistory.Controls.Add(this.lblHistory);
            this.pnlHistory.Controls.Add(this.pnlHistoryButtons);
            this.pnlHistory.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlHistory.Location = new System.Drawing.Point(0, 0);
            this.pnlHistory.Name = "pnlHistory";
            this.pnlHistory.Size = new System.Drawing.Size(200, 491);
            this.pnlHistory.TabIndex = 0;
            // 
            // lstHistory
            // 
            this.lstHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstHistory.ForeColor = System.Drawing.Color.DarkBlue;
            this.lstHistory.Location = new System.Drawing.Point(0, 19);
            this.lstHistory.Name = "lstHistory";
            this.lstHistory.Size = new System.Drawing.Size(198, 394);
            this.lstHistory.TabIndex = 0;
            // 
            // lblHistory
            // 
            this.lblHistory.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHistory.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblHistory.Location = new System.Drawing.Point(0, 0);
            this.lblHistory.Name = "lblHistory";
            this.lblHistory.Size = new System.Drawing.Size(198, 19);
            this.lblHistory.TabIndex = 1;
            this.lblHistory.Text = "History";
            this.lblHistory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlHistoryButtons
            // 
            this.pnlHistoryButtons.Controls.Add(this.btnOperations);
            this.pnlHistoryButtons.Controls.Add(this.btnClear);
            this.pnlHistoryButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlHistoryButtons.DockPadding.All = 5;
            this.pnlHistoryButtons.Location = new System.Drawing.Point(0, 417);
            this.pnlHistoryButtons.Name = "pnlHistoryButtons";
            this.pnlHistoryButtons.Size = new System.Drawing.Size(198, 72);
            this.pnlHistoryButtons.TabIndex = 2;
            // 
            // btnOperations
            // 
            this.btnOperations.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnOperations.Location = new System.Drawing.Point(5, 28);
            this.btnOperations.Name = "btnOperations";
            this.btnOperations.Size = new System.Drawing.Size(188, 23);
            this.btnOperations.TabIndex = 1;
            this.btnOperations.Text = "Operations";
            // 
            // btnClear
            // 
            this.btnClear.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnClear.Location = new System.Drawing.Point(5, 5);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(188, 23);
            this.btnClear.TabIndex = 0;
            this.btnClear.Text = "Clear";
            // 
            // btnTemp
            // 
            this.btnTemp.Tag = "btnTemp";
            this.btnTemp.Text = "TEMP";
            // 
            // IntensionalNavigationForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 534);
            this.Controls.Add(this.pnlBackground);
            this.Controls.Add(this.toolBar);
            this.Name = "IntensionalNavigationForm";
            this.ShowInTaskbar = false;
            this.Text = "IntensionalNavigationForm";
            this.pnlBackground.ResumeLayout(false);
            this.pnlHistory.ResumeLayout(false);
            this.pnlHistoryButtons.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Zde se uchopuje udalost kliknuti na nektere tlacitko v panelu nastroju
        /// </summary>
        private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == null) return;
            // Dispatch goes by the Tag strings set in InitializeComponent, so a renamed Tag
            // silently disables its button. Buttons whose Tag matches none of these, like btnTemp,
            // do nothing.
            if (((string)e.Button.Tag) == "btBack")
                Back();
            else
                if (((string)e.Button.Tag) == "btForward")
                    Forward();
                else
                    if (((string)e.Button.Tag) == "btZoomIn")
                        graph.ZoomIn();
                    else
                        if (((string)e.Button.Tag) == "btZoomReset")
                        {
                            graph.SetScale(1.0f);
                            graph.Invalidate();
                        }
                        else
                            if (((string)e.Button.Tag) == "btZoomOut")
                                graph.ZoomOut();
        }
        
        /// <summary>
		/// Navigates one step back in the diagram. 
		/// </summary>
		protected void Back()
		{
			AdClass theClass = null;
			// The class is read before Undo, while this step is still the current undo item, so
			// the animation hits the class the undo changed.
			IEditItem step = this.undoManager.GetCurrentUndoItem();
			if(step != null)
			{
				// The cast requires every item in the undo manager to be an
				// IntensionalNavigationStep. Any other item type throws InvalidCastException here.
				theClass = ((IntensionalNavigationStep)step).TheClass;
			}
			this.undoManager.Undo();
			this.UpdateNavigationSteps();
			if(theClass!=null)
			{
				vertexToAnimate = (Vertex)idToVertex[theClass.UniqueID];
				MainFrame.StaticSingleton.Invoke(new MethodInvoker(this.AddAnimationVertex));
			}
		}

		/// <summary>
		/// Navigates one step forward in the diagram. 
		/// </summary>
		protected void Forward()
		{
			AdClass theClass = null;
			// The class is read before Redo, while this step is still the current redo item.
			IEditItem step = this.undoManager.GetCurrentRedoItem();
			if(step != null)
			{
				theClass = ((IntensionalNavigationStep)step).TheClass;
			}
			this.undoManager.Redo();
			this.UpdateNavigationSteps();
			if(theClass!=null)
			{
				vertexToAnimate = (Vertex)idToVertex[theClass.UniqueID];
				MainFrame.StaticSingleton.Invoke(new MethodInvoker(this.AddAnimationVertex));
			}
		}

		/// <summary>
		/// Update lstHistory to reflect steps.
		/// </summary>
		protected void UpdateNavigationSteps()
		{
			lstHistory.BeginUpdate();
			lstHistory.Items.Clear();
			foreach(IEditItem step in this.undoManager.GetItems())
			{
				lstHistory.Items.Add(step);
			}
			lstHistory.EndUpdate();

			btBack.Enabled = undoManager.CanUndo();
			btForward.Enabled = undoManager.CanRedo();
			// Refresh repaints the badges, because undo and redo change the marked lists they
			// show.
			this.graph.Refresh();

			// GetCurrentIndex returns -1 when no step is current. The selection is then left as
			// Items.Clear left it, with nothing selected.
			int pos = this.undoManager.GetCurrentIndex();
			if(pos > -1)
				lstHistory.SelectedIndex = pos;
		}

		/// <summary>
		/// Returns number of Objects for class based on its UniqueID
		/// </summary>
		/// <param name="id">Unique id of the class.</param>
		/// <returns>Number of objects of the class.</returns>
		public int GetNumberOfObjects(AdUniqueID id)
		{
			// Unboxing a missing id throws NullReferenceException, so this only works for classes
			// added by the last FillInGraph.
			return (int)(this.idToNumberOfObjects[id]);
		}



		/// <summary>
		/// Callback function for mouse move event in ListBox lstHistory.
		/// This function displays tooltips in ListBox containing text value
		/// of navigation steps.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void lstHistory_MouseMove(object sender, MouseEventArgs e)
		{
			ListBox lb = (ListBox)sender;
			Point p = new Point(e.X,e.Y);
			int v = lb.IndexFromPoint(p);

			// IndexFromPoint returns -1 below the last item. The tooltip then keeps its previous
			// text.
			if(v != -1)
			{
				string s = ((IEditItem)lb.Items[v]).GetDescription();
				toolTip.SetToolTip(lb,s);
			}
		}
		

		/// <summary>
		/// Callback function for OnDragOver event.
		/// NOTE: Helper function.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void graph_DragOver(object sender, DragEventArgs e)
		{
			// Hovering dragged UniqueIDs over different classes.
			if (e.Data.GetDataPresent(typeof(TransporterAdUniqueIDs)))
			{
				// Drag coordinates are screen coordinates. They are turned into client coordinates
				// and then unscaled by the zoom before the hit test, the same as in
				// graph_DragDrop.
				Point p = this.graph.PointToClient(new Point(e.X,e.Y));
				int x = graph.GetMouseXWithScale(p.X);
				int y = graph.GetMouseYWithScale(p.Y);
				GraphCell c = graph.GetCellForLocation(x,y);
				
				// Only a drop onto a class vertex is accepted. Role labels and empty space refuse
				// the drop.
				if(c != null && c is Vertex)
				{
					e.Effect = DragDropEffects.Copy;
					mainFrame.Status = MainFrame.GetString("IntentionalNavigationForm.PerformOperation");
				}
				else
				{
					e.Effect = DragDropEffects.None;
					mainFrame.Status = MainFrame.GetString("IntentionalNavigationForm.DropOnClass");
				}
			}
			else if (e.Data.GetDataPresent(typeof(TransporterAdClass)))
			{
				// Moving an icon of a class in the diagram.
				e.Effect = DragDropEffects.Move;
			}
		}

		/// <summary>
		/// Callback function for OnDragDrop event.
		/// NOTE: Helper function.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void graph_DragDrop(object sender, DragEventArgs e)
		{
			// Dragged objects (UniqueIDs) were dropped over a class in the diagram.
			if (e.Data.GetDataPresent(typeof(TransporterAdUniqueIDs)))
			{
				// Get position and target class.
				Point p = this.graph.PointToClient(new Point(e.X,e.Y));
				int x = graph.GetMouseXWithScale(p.X);
				int y = graph.GetMouseYWithScale(p.Y);
				GraphCell c = graph.GetCellForLocation(x,y);

				if(c != null && c is Vertex)
				{
					TransporterAdUniqueIDs transporter = (TransporterAdUniqueIDs)e.Data.GetData(typeof(TransporterAdUniqueIDs));
					// Show menu for the location.
					this.ShowMenuForDrop((AdClass)c.UserObject,transporter.list,p);
				}
				else
				{
					e.Effect = DragDropEffects.None;
					mainFrame.Status = MainFrame.GetString("IntentionalNavigationForm.DropOnClass");
				}
			} 
			else if (e.Data.GetDataPresent(typeof(TransporterAdClass)))
			{
				// An icon of class in the diagram was dragged and dropped to another location.
				TransporterAdClass transporter = (TransporterAdClass)e.Data.GetData(typeof(TransporterAdClass));
				
				AdClass theClass = transporter.theClass;			
				Vertex c = (Vertex)idToVertex[theClass.UniqueID];
				if(c != null)
				{
					// A vertex that is not Movable ignores the drop and keeps its place.
					if(!c.Movable)
						return;

					// Update the new location of the class in the diagram.
					Point p = this.graph.PointToClient(new Point(e.X,e.Y));
					int x = graph.GetMouseXWithScale(p.X);
					int y = graph.GetMouseYWithScale(p.Y);
					// The new location goes in unscaled graph coordinates, so it holds at every
					// zoom level.
					c.SetLocation(x,y);
					graph.Invalidate();
				}
			}	
		}

		/// <summary>
		/// Shows context menu for the List of unique ids dragged exactly over one icon of a class.
		/// </summary>
		/// <param name="theClass">Target class.</param>
		/// <param name="list">List of dragged unique ids.</param>
		/// <param name="p">Position where the popup menu apperas.</param>
		protected void ShowMenuForDrop(AdClass theClass, IList list, Point p)
		{
			// The drop menu handlers take their class and dropped list from these fields.
			activeClass=theClass;
			activeList=list;
			ContextMenu contextMenu1 = new ContextMenu();

			MenuItem mnuReplace = new MenuItem(MainFrame.GetString("IntentionalNavigation.MnuReplace"));
			MenuItem mnuUnion = new MenuItem(MainFrame.GetString("IntentionalNavigation.MnuUnion"));
			MenuItem mnuIntersection = new MenuItem(MainFrame.GetString("IntentionalNavigation.MnuIntersection"));

			mnuReplace.Click+=new EventHandler(mnuDropReplace_Click);
			mnuUnion.Click +=new EventHandler(mnuDropUnion_Click);
			mnuIntersection.Click+=new EventHandler(mnuDropIntersection_Click);

			contextMenu1.MenuItems.Add(mnuReplace);
			contextMenu1.MenuItems.Add(mnuUnion);
			contextMenu1.MenuItems.Add(mnuIntersection);

			contextMenu1.Show(this.graph,p);
		}

		/// <summary>
		/// Overrides current marked objects in the class theClass with contents in the list.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuDropReplace_Click(object sender, System.EventArgs e)
		{
			// Only dropped ids whose GetClassesID result contains the target class id are kept.
			// For example, dropping a, b and c where only a and c qualify keeps {a, c}.
			IList list = GetOnlyFromClass(activeList,activeClass);

			string shortDescription;
			shortDescription = MainFrame.GetString("IntentionalNavigation.Replacing_MO",activeClass.Label) + " (" + list.Count + ")";
			IEditItem step = new IntensionalNavigationStep(shortDescription,activeClass,list,shortDescription);
			this.undoManager.AddEdit(step); 

			UpdateNavigationSteps();

			activeClass.UserObject = list;
			this.graph.Refresh();
		}

		/// <summary>
		/// Performs union with old and new dropped IDs.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuDropUnion_Click(object sender, System.EventArgs e)
		{
			IList list = GetOnlyFromClass(activeList,activeClass);
			IList newList;
			// With no current marks the union is just the filtered drop, with the dropped ids
			// first.
			if(activeClass.UserObject != null)
				newList = GetUnionOfSets(list,(IList)activeClass.UserObject,false);
			else
				newList = list;

			string shortDescription;
			shortDescription = MainFrame.GetString("IntentionalNavigation.Unioning_MO",activeClass.Label) + " (" + newList.Count + ")";
			IEditItem step = new IntensionalNavigationStep(shortDescription,activeClass,newList,shortDescription);
			this.undoManager.AddEdit(step); 

			UpdateNavigationSteps();

			activeClass.UserObject = newList;
			this.graph.Refresh();
		}

		/// <summary>
		/// Performs intersection of old and new dropped IDs.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void mnuDropIntersection_Click(object sender, System.EventArgs e)
		{
			IList list = GetOnlyFromClass(activeList,activeClass);
			IList newList;
			// With no current marks the intersection is always empty, whatever was dropped.
			if(activeClass.UserObject != null)
				newList = MainFrame.IntersectTwoSets((IList)activeClass.UserObject,list);
			else
				newList = new ArrayList();

			string shortDescription;
			shortDescription = MainFrame.GetString("IntentionalNavigation.Intersecting_MO",activeClass.Label) + " (" + newList.Count + ")";
			IEditItem step = new IntensionalNavigationStep(shortDescription,activeClass,newList,shortDescription);
			this.undoManager.AddEdit(step); 

			UpdateNavigationSteps();

			activeClass.UserObject = newList;
			this.graph.Refresh();
		}

		/// <summary>
		/// Returns union of two sets.
		/// </summary>
		/// <param name="set1">First set to perform union on.</param>
		/// <param name="set2">Second set to perform union on.</param>
		/// <param name="allowRepetition">Boolean value that specifies, if the repeating objects are allowed, or not allowed.</param>
		/// <returns>IList with IDs of objects.</returns>
		public static IList GetUnionOfSets(IList set1, IList set2, bool allowRepetition)
		{
			// Items of set1 are copied as they are, including their own duplicates. Only set2
			// items are checked against the result. For example, {1,1,2} and {2,3} give {1,1,2,3},
			// or {1,1,2,2,3} with repetition allowed.
			IList newSet = new ArrayList();
			foreach(object o in set1)
			{
				newSet.Add(o);
			}

			// The foreach cast makes every element of set2 an AdUniqueID, otherwise
			// InvalidCastException. Contains is a linear scan, so the cost grows with the product
			// of the two sizes.
			foreach(AdUniqueID id in set2)
			{
				if(allowRepetition)
					newSet.Add(id);
				else
				{
					if(!newSet.Contains(id))
						newSet.Add(id);
				}
			}
			return newSet;
		}


		/// <summary>
		/// Returns only items of list that are in the class theClass
		/// </summary>
		/// <param name="list">List of unique ids.</param>
		/// <param name="theClass">Class we want to inspect.</param>
		/// <returns>List of unique ids that belong to the class.</returns>
		private IList GetOnlyFromClass(IList list,AdClass theClass)
		{
			IList newList = new ArrayList();
			foreach(AdUniqueID id in list)
			{
				// A dropped id is kept when the target class id is among the ids that GetClassesID
				// returns for it.
				IList ids = mainFrame.Database.GetClassesID(id);
				if (ids.Contains(theClass.UniqueID))
					newList.Add(id);
			}
			return newList;
		}
	}
}
