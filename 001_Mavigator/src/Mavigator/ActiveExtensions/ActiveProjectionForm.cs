using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator.ActiveExtensions {
	/// <summary>
	/// ActiveProjectionForm is a Form that provides a minimalistic visual interface for projecting selected
    /// objects that have certain attributes such as x and y. The user selects the attributes for the x and y axis.
    /// ProjectionForm is very similar to it, but we can't inherit from it because it has restrictions.
    /// The dragable objects can be added and removed directly from the canvas.
	/// </summary>
	public class ActiveProjectionForm : Form {

		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.Button btnHide;
		private System.Windows.Forms.Panel pnlMain;
		private GraphPanel grpGraph;
		private ImageList imageList1;
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Value ranges of the two attributes over the current IDs; they are recomputed after every
        /// add or remove.
        /// </summary>
        protected double minXAxisAttribute;
        protected double maxXAxisAttribute;
        protected double minYAxisAttribute;
        protected double maxYAxisAttribute;

        protected com.mt.AbstractDatabase2.AdWrapper wrapper;
        protected com.mt.AbstractDatabase2.AdAttribute xAxisAttribute;
        protected com.mt.AbstractDatabase2.AdAttribute yAxisAttribute;

        /// <summary>
        /// This is a copy of the caller's list, so adding or removing here leaves the caller's list
        /// unchanged.
        /// </summary>
        protected IList IDs; //Will contain the IDs that will be shown on the canvas, and the ones that are not shown yet
        /// <summary>
        /// This is the caller's own list; "remove from marked objects" changes it directly.
        /// </summary>
        protected IList IDsPassed; //Will contain the IDs which the user passed as an argument to this class
        protected Font backgroundAxisFont;

		/// <summary>
		/// Static, so it is shared by every open projection form; it is set while building a
		/// context menu and read by that menu's click handlers.
		/// </summary>
		protected static Vertex staticSelectedVertex;

        //Empty Constructor
		public  ActiveProjectionForm() {
			InitializeComponent();
		}

        //The ActiveProjectionForm constructor.
        public ActiveProjectionForm(com.mt.AbstractDatabase2.AdWrapper wrapper, com.mt.AbstractDatabase2.AdAttribute xAxisAttribute, com.mt.AbstractDatabase2.AdAttribute yAxisAttribute, IList IDs) {

            // Required for Windows Form Designer support
			InitializeComponent();

            //Improve the double-buffering of the graph panel
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.UserPaint, true);

            //Set the graph in HighQuality
			grpGraph.UseHighQuality = true;

			//Enables mouse moving
			MdiParent = MainFrame.StaticSingleton;

            //member initializations
            this.wrapper = wrapper;
            this.xAxisAttribute = xAxisAttribute;
            this.yAxisAttribute = yAxisAttribute;
			// Copied so that dropping objects or removing them from the projection does not change
			// the list the caller passed in.
			this.IDs = new ArrayList(IDs); //Will keep the IDs placed on the screen
			// Kept as a reference rather than a copy so that removing from marked objects also
			// changes the caller's list.
			this.IDsPassed = IDs; //Will keep the ID list that was passed from te construct

			//set the form title
			Text = "Active Projection";

            // set ToolTipText property to our tool tip method
            grpGraph.ToolTipSet += new ToolTipSetHandler(ToolTipSetCatch);

            //Allow objects drag&drop inside the form
            grpGraph.AllowDrop = true;
            //Allow a drag-start operation
            grpGraph.DragStartSet += new DragStartSetHandler(graph_DragStart);
            //Override drag-over behavior with new to allow only specific objects types
            grpGraph.DragOver += new DragEventHandler(graph_DragOver);
            //Override drag-drop behavior with new to allow only specific objects types
			grpGraph.DragDrop += new DragEventHandler(graph_DragDrop);

			//Calculate min and max for the x&y axis attributes.
			CalculateAttributesMinMax();
			//Add the objects to the form
			AddObjects();
			//Update the objects locations so they are not guttered
			UpdateObjectsLocations();
			//Add background painting
			grpGraph.BackgroundPaintSet += new BackgroundPaintHandler(grpGraph_BackgroundPaintSet);
			//Add a mouse-up listener for showing a context menu after a right-click
			grpGraph.MouseUpSet += new MouseUpSetHandler(grpGraph_MouseUpSet);
			// Bold italic variant of the form font, used to write the axis names in the background
			// painter.
			backgroundAxisFont = new Font(Font, FontStyle.Bold | FontStyle.Italic);
		}

		#region Events and Methods related to the drawing and positioning of objects

        //Called when the ToolTipSet event is raised.
        //Writes the object's label and axis values into the tooltip.
        public void ToolTipSetCatch(GraphPanel sender, GraphCell theCell) {
            // It stays null for anything other than a vertex with an object, which clears the
            // tooltip.
            string title = null;
            string val = null;

            if (theCell is Vertex && theCell.UserObject != null) {
				AdObject nextObj = (AdObject)theCell.UserObject;
                title = nextObj.Label + "\n\n";

                // A null value leaves that axis line out of the tooltip.
                val = ActiveExtensionsUsefulMethods.GetAttributeValue(wrapper, nextObj, xAxisAttribute);
                if (val != null)
                    title += xAxisAttribute.Name + ": " + val + "\n";

                val = ActiveExtensionsUsefulMethods.GetAttributeValue(wrapper, nextObj, yAxisAttribute);
                if (val != null)
                    title += yAxisAttribute.Name + ": " + val;
            }

            sender.SetToolTipText(title);
        }

        //Calculates the attribute's min and max values for all objects
        private void CalculateAttributesMinMax() {
            AdObject maxObj = null;
            int counter = 0;
            // Both axes are measured over the same IDs, so objects without a value still count in
            // IDs but get no position.
            minXAxisAttribute = ActiveExtensionsUsefulMethods.GetMinValue(wrapper, IDs, xAxisAttribute, ref maxObj, ref counter);
            maxXAxisAttribute = ActiveExtensionsUsefulMethods.GetMaxValue(wrapper, IDs, xAxisAttribute, ref maxObj, ref counter);

            minYAxisAttribute = ActiveExtensionsUsefulMethods.GetMinValue(wrapper, IDs, yAxisAttribute, ref maxObj, ref counter);
            maxYAxisAttribute = ActiveExtensionsUsefulMethods.GetMaxValue(wrapper, IDs, yAxisAttribute, ref maxObj, ref counter);
        }

        //Creates vertex (graph cell) objects and adds it to the graph according to the IDs list
        protected void AddObjects() {
            Point objPosition;
            AdObject obj;
            AdUniqueID objClassID;
            AdClass theClass;
            Image icon;
            Vertex theCell;

            // These IDs come from the caller and are not checked for the axis attributes; only
            // objects added by drag and drop are filtered.
            foreach (AdUniqueID ID in IDs) {
                objPosition = new Point(0, 0);

                //Find the meta-class, and its icon
                obj = wrapper.GetObject(ID);
                objClassID = obj.MetaClassID;
                theClass = (AdClass)wrapper.GetLocalItem(objClassID);
                icon = theClass.IconForObject;

                //Add a cell to the graph panel with the obj label and icon
                theCell = grpGraph.AddVertex(objPosition, obj, obj.Label, icon);
                // Fixed, because positions come only from attribute values and are rewritten by
                // every UpdateObjectsLocations.
                theCell.Movable = false;
            }
        }

        //Sets each object X,Y locations according to its x,y attribute values.
        protected void UpdateObjectsLocations() {
            string val;
            IList vertices = grpGraph.GetVertices();

            double totalX = maxXAxisAttribute - minXAxisAttribute;
            double totalY = maxYAxisAttribute - minYAxisAttribute;

            //100% width is too much. Take 90% width, 90% height
            double panelWidth = grpGraph.Width * 0.9;
            double panelHeight = grpGraph.Height * 0.9;

            //ratio between values and visual X,Y
            //(one object, or equal values, have no range: they stay on the axis)
            double xRatio = totalX == 0 ? 0 : panelWidth / totalX;
            double yRatio = totalY == 0 ? 0 : panelHeight / totalY;

            //x,y attribute values
            double valX, valY;
            //x,y coordinates
            int coordX, coordY;

            foreach (Vertex theCell in vertices) {
                val = ActiveExtensionsUsefulMethods.GetAttributeValue(wrapper, (AdObject)theCell.UserObject, xAxisAttribute);
                // A cell whose value is missing on either axis keeps its previous location (the
                // origin for a newly added cell).
                if (val == null)
                    continue;

                // Parsed with the current culture; a value that is not a number throws
                // FormatException.
                valX = Convert.ToDouble(val);

                val = ActiveExtensionsUsefulMethods.GetAttributeValue(wrapper, (AdObject)theCell.UserObject, yAxisAttribute);
                if (val == null)
                    continue;

                valY = Convert.ToDouble(val);

                // Example: values 0..100 with a width of 636 give 572.4 / 100 = 5.724 per unit, so
                // the value 50 sits at x = 286.
                coordX =  (int)((valX - minXAxisAttribute) * xRatio);
                // Y is flipped so larger values sit higher. Example: values 10..30 with a height
                // of 400 give 360 / 20 = 18 per unit, so the value 20 sits at 360 - 10 * 18 = 180.
                coordY = (int)(panelHeight - (valY - minYAxisAttribute) * yRatio);

                theCell.SetLocation(coordX, coordY);
            }
        }

        //Resizing the form should also resize the objects positions.
		protected override void OnResize(EventArgs e) {
			base.OnResize (e);

			// Positions are recomputed from grpGraph's current Width and Height, so they follow
			// the new form size.
			UpdateObjectsLocations();
			grpGraph.SizeLogical = grpGraph.Size;
			Refresh();
		}

		#endregion

		#region Base overrides and Designer code

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if(components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.btnHide = new System.Windows.Forms.Button();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.grpGraph = new GraphPanel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.pnlBottom.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();
			//
			// pnlBottom
			//
			this.pnlBottom.Controls.Add(this.btnHide);
			this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottom.Location = new System.Drawing.Point(0, 423);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(640, 40);
			this.pnlBottom.TabIndex = 0;
			//
			// btnHide
			//
			this.btnHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHide.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnHide.Location = new System.Drawing.Point(556, 8);
			this.btnHide.Name = "btnHide";
			this.btnHide.TabIndex = 0;
			this.btnHide.Text = "Hide";
			this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
			//
			// pnlMain
			//
			this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlMain.Controls.Add(this.grpGraph);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(640, 423);
			this.pnlMain.TabIndex = 1;
			//
			// grpGraph
			//
			this.grpGraph.AutoScroll = true;
			this.grpGraph.BackColor = System.Drawing.Color.White;
			this.grpGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpGraph.Location = new System.Drawing.Point(0, 0);
			this.grpGraph.Name = "grpGraph";
			this.grpGraph.Owner = null;
			this.grpGraph.Size = new System.Drawing.Size(636, 419);
			this.grpGraph.SizeLogical = new System.Drawing.Size(150, 150);
			this.grpGraph.TabIndex = 0;
			this.grpGraph.UseHighQuality = false;
			//
			// imageList1
			//
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			//
			// ActiveProjectionForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(640, 463);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.pnlBottom);
			this.Name = "ActiveProjectionForm";
			this.Text = "ActiveProjectionForm";
			this.pnlBottom.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void btnHide_Click(object sender, EventArgs e) {
			// Hide disposes the form, so it cannot be shown again; a new instance is needed.
			Dispose();
		}

		#endregion

		#region Event and methods related to the background paint

		private void grpGraph_BackgroundPaintSet(GraphPanel caller, Graphics g) {
			Color startColor  = Color.White;
			Color endColor  = Color.LightBlue;
			Pen p = new Pen(Color.Gray, 1.0f);

			// save matrix and container
			Matrix prev = g.Transform;
			// The transform and container are restored at the end so that this painting's
			// translate and scale don't affect whatever the panel draws next.
			GraphicsContainer container = g.BeginContainer();

			// Set high quality rendering
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.PageUnit = GraphicsUnit.Pixel;

			// translate to the position of the scrollbar
			Point p2 = caller.AutoScrollPosition;
			// AutoScrollPosition is negative when scrolled, so the background moves together with
			// the content.
			g.TranslateTransform(p2.X, p2.Y);

			// scale graphics
			g.ScaleTransform(caller.GetScale(), caller.GetScale());

            //Draw a linear gradient on the background
            LinearGradientBrush brush = new LinearGradientBrush(caller.BoundsNoScale, startColor, endColor, 315.0f); // 315 = 45 + 270
            g.FillRectangle(brush, caller.BoundsNoScale);
            brush.Dispose();

			// draw horizontal and vertical lines
            int diffX = (int)(caller.Width/11.0);
            int diffY = (int)(caller.Height/11.0);

            int i = diffX, j = diffY;
			for(int x=0; x<10; x++) {
				g.DrawLine(p, i, 0, i, caller.BoundsNoScale.Bottom);
                i = i + diffX;

                g.DrawLine(p, 0, j, caller.BoundsNoScale.Right, j);
                j = j + diffY;
			}
			p.Dispose();

            //Write the x-axis
            StringFormat verticalFormat = new StringFormat(StringFormatFlags.DirectionVertical);
            StringFormat horizontalFormat = new StringFormat();
            horizontalFormat.Alignment = StringAlignment.Far;
            horizontalFormat.LineAlignment = StringAlignment.Far;

            // The x-axis name goes bottom-right (Far, Far); the y-axis name is written vertically
            // from the top-left.
            g.DrawString(xAxisAttribute.Name, backgroundAxisFont, Brushes.Black, caller.BoundsNoScale, horizontalFormat);
            g.DrawString(yAxisAttribute.Name, backgroundAxisFont, Brushes.Black, caller.BoundsNoScale, verticalFormat);
            verticalFormat.Dispose();
            horizontalFormat.Dispose();

			// restore
			g.EndContainer(container);
			// g.Transform returned a copy, so it is disposed once it has been put back.
			g.Transform = prev;
			prev.Dispose();
		}

		#endregion

		#region Event and methods related to Right Click

        private void grpGraph_MouseUpSet(GraphPanel sender, MouseEventArgs e, GraphCell theCell) {
            // Only a right click on a vertex opens the menu; clicks on other cells or on empty
            // space do nothing.
            if ((theCell != null) && (theCell is Vertex) && (e.Button == MouseButtons.Right)) {
				// create context menu
                ContextMenu contextMenu = BuildMenuForVertex((Vertex)theCell);
                contextMenu.Show(sender, new Point(e.X, e.Y));
            }
		}

        //create the context menu for the selected vertex
        private ContextMenu BuildMenuForVertex(Vertex vertex) {
            // Stored because the menu item Click handlers receive only the menu item, not the
            // vertex.
            staticSelectedVertex = vertex;

            MenuItem mnu;
            ContextMenu contextMenu = new ContextMenu();

            //Remove from projection
            mnu = new MenuItem(MainFrame.GetString("ActiveProjectionForm.RemoveFromProjection"));
            contextMenu.MenuItems.Add(mnu);
            mnu.Click += new System.EventHandler(mnuRemoveFromProjection_Click);

            //Remove from MO
            mnu = new MenuItem(MainFrame.GetString("ActiveProjectionForm.RemoveFromMO"));
            contextMenu.MenuItems.Add(mnu);
            mnu.Click += new System.EventHandler(mnuRemoveFromMarkedObjects_Click);

            //fill a context menu with items
            AdUniqueID id = ((AdObject)vertex.UserObject).UniqueID;
            // The object's general menu items are appended after the two removal items.
            MainFrame.StaticSingleton.AddObjectMenuItems(contextMenu, id);

            return contextMenu;
		}

		//Remove the selected object from the projection
        private void mnuRemoveFromProjection_Click(object sender, EventArgs e) {
            //Remove from canvas
            grpGraph.RemoveVertex(staticSelectedVertex);

            //Remove from IDs
            AdObject obj = (AdObject)staticSelectedVertex.UserObject;
            IDs.Remove(obj.UniqueID);

            //Recalculate the min & max attributes values
            CalculateAttributesMinMax();

            //Update the positions of the objects
            UpdateObjectsLocations();

            //Redraw the objects
            grpGraph.Refresh();
        }

		private void mnuRemoveFromMarkedObjects_Click(object sender, EventArgs e) {
            AdObject obj = (AdObject)staticSelectedVertex.UserObject;
			// The caller's list is changed first, then the object is removed exactly as by "remove
			// from projection".
			IDsPassed.Remove(obj.UniqueID);

			mnuRemoveFromProjection_Click(sender, e);
		}

		#endregion

		#region Events and methods related to Drag&Drop

		//Event when starting drag
		private void graph_DragStart(Control sender, MouseEventArgs e, GraphCell theCell) {
			//start a drag-drop only on Vertex class & left button

            if ((theCell is Vertex) && (e.Button == MouseButtons.Left)) {
				AdObject obj = (AdObject)theCell.UserObject;

				//create an object with the UniqueID of the object
                TransporterAdUniqueID o = new TransporterAdUniqueID(obj.UniqueID);
                // Only the object's ID is carried, so a drop target has to fetch the object from
                // its own wrapper.
                sender.DoDragDrop(o, DragDropEffects.Move|DragDropEffects.Copy);
            }
		}

        private void graph_DragOver(object sender, DragEventArgs e) {
            //allow actions only for TransporterAdUniqueIDs and TransporterAdUniqueID types
			if (e.Data.GetDataPresent(typeof(TransporterAdUniqueIDs)) || e.Data.GetDataPresent(typeof(TransporterAdUniqueID))) {
				MainFrame.StaticSingleton.Status = MainFrame.GetString("ActiveProjectionForm.ProjectObjects");
				e.Effect = DragDropEffects.Copy;
			}
			else {
                MainFrame.StaticSingleton.Status = "";
                e.Effect = DragDropEffects.None;
			}
        }
        /// <summary>
        /// When both formats are present, the list transporter is used and the single ID is
        /// ignored.
        /// </summary>
        private void graph_DragDrop(object sender, DragEventArgs e) {
			//receive from the dragging objects container
			if (e.Data.GetDataPresent(typeof(TransporterAdUniqueIDs))) {
				TransporterAdUniqueIDs t = (TransporterAdUniqueIDs) e.Data.GetData(typeof(TransporterAdUniqueIDs));
                IList obj = t.list;

				//add objects
				AddObjects(obj);

				//finish drag&drop operation
				e.Effect = DragDropEffects.Copy;
				MainFrame.StaticSingleton.Status = MainFrame.GetString("ActiveProjectionForm.ProjectObjects");
            }
			//receive from the dragging object container and this is the only one
			else if (e.Data.GetDataPresent(typeof(TransporterAdUniqueID))) {
				TransporterAdUniqueID t = (TransporterAdUniqueID) e.Data.GetData(typeof(TransporterAdUniqueID));
				AdUniqueID obj = t.objectID;

				//add objects
                System.Collections.IList theList = new System.Collections.ArrayList();
                theList.Add(obj);
                AddObjects(theList);

				//finish drag&drop operation
				e.Effect = DragDropEffects.Copy;
				MainFrame.StaticSingleton.Status = MainFrame.GetString("ActiveProjectionForm.ProjectObjects");
			}
		}


		#endregion

        //Add objects (graph cells) to the display, set their values, and update locations
        protected void AddObjects(IList objectsIDs) {
            AdObject obj;
            AdUniqueID objClassID;
            AdClass theClass;
            Point objPosition;
            Image icon;
            Vertex theCell;

            //add the new object IDs and positions
            foreach (AdUniqueID ID in objectsIDs) {
                obj = wrapper.GetObject(ID);
                objClassID = obj.MetaClassID;
                theClass = (AdClass)wrapper.GetLocalItem(objClassID);

                //Add only if the object's classes contains the attributes wanted
                if (ActiveExtensionsUsefulMethods.IsClassContainsAttribute(theClass, xAxisAttribute) &&
                    ActiveExtensionsUsefulMethods.IsClassContainsAttribute(theClass, yAxisAttribute))
                        if (!IDs.Contains(ID)){
                            IDs.Add(ID); //Add to the known IDs

                            objPosition = new Point(0, 0);
                            icon = theClass.IconForObject;
                            theCell = grpGraph.AddVertex(objPosition, obj, obj.Label, icon);
                            theCell.Movable = false;
                        }
            }

            //Update the min & max of the attributes, because new objects were added
            CalculateAttributesMinMax();
            //Update the objects positions
            UpdateObjectsLocations();
            grpGraph.Refresh();
        }
	}
}
