/*
 * Shows database objects as a graph whose vertices are objects and whose edges are their links,
 * and lets the user grow it by dropping object IDs onto it or clicking a vertex. FillGraph hands a
 * list of starting IDs to a worker thread, which marshals each object's vertex and edge creation
 * onto the UI thread through MainFrame. Two hashtables map object IDs to vertices and link IDs to
 * edges, so repeated navigation reuses existing cells instead of duplicating them. A 40 ms timer
 * runs one layout step and repaints on each tick, while a checkbox tree of classes controls which
 * vertices are visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using Odra;
using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator
{
	public class ExtensionalNavigationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel pnlNorth;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.Panel pnlMain;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ImageList toolBarImageList;
		private MainFrame mainFrame;
		private AdWrapper database;
		/// <summary>
		/// Object AdUniqueID to Vertex; consulted before adding so each object gets at most one
		/// vertex.
		/// </summary>
		private Hashtable fromIdToVertex;
		/// <summary>
		/// Link AdUniqueID to Edge; consulted before adding so each link gets at most one edge.
		/// </summary>
		private Hashtable fromIdToEdge;
		/// <summary>
		/// Starting IDs passed to the worker thread; FillGraph writes it just before starting the
		/// thread, which reads it instead of taking a parameter.
		/// </summary>
		static private IList staticListStartingObjectID;
		static private ExtensionalNavigationForm staticSingleton;
		/// <summary>
		/// Vertex that was right-clicked, read later by the context-menu handlers.
		/// </summary>
		static private GraphCell staticSelectedGraphCell;
		private System.Windows.Forms.Timer timerLayout;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton btZoomIn;
		private System.Windows.Forms.ToolBarButton btZoomReset;
		private System.Windows.Forms.ToolBarButton btZoomOut;
		private System.Windows.Forms.ToolBarButton btInfo;
		private System.Windows.Forms.Panel pnlLeft;
		private System.Windows.Forms.Splitter splitter1;
		private GraphPanel graph;
		private System.Windows.Forms.Panel pnlLeftNorth;
		private System.Windows.Forms.Label lblClassesTitle;
		private LayoutTouch layoutAlg;
		private System.Windows.Forms.Panel pnlLeftSouth;
		private System.Windows.Forms.TreeView treClassesVisible;
		private System.Windows.Forms.Button btnHideLonelyObjects;
		private System.Windows.Forms.ImageList imageList;

		public ExtensionalNavigationForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The graph's events are wired before the maps and layout exist, and LoadClassesNames must
		/// fill the class tree before any vertex is added, since each new vertex looks up its class
		/// there.
		/// </summary>
		public ExtensionalNavigationForm(MainFrame mainFrame)
		{
			InitializeComponent();

			Size iconSize = new Size(24, 24);
			toolBarImageList = new ImageList();
			toolBarImageList.ImageSize = iconSize;
			toolBarImageList.TransparentColor = Color.White;
			this.toolBar.ImageList = toolBarImageList;
			MainFrame.LoadToolbarIcons("ExtensionalNavigation", toolBar);

			graph.UseHighQuality = true;

			// Setting events //
			graph.ToolTipSet += new ToolTipSetHandler(ToolTipSetCatch);
			graph.MouseUpSet += new MouseUpSetHandler(MouseUpSetCatch);
			graph.DragStartSet += new DragStartSetHandler(DragStartSetCatch);
			this.graph.DragOver += new System.Windows.Forms.DragEventHandler(this.graph_DragOver);
			this.graph.DragDrop += new System.Windows.Forms.DragEventHandler(this.graph_DragDrop);
			this.graph.AllowDrop = true;

			fromIdToVertex = new Hashtable();
			fromIdToEdge = new Hashtable();
			this.MdiParent = mainFrame;
			this.mainFrame = mainFrame;
			this.database = mainFrame.Database;
			// Starts at half the parent frame's width and height.
			this.Width = mainFrame.Width/2;
			this.Height = mainFrame.Height/2;
			ExtensionalNavigationForm.staticSingleton = this;
			this.Text = "Extensional navigation";
			this.layoutAlg = new LayoutTouch(graph);
			layoutAlg.startDamper();
			LoadClassesNames();
			InitializeTimer();
		}

		/// <summary>
		/// Adds one checked tree node per class, with its icon at the same index in the image list
		/// and its class ID in Tag for IsClassVisible and SetClassVisible.
		/// </summary>
		private void LoadClassesNames()
		{
			// Load classes' icons into an imagelist

			Size iconSize = new Size(24, 24);
			this.imageList = new ImageList();
			this.imageList.ImageSize = iconSize;
			this.imageList.TransparentColor = Color.White;
			IList listOfClasses = this.mainFrame.Database.MetaData.Classes;
			int i = 0;

			this.treClassesVisible.Nodes.Clear();
			this.treClassesVisible.BeginUpdate();

			Image icon;
			TreeNode nodeClass;
			foreach(AdClass adclass in listOfClasses)
			{
				icon = adclass.Icon;
				this.imageList.Images.Add(icon);
				// The tree is Sorted, so node order may differ from list order, but each node
				// keeps image index i, so icons stay matched.
				nodeClass = new TreeNode(adclass.Label, i, i);
				nodeClass.Checked = true;
				nodeClass.Tag = adclass.UniqueID;
				this.treClassesVisible.Nodes.Add(nodeClass);
				i++;
			}
			this.treClassesVisible.ImageList = this.imageList;
			this.treClassesVisible.EndUpdate();
		}

		/// <summary>
		/// Disables any previous timer before replacing it, so two timers never drive the layout at
		/// once.
		/// </summary>
		private void InitializeTimer()
		{
			if(timerLayout != null)
				timerLayout.Enabled = false;
			timerLayout = new System.Windows.Forms.Timer();
			// 40 ms gives about 25 layout steps per second.
			timerLayout.Interval = 40;
			this.timerLayout.Tick += new System.EventHandler(this.TimerOnClick_Layout);
			timerLayout.Enabled = true;
		}

		protected virtual void TimerOnClick_Layout(object obj, System.EventArgs ea)
		{
			if(layoutAlg != null) 
			{
				layoutAlg.run();
				graph.Refresh();
			}
		}
		
		/// <summary>
		/// DoDragDrop blocks until the drag ends, so DragNode is set only once the drop or cancel
		/// is done.
		/// </summary>
		public void DragStartSetCatch(Control sender, MouseEventArgs e, GraphCell theCell)
		{
			// only allow dragging nodes with left mouse button
			if((theCell != null) && (typeof(Vertex).IsAssignableFrom(theCell.GetType())) && e.Button == MouseButtons.Left) 
			{
				AdUniqueID uid = ((AdObject)theCell.UserObject).UniqueID;
				
				// Instantiating the wrapping class with the AdUniqueID
				TransporterAdUniqueID transporter = new TransporterAdUniqueID(uid);
				// starting dragdrop showing a move cursor
				sender.DoDragDrop(transporter, DragDropEffects.Move | DragDropEffects.Copy);
				// after drag has ended, which is always, even if dragging goes out of frame
				
				//set layout algorithm to provide damper and find dragging moving side effects
				layoutAlg.DragNode = (Vertex)theCell;
			}
		}

		/// <summary>
		/// A multi-ID payload is shown as a move and a single-ID payload as a copy; anything else
		/// is refused.
		/// </summary>
		private void graph_DragOver(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(TransporterAdUniqueIDs)))
			{
				e.Effect = DragDropEffects.Move;
				mainFrame.Status = MainFrame.GetString("IntentionalNavigationForm.PerformOperation");
			}
			else if(e.Data.GetDataPresent(typeof(TransporterAdUniqueID))) 
			{
				e.Effect = DragDropEffects.Copy;
			}
			else e.Effect = DragDropEffects.None;
		}
		
		/// <summary>
		/// The drop point is converted from screen to graph-client coordinates and then through the
		/// graph's scale, so vertices land where the mouse is at any zoom level.
		/// </summary>
		private void graph_DragDrop(object sender, DragEventArgs e)
		{
			Point clientPos = graph.PointToClient(new Point(e.X, e.Y));
			int localXWithoutScale = graph.GetMouseXWithScale(clientPos.X);
			int localYWithoutScale = graph.GetMouseYWithScale(clientPos.Y);

			if(e.Data.GetDataPresent(typeof(TransporterAdUniqueIDs)))
			{
				TransporterAdUniqueIDs idsTransporter = (TransporterAdUniqueIDs)e.Data.GetData(typeof(TransporterAdUniqueIDs));
				FillGraph(idsTransporter.list);
				graph.Refresh();
			}
			else if(e.Data.GetDataPresent(typeof(TransporterAdUniqueID)))
			{
				TransporterAdUniqueID idTransporter = (TransporterAdUniqueID)e.Data.GetData(typeof(TransporterAdUniqueID));
				AdUniqueID idObject = idTransporter.objectID;
				Vertex vertex = (Vertex) fromIdToVertex[idObject];

				// An object not yet on the graph is loaded with its links and then placed at the
				// drop point; an existing movable vertex is only moved, and the damper is reset so
				// the layout reacts to the new position.
				if(vertex == null)
				{
					IList idsList = new System.Collections.ArrayList();
					idsList.Add(idObject);
					FillGraph(idsList);
					vertex = (Vertex)fromIdToVertex[idObject];
					vertex.SetLocation(localXWithoutScale, localYWithoutScale);
					graph.Refresh();
				}
				else if(vertex != null && vertex.Movable) 
				{
					vertex.SetLocation(localXWithoutScale, localYWithoutScale);
					layoutAlg.resetDamper();
					graph.Invalidate();
				}
			}
		}

		/// <summary>
		/// Hidden vertices get no tooltip; visible object vertices show their label and class;
		/// anything else passes null to the panel.
		/// </summary>
		public void ToolTipSetCatch(GraphPanel sender, GraphCell theCell)
		{
			String toolTipContent = null;
			if((theCell != null) && (typeof(Vertex).IsAssignableFrom(theCell.GetType())))
			{
				if(!theCell.Visible)
				{
					sender.SetToolTipText(null);
					return;
				}
				if(theCell.UserObject != null)
				{
					AdObject adObject = (AdObject) theCell.UserObject;
					AdClass adClass = (AdClass) database.GetLocalItem(adObject.MetaClassID);
					toolTipContent = adObject.Label + "\nClass: " + adClass;
				}
			}
			sender.SetToolTipText(toolTipContent);
		}
		
		/// <summary>
		/// A right click opens a menu for the vertex, storing it for the menu handlers; a single
		/// left click ends any drag and expands the clicked object's links into the graph.
		/// </summary>
		public void MouseUpSetCatch(GraphPanel sender, MouseEventArgs e, GraphCell theCell)
		{
			if((theCell != null) && (typeof(Vertex).IsAssignableFrom(theCell.GetType())))
			{
				// context menu (form)
				if((e.Button == MouseButtons.Right) && 
					theCell.UserObject != null)   // if bottom right clicked and not on pin
				{
					staticSelectedGraphCell = theCell;
					ContextMenu cm = new ContextMenu();
					cm.MenuItems.Add(MainFrame.GetString("ExtensionalNavigation.mnuPin"), 
						new System.EventHandler(MenuPinOn_Click));
					cm.MenuItems.Add(MainFrame.GetString("ExtensionalNavigation.mnuUnPin"), 
						new System.EventHandler(MenuUnPinOn_Click));
					cm.MenuItems.Add("-");
					cm.MenuItems.Add(MainFrame.GetString("ExtensionalNavigation.mnuHideAllObjects"), 
						new System.EventHandler(this.MenuHideAllObjects_Click));
					mainFrame.AddObjectMenuItems(cm, ((AdObject)theCell.UserObject).UniqueID);
					cm.Show(sender, new Point(e.X, e.Y));
				}
				if((e.Button == MouseButtons.Left) && e.Clicks == 1)
				{
					// no drag is acting any more
					layoutAlg.DragNode = null;

					// navigate
					AdUniqueID idObject = ((AdObject)theCell.UserObject).UniqueID;
					IList listObjectIDs = new ArrayList();
					listObjectIDs.Add(idObject);
					FillGraph(listObjectIDs);
				}
			}
		}

		/// <summary>
		/// Unchecking the class node raises AfterCheck, which hides every vertex of that class.
		/// </summary>
		private void MenuHideAllObjects_Click(object sender, EventArgs e)
		{
			Vertex selectedVertex = (Vertex) staticSelectedGraphCell;
			AdUniqueID idClass = ((AdObject)selectedVertex.UserObject).MetaClassID;
			SetClassVisible(idClass, false);
		}
		
		private void MenuPinOn_Click(object sender, EventArgs e)
		{
			Vertex selectedVertex = (Vertex) staticSelectedGraphCell;
			selectedVertex.Pinned = true;
		}
		
		private void MenuUnPinOn_Click(object sender, EventArgs e)
		{
			Vertex selectedVertex = (Vertex) staticSelectedGraphCell;
			selectedVertex.Pinned = false;
		}

		/// <summary>
		/// Null or empty lists are ignored. Otherwise the layout is woken, the list is stored for
		/// the worker thread, and the wait box is shown while it runs.
		/// </summary>
		public void FillGraph(IList listStartingObjectIDs)
		{
			if(listStartingObjectIDs == null) return;
			if(listStartingObjectIDs.Count < 1) return;

			MainFrame.StaticSingleton.Status = MainFrame.GetString("IntentionalNavigation.Navigating");
			layoutAlg.resetDamper();
			staticListStartingObjectID = listStartingObjectIDs;
			Thread aThread = new Thread(new ThreadStart(ThreadProcFillGraph));
			aThread.Start();
			MainFrame.ShowWait(MainFrame.GetString("MainFrame.LoadingObjects"));
		}

		/// <summary>
		/// For each starting ID, Invoke runs the object's work synchronously on the UI thread, so
		/// the hashtables and graph are only touched there; the counters advance on the worker.
		/// With three IDs the caption reads 1/3, 2/3, 3/3.
		/// </summary>
		private void ThreadProcFillGraph()
		{
			AdWrapper database = MainFrame.StaticSingleton.Database;
			int nObject = 1;
			int nEdges = 0;
			this.graph.BeginUpdate();
			foreach(AdUniqueID uniqueID in staticListStartingObjectID)
			{
				// the graph, its tables and the wait box change on the UI thread, between the layout's ticks
				MainFrame.StaticSingleton.Invoke(new MethodInvoker(delegate
				{
					MainFrame.SetWaitCaption("Processing objects (" + nObject.ToString() + "/" + staticListStartingObjectID.Count.ToString() + ")...");
					AdObject startObject = database.GetObject(uniqueID);
					// A (0,0) reference point makes GetVertexForObject scatter a new start vertex
					// across the whole panel.
					Vertex vertexStart = this.GetVertexForObject(uniqueID, new Point(0,0));
					foreach(AdLink link in startObject.Links)
					{
						AdObject targetObject = database.GetObject(link.TargetID);
						// Link targets are placed near the start vertex's position.
						Vertex targetVertex = this.GetVertexForObject(targetObject.UniqueID,
							vertexStart.Bounds.Location);
						// Counts every link visited, including those whose edge already existed,
						// so the final status reports links walked, not edges added.
						nEdges++;
						this.GetEdgeForLink(link, vertexStart, targetVertex);
					}
				}));
				nObject++;
			}
			this.graph.EndUpdate();
			MainFrame.StaticSingleton.Invoke(new MethodInvoker(delegate { MainFrame.StaticSingleton.Status = MainFrame.GetString("ExtensionalNavigation.NavigatingDone", nEdges.ToString()); }));
			MainFrame.HideWait();
		}

		/// <summary>
		/// Returns the existing edge for a link ID, or adds one that starts hidden when either end
		/// vertex is hidden.
		/// </summary>
		private Edge GetEdgeForLink(AdLink link, Vertex sourceVertex, Vertex targetVertex)
		{
			if(fromIdToEdge.Contains(link.UniqueID))
			{
				return (Edge) fromIdToEdge[link.UniqueID];
			}
			else
			{
				Edge edge = graph.AddEdge(sourceVertex, targetVertex, link);
				fromIdToEdge.Add(link.UniqueID, edge);
				if(!sourceVertex.Visible || !targetVertex.Visible) edge.Visible = false;
				return edge;
			}
		}

		/// <summary>
		/// Returns the existing vertex for an object ID, or creates one with its class's object
		/// icon and visibility taken from the class tree.
		/// </summary>
		private Vertex GetVertexForObject(AdUniqueID idObject, Point referencePoint)
		{
			System.Threading.Thread.Sleep(1);
			Point point;
			// Each call builds a new Random, which the .NET Framework seeds from the system clock.
			Random random = new Random();

			if(fromIdToVertex.Contains(idObject))
			{
				return(Vertex) fromIdToVertex[idObject];
			}
			else
			{
				AdObject objectToBeAdded = database.GetObject(idObject);
				AdClass ofClass = (AdClass) database.GetLocalItem(objectToBeAdded.MetaClassID);
				Image imageForObject = ofClass.IconForObject;
				// Both coordinates must be nonzero to count as a reference point; an X or Y of 0
				// falls through to random placement over the panel.
				if(referencePoint.X != 0 && referencePoint.Y != 0)
				{
					// Offsets range over -150 to 149; e.g. NextDouble 0.9 gives 270 - 150 = 120
					// pixels.
					int randomAddX = ((int) (random.NextDouble()*300))-150;
					int randomAddY = ((int) (random.NextDouble()*300))-150;
					point = new Point(referencePoint.X + randomAddX, referencePoint.Y + randomAddY);
				}
				else
				{
					point = new Point((int)(graph.Width*random.NextDouble()), (int)(graph.Height*random.NextDouble()));
				}
				Vertex vertex = graph.AddVertex(point, objectToBeAdded, objectToBeAdded.Label, imageForObject);
				fromIdToVertex.Add(idObject, vertex);
				// IsClassVisible throws if the object's class has no node in the tree.
				vertex.Visible = IsClassVisible(objectToBeAdded.MetaClassID);
				return vertex;
			}
		}

		protected void ShowInfo()
		{
			// Counts include hidden vertices and edges.
			int nVertices = graph.GetVertices().Count;
			int nEdges = graph.GetEdges().Count;
			string info = "Number of objects: " + nVertices.ToString() + 
				"\nNumber of links: " + nEdges.ToString();
			MainFrame.ShowInfo(info);
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.pnlNorth = new System.Windows.Forms.Panel();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.btZoomIn = new System.Windows.Forms.ToolBarButton();
			this.btZoomReset = new System.Windows.Forms.ToolBarButton();
			this.btZoomOut = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.btInfo = new System.Windows.Forms.ToolBarButton();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.graph = new com.mt.Mavigator.GraphPanel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.pnlLeft = new System.Windows.Forms.Panel();
			this.treClassesVisible = new System.Windows.Forms.TreeView();
			this.pnlLeftSouth = new System.Windows.Forms.Panel();
			this.btnHideLonelyObjects = new System.Windows.Forms.Button();
			this.pnlLeftNorth = new System.Windows.Forms.Panel();
			this.lblClassesTitle = new System.Windows.Forms.Label();
			this.pnlNorth.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.pnlLeft.SuspendLayout();
			this.pnlLeftSouth.SuspendLayout();
			this.pnlLeftNorth.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlNorth
			// 
			this.pnlNorth.Controls.Add(this.toolBar);
			this.pnlNorth.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlNorth.Location = new System.Drawing.Point(0, 0);
			this.pnlNorth.Name = "pnlNorth";
			this.pnlNorth.Size = new System.Drawing.Size(640, 48);
			this.pnlNorth.TabIndex = 0;
			// 
			// toolBar
			// 
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.btZoomIn,
																					   this.btZoomReset,
																					   this.btZoomOut,
																					   this.toolBarButton1,
																					   this.btInfo});
			this.toolBar.DropDownArrows = true;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(640, 28);
			this.toolBar.TabIndex = 0;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// btZoomIn
			// 
			this.btZoomIn.Tag = "btZoomIn";
			// 
			// btZoomReset
			// 
			this.btZoomReset.Tag = "btZoomReset";
			// 
			// btZoomOut
			// 
			this.btZoomOut.Tag = "btZoomOut";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btInfo
			// 
			this.btInfo.Tag = "btInfo";
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.graph);
			this.pnlMain.Controls.Add(this.splitter1);
			this.pnlMain.Controls.Add(this.pnlLeft);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 48);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(640, 391);
			this.pnlMain.TabIndex = 1;
			// 
			// graph
			// 
			this.graph.AutoScroll = true;
			this.graph.BackColor = System.Drawing.Color.White;
			this.graph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.graph.Location = new System.Drawing.Point(176, 0);
			this.graph.Name = "graph";
			this.graph.Owner = null;
			this.graph.Size = new System.Drawing.Size(464, 391);
			this.graph.SizeLogical = new System.Drawing.Size(150, 150);
			this.graph.TabIndex = 2;
			this.graph.UseHighQuality = false;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(168, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(8, 391);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// pnlLeft
			// 
			this.pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlLeft.Controls.Add(this.treClassesVisible);
			this.pnlLeft.Controls.Add(this.pnlLeftSouth);
			this.pnlLeft.Controls.Add(this.pnlLeftNorth);
			this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlLeft.DockPadding.All = 2;
			this.pnlLeft.Location = new System.Drawing.Point(0, 0);
			this.pnlLeft.Name = "pnlLeft";
			this.pnlLeft.Size = new System.Drawing.Size(168, 391);
			this.pnlLeft.TabIndex = 0;
			// 
			// treClassesVisible
			// 
			this.treClassesVisible.CheckBoxes = true;
			this.treClassesVisible.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treClassesVisible.ImageIndex = -1;
			this.treClassesVisible.Location = new System.Drawing.Point(2, 26);
			this.treClassesVisible.Name = "treClassesVisible";
			this.treClassesVisible.SelectedImageIndex = -1;
			this.treClassesVisible.ShowLines = false;
			this.treClassesVisible.ShowPlusMinus = false;
			this.treClassesVisible.ShowRootLines = false;
			this.treClassesVisible.Size = new System.Drawing.Size(160, 319);
			this.treClassesVisible.Sorted = true;
			this.treClassesVisible.TabIndex = 4;
			this.treClassesVisible.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treClassesVisible_AfterCheck);
			// 
			// pnlLeftSouth
			// 
			this.pnlLeftSouth.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlLeftSouth.Controls.Add(this.btnHideLonelyObjects);
			this.pnlLeftSouth.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlLeftSouth.DockPadding.All = 2;
			this.pnlLeftSouth.Location = new System.Drawing.Point(2, 345);
			this.pnlLeftSouth.Name = "pnlLeftSouth";
			this.pnlLeftSouth.Size = new System.Drawing.Size(160, 40);
			this.pnlLeftSouth.TabIndex = 3;
			// 
			// btnHideLonelyObjects
			// 
			this.btnHideLonelyObjects.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.btnHideLonelyObjects.Location = new System.Drawing.Point(8, 8);
			this.btnHideLonelyObjects.Name = "btnHideLonelyObjects";
			this.btnHideLonelyObjects.Size = new System.Drawing.Size(144, 23);
			this.btnHideLonelyObjects.TabIndex = 0;
			this.btnHideLonelyObjects.Text = "Hide isolated objects";
			this.btnHideLonelyObjects.Click += new System.EventHandler(this.btnHideLonelyObjects_Click);
			// 
			// pnlLeftNorth
			// 
			this.pnlLeftNorth.Controls.Add(this.lblClassesTitle);
			this.pnlLeftNorth.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlLeftNorth.DockPadding.All = 2;
			this.pnlLeftNorth.Location = new System.Drawing.Point(2, 2);
			this.pnlLeftNorth.Name = "pnlLeftNorth";
			this.pnlLeftNorth.Size = new System.Drawing.Size(160, 24);
			this.pnlLeftNorth.TabIndex = 0;
			// 
			// lblClassesTitle
			// 
			this.lblClassesTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblClassesTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblClassesTitle.Location = new System.Drawing.Point(2, 2);
			this.lblClassesTitle.Name = "lblClassesTitle";
			this.lblClassesTitle.Size = new System.Drawing.Size(156, 20);
			this.lblClassesTitle.TabIndex = 0;
			this.lblClassesTitle.Text = "Classes\' visibility";
			this.lblClassesTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ExtensionalNavigationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(640, 439);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.pnlNorth);
			this.Name = "ExtensionalNavigationForm";
			this.Text = "ExtensionalNavigationForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ExtensionalNavigationForm_Closing);
			this.pnlNorth.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.pnlLeft.ResumeLayout(false);
			this.pnlLeftSouth.ResumeLayout(false);
			this.pnlLeftNorth.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Buttons are told apart by their string Tag set in InitializeComponent; a click on the
		/// separator has no Tag and matches nothing.
		/// </summary>
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == null) return;
			if((string)e.Button.Tag == "btZoomIn")
			{
				graph.ZoomIn();
			}
			else if((string)e.Button.Tag == "btZoomReset")
			{
				// Reset returns to scale 1 and repaints.
				graph.SetScale(1f);
				graph.Invalidate();
			}
			else if((string)e.Button.Tag == "btZoomOut")
			{
				graph.ZoomOut();
			}
			else if((string)e.Button.Tag == "btInfo")
			{
				ShowInfo();
			}
		}

		/// <summary>
		/// Sets visibility on every vertex of the class inside one BeginUpdate/EndUpdate pair, then
		/// repaints once.
		/// </summary>
		private void updateObjectsVisibility(AdUniqueID idClass, bool visible)
		{
			graph.BeginUpdate();
			IList listVertices = graph.GetVertices();
			AdUniqueID localIdClass;
			foreach(Vertex vertex in listVertices)
			{
				localIdClass = ((AdObject)vertex.UserObject).MetaClassID;
				if(localIdClass == idClass) vertex.Visible = visible;
			}
			graph.EndUpdate();
			graph.Refresh();
		}

		/// <summary>
		/// Linear search over the top-level nodes by the class ID stored in Tag; throws if no node
		/// matches.
		/// </summary>
		private bool IsClassVisible(AdUniqueID idClass)
		{
			foreach(TreeNode node in this.treClassesVisible.Nodes)
			{
				AdUniqueID localIdClass;
				localIdClass = (AdUniqueID) node.Tag;

				if(localIdClass == idClass)
				{
					return node.Checked;
				}
			}
			throw new Exception("Unable to find class with id = " + idClass.StringValue);
		}
		
		private void SetClassVisible(AdUniqueID idClass, bool visible)
		{
			foreach(TreeNode node in this.treClassesVisible.Nodes)
			{
				AdUniqueID localIdClass;
				localIdClass = (AdUniqueID) node.Tag;

				if(localIdClass == idClass)
				{
					// Setting Checked raises AfterCheck, which applies the change to the vertices.
					node.Checked = visible;
					return;
				}
			}
			throw new Exception("Unable to find class with id = " + idClass.StringValue);	
		}
		
		private void treClassesVisible_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeNode node = e.Node;
			if(node != null)
				updateObjectsVisibility((AdUniqueID)node.Tag, node.Checked);
		}

		/// <summary>
		/// Hides each vertex with no visible edge, such as one whose neighbours are all hidden by
		/// class.
		/// </summary>
		private void HideLonelyObjects()
		{
			IList listVertices = graph.GetVertices();
			foreach(Vertex vertex in listVertices)
				if(vertex.NumberOfVisibleEdges == 0)
					vertex.Visible = false;
		}

		private void btnHideLonelyObjects_Click(object sender, System.EventArgs e)
		{
			HideLonelyObjects();
		}

		/// <summary>
		/// Stops the layout timer so no more layout steps or repaints run once the form is closing.
		/// </summary>
		private void ExtensionalNavigationForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(timerLayout != null)
			{
				timerLayout.Enabled = false;
				timerLayout = null;
			}
		}
	}
}
