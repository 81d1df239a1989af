/*
 * A scrollable, zoomable Windows Forms control that draws a graph of vertices, edges and role
 * labels and reports mouse actions on them through events. GraphPanel owns three cell lists, and
 * every cell keeps a back reference to its panel so it can widen the panel's logical bounds, defer
 * vertex drawing to a subscriber, or remove edges. Cells store unscaled logical coordinates.
 * Painting scales them and then shifts them by the scroll offset, and the mouse helpers undo that
 * shift and scale. Moving a vertex makes each of its edges recompute its endpoints and role label
 * positions.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator
{
	public class GraphPanel : UserControl
	{


		/// <summary>
		/// These delegate fields back the custom events at the end of the class. Each stays null
		/// until something subscribes, so every place that raises one checks for null first.
		/// </summary>
		private ToolTipSetHandler toolTipSet;
		private MouseUpSetHandler mouseUpSet;
		private DragStartSetHandler dragStartSet;
		private PaintHandler vertexPainter;
		private BackgroundPaintHandler backgroundPaintSet;
		private DoubleClickSetHandler doubleClickSet;

		/// <summary>
		/// Cells are painted in list order: vertices, then edges, then roles. Edges are drawn over
		/// vertices. Hit-testing searches only vertices and roles, so an edge can never be clicked.
		/// </summary>
		protected IList vertices;
		protected IList edges;
		protected IList roles;
		/// <summary>
		/// SetScale clamps the scale to the range minScale..maxScale, which is 0.1 to 10.
		/// </summary>
		protected float currentScale = 1f;
		protected float minScale = .1f;
		protected float maxScale = 10;
		/// <summary>
		/// Union of cell bounds in logical units. It only grows by Rectangle.Union, and only Clear
		/// resets it. AutoScrollMinSize is derived from it.
		/// </summary>
		protected Rectangle boundsNoScale;

		protected GraphCell clickedCell;
		/// <summary>
		/// Offset in screen pixels between the cursor and the grabbed cell's drawn top-left corner,
		/// kept constant while the cell is dragged.
		/// </summary>
		protected int clickedDeltaX, clickedDeltaY;
		protected ToolTip toolTip;
		protected GraphCell oldToolTipCell;
		protected Bitmap bitmapCache;
		protected Graphics grfxBm;
		protected bool useHighQuality;
		protected Form owner;
		/// <summary>
		/// A SystemInformation.DragSize box centred on the mouse-down point. Rectangle.Empty means
		/// no drag can start.
		/// </summary>
		private Rectangle dragBoxFromMouseDown;
		/// <summary>
		/// used to stuspend Sending Paint messages
		/// </summary>
		protected bool updating;

		public GraphPanel()
		{
			initComponents();
			this.SizeLogical = new Size(Width, Height);
		}

		public Form Owner
		{
			get
			{
				return owner; 
			}
			set
			{
				owner = value;
			}
		}

		/// <summary>
		/// Tooltip delays are in milliseconds. The control is registered with empty text, and the
		/// text is replaced later through SetToolTipText.
		/// </summary>
		private void initComponents()
		{
			this.AutoScroll = true;
			this.vertices = new ArrayList();
			this.edges = new ArrayList();
			this.roles = new ArrayList();
			this.BackColor = Color.White;
			this.updating = false;
			this.toolTip = new ToolTip();
			this.toolTip.AutoPopDelay = 5000;
			this.toolTip.InitialDelay = 1000;
			this.toolTip.ReshowDelay = 500;
			this.toolTip.ShowAlways = true;
			this.toolTip.SetToolTip(this, "");
			this.toolTip.Active = true;
		}

		/// <summary>
		/// Vertex.Paint calls this instead of PaintBase whenever a VertexPainterSet subscriber
		/// exists, so the subscriber takes over all drawing of that vertex.
		/// </summary>
		public void PerformSpecialVertexPainting(Vertex caller, Graphics g)
		{
			if(vertexPainter != null)
				vertexPainter.Invoke(caller, g);
		}
		public bool UseHighQuality
		{
			get
			{
				return useHighQuality;
			}
			set
			{
				useHighQuality = value;
				// Double buffering follows the flag, but user painting in WM_PAINT is switched on
				// either way. The smoothing and text settings are applied separately in
				// PaintImplicitly.
				SetStyle(ControlStyles.DoubleBuffer,useHighQuality);
				SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint,true);
				UpdateStyles();
			}
		}
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// A negative delta zooms in. Zero or positive zooms out. Each wheel event changes the
			// scale by 0.2.
			if(e.Delta<0)
				ZoomIn();
			else 
				ZoomOut();
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick (e);
			if(doubleClickSet==null)
				return;
			// EventArgs carries no coordinates, so the current cursor position is read and
			// converted to logical units for hit-testing. The handler still receives the
			// unconverted client point.
			Point p = this.PointToClient(Control.MousePosition);
			int mouseX = GetMouseXWithScale(p.X);
			int mouseY = GetMouseYWithScale(p.Y);
			clickedCell = GetCellForLocation(mouseX,mouseY);
			if(clickedCell!=null)
				doubleClickSet.Invoke(this,p,clickedCell);
			// Clearing the drag box stops a mouse move after the double click from raising
			// DragStartSet.
			dragBoxFromMouseDown = Rectangle.Empty;
		}

		public void ZoomIn()
		{
			// The step is clamped by SetScale, so 9.9 becomes 10.1 and is then clamped to 10.
			this.SetScale(currentScale + .2f);

			Invalidate();
		}
		public void ZoomOut()
		{
			this.SetScale(currentScale - .2f);
			Invalidate();
		}

		/// <summary>
		/// The handler runs only when the cell under the cursor changes, so moving inside one cell
		/// does not raise it again. Leaving all cells clears the text and the remembered cell.
		/// </summary>
		protected void UpdateToolTip()
		{
			if(toolTipSet==null)
				return;
			Point p = Control.MousePosition;
			Point location = this.PointToClient(p);
			int mouseX = GetMouseXWithScale(location.X);
			int mouseY = GetMouseYWithScale(location.Y);
			GraphCell newCell = GetCellForLocation(mouseX,mouseY);
			if(newCell==oldToolTipCell)
				return;
			if(newCell!=null)
			{
				oldToolTipCell = newCell;
				toolTipSet.Invoke(this,newCell);
			}
			else
			{
				toolTip.SetToolTip(this,null);
				oldToolTipCell=null;
			}
		}

		public void SetToolTipText(string text)
		{
			toolTip.SetToolTip(this,text);
		}

		public void SetScale(float scale)
		{
			currentScale = scale;
			if(currentScale < minScale)
				currentScale = minScale;
			if(currentScale > maxScale)
				currentScale = maxScale;
			// The scroll area is the logical size times the scale. For example, bounds of 400×300
			// at scale 1.5 give a minimum of 600×450.
			this.AutoScrollMinSize = new Size((int)(boundsNoScale.Width*currentScale),(int)(boundsNoScale.Height*currentScale));
		}
			
		public float  GetScale()
		{
			return currentScale;
		}

		protected void PaintImplicitly (Graphics g)
		{
			if(DesignMode)
			{
				// The designer shows only the control's name at its centre.
				g.DrawString(this.Name,this.Font,Brushes.Black,Bounds.Width/2,Bounds.Height/2);
				return;
			}
			// The transform is saved and a graphics container is opened so the scroll, scale and
			// quality settings below stay local to this call.
			System.Drawing.Drawing2D.Matrix myMatrix = g.Transform; //save transform state.
			System.Drawing.Drawing2D.GraphicsContainer container;
			container = g.BeginContainer();

			if(useHighQuality)
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			}
			g.PageUnit = GraphicsUnit.Pixel;
			Point p = this.AutoScrollPosition;
			// The translate is applied first and the scale after it, so a logical point is scaled
			// and then shifted by the scroll offset, which is negative once scrolled. With scale 2
			// and scroll (-100,0), logical x 80 is drawn at 60.
			g.TranslateTransform(p.X,p.Y);

			g.ScaleTransform(currentScale,currentScale);

			foreach (GraphCell cell in vertices)
				cell.Paint(g);

			foreach (GraphCell cell in edges)
				cell.Paint(g);

			foreach (GraphCell cell in roles)
				cell.Paint(g);

			g.EndContainer(container);
			g.Transform = myMatrix;
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			// Between BeginUpdate and EndUpdate the cells are not drawn. EndUpdate only clears the
			// flag, so a repaint needs a separate Invalidate.
			if(updating)
				return;
			Graphics g = e.Graphics;
			PaintImplicitly(g);
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground (pevent);
			// The subscriber draws after the base background, in plain client coordinates without
			// the scroll or scale transform.
			if(backgroundPaintSet != null)
				backgroundPaintSet.Invoke(this, pevent.Graphics);
		}



		/// <summary>
		/// This inverts the paint transform, with the result truncated toward zero. With scroll
		/// -100 and scale 2, mouse x 60 gives (60+100)/2 = 80.
		/// </summary>
		public int GetMouseXWithScale(int mouseX)
		{
			return (int) ((mouseX-this.AutoScrollPosition.X)/currentScale);
		}

		public int GetMouseYWithScale(int mouseY)
		{
			return (int) ((mouseY-this.AutoScrollPosition.Y)/currentScale);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			clickedCell = GetCellForLocation(GetMouseXWithScale(e.X),GetMouseYWithScale(e.Y));
			if(clickedCell!=null)
			{
				// keep the point where the cell was taken, and start a drag once the mouse leaves the drag box
				clickedDeltaX = e.X-(int)(clickedCell.Bounds.X*currentScale)-this.AutoScrollPosition.X;
				clickedDeltaY = e.Y-(int)(clickedCell.Bounds.Y*currentScale)-this.AutoScrollPosition.Y;
				Size dragSize = SystemInformation.DragSize;
				dragBoxFromMouseDown = new Rectangle(new Point(e.X-dragSize.Width/2,e.Y-dragSize.Height/2),dragSize);
			}
			else
				dragBoxFromMouseDown = Rectangle.Empty;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			int mouseX = GetMouseXWithScale(e.X);
			int mouseY = GetMouseYWithScale(e.Y);
			// The hit test is redone at the release point, so the handler receives the cell under
			// the cursor now, which can differ from the one pressed.
			clickedCell = GetCellForLocation(mouseX,mouseY);
			if(mouseUpSet!=null && clickedCell!=null)
				mouseUpSet.Invoke(this,e,clickedCell);
			dragBoxFromMouseDown = Rectangle.Empty;
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			UpdateToolTip();
			if(clickedCell!=null && e.Button==MouseButtons.Left && clickedCell.Movable)
			{
				// The new logical position keeps the grab offset. Continuing the mouse-down
				// example, e.X 150 gives (150-50+20)/2 = 60. GraphCell.SetLocation also widens the
				// panel bounds.
				clickedCell.SetLocation((int)((e.X-clickedDeltaX-this.AutoScrollPosition.X)/currentScale)
					,(int)((e.Y-clickedDeltaY-this.AutoScrollPosition.Y)/currentScale));
				// The bounds and scroll size are widened here as well, so dragging past the edge
				// extends the scroll area.
				boundsNoScale = Rectangle.Union(clickedCell.Bounds, boundsNoScale);
				this.AutoScrollMinSize = new Size((int)(boundsNoScale.Size.Width*currentScale),(int)(boundsNoScale.Size.Height*currentScale));
				Invalidate();
			}
			// Nothing here resets the drag box, so once the cursor is outside it the event is
			// raised again on every further move until mouse up or double click.
			if(e.Button==MouseButtons.Left && dragBoxFromMouseDown!=Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X,e.Y)
				&& clickedCell!=null && dragStartSet!=null)
			{
				if(clickedCell != null)
					dragStartSet.Invoke(this,e,clickedCell);
			}
		}

		/// <summary>
		/// Coordinates must be logical, not client. Vertices are tested before roles, and the first
		/// match in list order wins.
		/// </summary>
		public GraphCell GetCellForLocation(int x, int y)
		{
			foreach(GraphCell cell in vertices)
				if(cell.Bounds.Contains(x,y))
					return cell;
			foreach(GraphCell cell in roles)
				if(cell.Bounds.Contains(x,y))
					return cell;
			return null;
		}

		public Vertex AddVertex (Point point, object userObject, string label, Image image)
		{
			Vertex v = new Vertex(this, point, label, userObject, image);
			vertices.Add(v);
			boundsNoScale = Rectangle.Union(boundsNoScale,v.Bounds);
			// The scroll size is based on Right and Bottom, measured from the origin. A vertex at
			// (100,50) of size 40×20 at scale 1 gives 140×70.
			this.AutoScrollMinSize= new Size((int)(boundsNoScale.Right*currentScale),(int)(boundsNoScale.Bottom*currentScale));
			return v;
		}

		public void RemoveVertex(Vertex vertex)
		{
			// The edges are removed first, from the panel and from both end vertices. Neither the
			// bounds nor the scroll size shrink, and nothing is invalidated here.
			vertex.RemoveAllEdges();
			if(vertices.Contains(vertex))
				vertices.Remove(vertex);
		}

		public void RemoveEdge(Edge edge)
		{
			if(edges.Contains(edge))
				edges.Remove(edge);
			// The loop runs backwards so RemoveAt does not skip the element after each removal.
			// Every label whose edge matches is removed.
			for(int i = roles.Count-1; i >= 0; i--)
				if(((RoleLabel)roles[i]).edge == edge)
					roles.RemoveAt(i);
		}

		public void Clear()
		{
			vertices.Clear();
			edges.Clear();
			roles.Clear();
			// Only the lists and logical bounds are reset. AutoScrollMinSize keeps its last value
			// until a later bounds update.
			boundsNoScale = Rectangle.Empty;
		}

		public Edge AddEdge(Vertex source, Vertex target, AdItem theItem)
		{
			Edge e = new Edge(this, source,target,theItem);
			edges.Add(e);
			// The edge is registered with both ends so that moving either vertex updates it.
			source.AddEdge(e);
			target.AddEdge(e);
			return e;
		}

		public RoleLabel AddRoleLabelA(Edge edge, string name, AdItem userObject)
		{
			// The label is created at the origin and then placed by UpdateRolePosition. Through
			// GraphCell.SetLocation, that placement also widens the panel bounds.
			RoleLabel role = new RoleLabel(this, new Point(), edge, name, userObject);
			roles.Add(role);
			edge.AddRoleLabelA(role);
			edge.UpdateRolePosition();
			return role;
		}
		public RoleLabel AddRoleLabelB(Edge edge, string name, AdItem userObject)
		{
			RoleLabel role = new RoleLabel(this, new Point(), edge, name, userObject);
			roles.Add(role);
			edge.AddRoleLabelB(role);
			edge.UpdateRolePosition();
			return role;
		}

		public void AdjustBounds()
		{
			// Only vertices are unioned here. Unlike AddVertex, the scroll size uses Width and
			// Height.
			foreach(Vertex v in vertices)
				boundsNoScale = Rectangle.Union(boundsNoScale,v.Bounds);
			this.AutoScrollMinSize= new Size((int)(boundsNoScale.Width*currentScale),(int)(boundsNoScale.Height*currentScale));
		}

		public void AdjustBounds(GraphCell cell)
		{
			boundsNoScale = Rectangle.Union(boundsNoScale,cell.Bounds);
			this.AutoScrollMinSize= new Size((int)(boundsNoScale.Width*currentScale),(int)(boundsNoScale.Height*currentScale));
		}

		public IList GetVertices()
		{
			return this.vertices;
		}
		public IList GetEdges()
		{
			return this.edges;
		}

		public bool HasSpecialVertexPainting
		{
			get
			{
				return vertexPainter!=null;
			}
		}

		public Size SizeLogical
		{
			get
			{
				return boundsNoScale.Size;
			}
			set{}
		}

		public Rectangle BoundsNoScale
		{
			get
			{
				return boundsNoScale;
			}
		}

		/// <summary>
		/// A single flag with no nesting count: one EndUpdate ends any number of BeginUpdate calls.
		/// </summary>
		public void BeginUpdate()
		{
			this.updating = true;
		}
		public void EndUpdate()
		{
			this.updating = false;
		}

		public bool Updating
		{
			get
			{
				return this.updating;
			}
		}

		/// <summary>
		/// Explicit accessors store subscribers in the private fields so the panel can invoke them
		/// directly.
		/// </summary>
		public event ToolTipSetHandler ToolTipSet
		{
			add
			{
				toolTipSet += value;
			}
			remove
			{
				toolTipSet -= value;
			}

		}
		public event MouseUpSetHandler MouseUpSet
		{
			add
			{
				mouseUpSet += value;
			}
			remove
			{
				mouseUpSet -= value;
			}
		}
		public event DragStartSetHandler DragStartSet
		{
			add
			{
				dragStartSet += value;
			}
			remove
			{
				dragStartSet-=value;
			}
		}
		public event PaintHandler VertexPainterSet
		{
			add
			{
				vertexPainter += value;
			}
			remove
			{
				vertexPainter -= value;
			}
		}
		public event BackgroundPaintHandler BackgroundPaintSet
		{
			add
			{
				backgroundPaintSet += value;
			}
			remove
			{
				backgroundPaintSet -= value;
			}
		}
		public event DoubleClickSetHandler DoubleClickSet
		{
			add
			{
				doubleClickSet += value;
			}
			remove
			{
				doubleClickSet-=value;
			}
		}
	}

	/// <summary>
	/// Base for anything drawn on a GraphPanel. Its bounds are in logical units, the location comes
	/// from the constructor, and subclasses set the size.
	/// </summary>
	public abstract class GraphCell
	{
		protected Rectangle bounds;
		protected GraphPanel belongsTo;
		protected object userObject;
		#region Flags
		//---------------Flags---------------
		protected bool visible;
		protected bool movable;
		//---------------Flags End-----------
		#endregion

		public  abstract void Paint (Graphics g);

		/// <summary>
		/// Cells start visible. movable keeps its default of false unless a subclass sets it.
		/// </summary>
		public GraphCell (GraphPanel belongsTo, Point point)
		{
			this.belongsTo = belongsTo;
			this.bounds.Location = point;
			this.visible = true;
		}


		public GraphPanel BelongsTo
		{
			get
			{
				return this.belongsTo;
			}
		}

		public virtual bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}
		
		/// <summary>
		/// SetLocation widens the owning panel's bounds. TranslateLocation only shifts the cell.
		/// </summary>
		public virtual void SetLocation(int x,int y)
		{
			this.bounds.X = x;
			this.bounds.Y = y;
			belongsTo.AdjustBounds(this);
		}

		public virtual void TranslateLocation(int dx,int dy)
		{
			this.bounds.X += dx;
			this.bounds.Y += dy;
		}
		public GraphPanel getOwner()
		{
			return belongsTo;
		}
		//--------------Properties-------------
        public object UserObject
        {
            get
            {
                return this.userObject;
            }
        }

		public bool Movable
		{
			get
			{
				return movable;
			}
			set
			{
				movable = value;
			}
		}
		//--------------Properties End---------
	}

	/// <summary>
	/// A labelled node whose size comes from its text and optional image. It keeps the list of
	/// edges touching it so it can move and hide them along with itself.
	/// </summary>
	public class Vertex:GraphCell
	{
		protected string label;
		protected IList edges;
		protected System.Drawing.Font labelFont;
		protected System.Drawing.Brush labelBrush;
		protected StringFormat labelStringFormat;
		protected Image image;
		#region Flags
		//---------------Flags---------------
		protected double dx, dy; 
		protected bool _fixed;
		//---------------Flags End-----------
		#endregion


		#region constructor
		public Vertex(GraphPanel belongsTo, Point point, string label, object userObject, Image image)
			:base(belongsTo, point)
		{
			this.labelFont = belongsTo.Font;
			this.labelBrush = Brushes.Black;
			this.image = image;
			this.labelStringFormat = new StringFormat();
			this.labelStringFormat.Alignment= StringAlignment.Center;
			this.Movable = true;
			this.edges = new ArrayList();
			Label = label;
			this.userObject = userObject;
		}
		#endregion

		public int NumberOfVisibleEdges
		{
			get
			{
				int n=0;
				foreach (Edge e in edges)
					if(e.Visible)
						n++;
				return n;
			}
		}

		/// <summary>
		/// Only the setter is overridden. Hiding a vertex hides all of its edges. Showing it shows
		/// each edge only if the vertex at the other end is visible, and a self-loop counts itself
		/// as that other vertex.
		/// </summary>
		public override bool Visible
		{
			set
			{
				visible = value;
				foreach (Edge edge in edges)
				{
					if(!value)
						edge.Visible = false;
					else
					{
						Vertex other = edge.GetOtherVertex(this);
						if(other.Visible)
							edge.Visible = true;
						else
							edge.Visible = false;
					}
				}
			}
		}

		//--------------Properties-------------
		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
				ChangeSize();
			}
		}

		/// <summary>
		/// Width is the larger of the truncated text width plus one and the image width. Height is
		/// the text height plus the image height. Text of 60.4×13.2 with a 32×32 image gives 61×45.
		/// </summary>
		protected Size CalculateSize()
		{
			Size size;
			size = new Size();

			//create additional graphics context to measure
			Graphics g= belongsTo.CreateGraphics();
			SizeF labelSize = g.MeasureString(label, this.labelFont);
			size.Width = (int) labelSize.Width+1;
			size.Height = (int) labelSize.Height;
			g.Dispose();
			if(image!=null)
			{
				size.Width =  Math.Max(image.Width,size.Width);
				size.Height += image.Height;
			}
			return size;
		}
		protected void ChangeSize()
		{
			Size newSize = CalculateSize();

			bounds.Width = newSize.Width;
			bounds.Height=newSize.Height;
		}

		public override void SetLocation(int x,int y)
		{
			// After the base move, each incident edge recomputes its endpoints and then its role
			// label positions.
			base.SetLocation (x, y);
			// change the position for the edge, too.
			foreach(Edge edge in edges)
			{
				edge.UpdateEdgePosition();
				edge.UpdateRolePosition();
			}
		}
		public override void TranslateLocation(int dx,int dy)
		{
			base.TranslateLocation (dx, dy);
			// change the position for the edge, too.
			foreach(Edge edge in edges)
			{
				edge.UpdateEdgePosition();
				edge.UpdateRolePosition();
			}
		}

		public Image Image
		{
			get
			{
				return image;
			}
			set
			{
				this.image = value;
				ChangeSize();
			}
		}

		public override void Paint(Graphics g)
		{
			// A subscriber fully replaces PaintBase, including its visibility check.
			if(belongsTo.HasSpecialVertexPainting)
				belongsTo.PerformSpecialVertexPainting(this, g);
			else
				PaintBase(g);
		}

		public void PaintBase(Graphics g)
		{
			int offset=0;
			if(!Visible)
				return;
			if(Image!=null)
			{
				// An image narrower than the bounds is centred horizontally. The label is centred
				// on the bounds' horizontal middle, just below the image.
				if(Image.Width < bounds.Width)
					g.DrawImage(image, bounds.X+(bounds.Width-image.Width)/2,bounds.Y, 
						image.Width, image.Height);
				else
					g.DrawImage(image, bounds.X,bounds.Y,image.Width, image.Height);
				offset=image.Height;
			}
			else
				g.FillRectangle(Brushes.Chartreuse, bounds);
			g.DrawString(Label, labelFont, labelBrush, (float)(bounds.X+bounds.Width/2), (float)(bounds.Y+offset), labelStringFormat);
			// A pinned vertex gets a red disk 12 pixels wide with a black centre 6 pixels wide at
			// its centre.
			if (Pinned)
			{
				Point centerLocation = GetCenterLocation();
				g.FillEllipse(Brushes.Red, centerLocation.X-6, centerLocation.Y-6, 12, 12);
				g.FillEllipse(Brushes.Black, centerLocation.X-3, centerLocation.Y-3, 6, 6);
			}
		}

		public Point GetCenterLocation()
		{
			return new Point(bounds.X+bounds.Width/2, bounds.Y+bounds.Height/2);
		}
		public void AddEdge(Edge edge)
		{
			edges.Add(edge);
		}
		public void RemoveAllEdges()
		{
			// A copy is iterated because removing the edge from VertexA or VertexB also removes it
			// from this vertex's own list during the loop.
			foreach(Edge e in new ArrayList(edges))
			{
				belongsTo.RemoveEdge(e);
				e.VertexA.RemoveEdge(e);
				e.VertexB.RemoveEdge(e);
			}
			edges.Clear();
		}
		public void RemoveEdge(Edge edge)
		{
			if(edges.Contains(edge))
				edges.Remove(edge);
		}

		//--------------Properties-------------
		public double Dx
		{
			get
			{
				return dx;
			}
			set
			{
				dx = value;
			}
		}
		public double Dy
		{
			get
			{
				return dy;
			}
			set
			{
				dy = value;
			}
		}
		public bool Pinned
		{
			get
			{
				return _fixed;
			}
			set
			{
				_fixed = value;
			}
		}
		//--------------Properties End---------

	}

	public partial class Edge:GraphCell
	{
		/// <summary>
		/// Set when both ends are the same vertex. Such an edge is drawn as a polyline through
		/// recursiveAssociationPoints, and any other edge as a line from startPoint to endPoint.
		/// </summary>
		protected bool recursiveEdge;
		protected System.Drawing.Pen pen;
		protected RoleLabel roleLabelA;
		protected RoleLabel roleLabelB;
		protected object theItem;
		protected Vertex vertexA, vertexB;
		protected Point startPoint, endPoint;
		private const int recursiveAssociationLength = 50;
		private Point[] recursiveAssociationPoints = new Point[5];

		public Edge(GraphPanel belongsTo, Vertex vertexA, Vertex vertexB, object theItem)
			: base(belongsTo, new Point())
		{
			this.vertexA = vertexA;
			this.vertexB = vertexB;
			this.theItem = theItem;
			this.pen= Pens.Black;
			// Edges cannot be dragged, and GetCellForLocation never returns them anyway.
			Movable = false;

			if(vertexA == vertexB)
			{
				recursiveEdge = true;
			}
			UpdateEdgePosition();
		}

		public override void Paint(Graphics g)
		{
			if(!Visible)
				return;
			if(!recursiveEdge)
				g.DrawLine(pen, startPoint,endPoint);
			else
			{
				g.DrawLines(pen, recursiveAssociationPoints);
			}


		}

		public void UpdateRolePosition()
		{
			// Label A is centred where the line from vertexA's centre toward vertexB's centre
			// crosses vertexA's bounds inflated by 30 pixels. Label B uses the same rule at
			// vertexB.
			if(!recursiveEdge)
			{
				if(roleLabelA!=null)
				{
					Point p = GetIntersectionPoint(vertexB.GetCenterLocation(), vertexA, vertexB, 30);
					roleLabelA.SetLocation(p.X-roleLabelA.Bounds.Width/2 ,p.Y-roleLabelA.Bounds.Height/2);
				}

				if(roleLabelB!=null)
				{
					Point p = GetIntersectionPoint(vertexA.GetCenterLocation(), vertexB, vertexA, 30);
					roleLabelB.SetLocation(p.X-roleLabelB.Bounds.Width/2 ,p.Y-roleLabelB.Bounds.Height/2);
				}
			}
			else
			{
				if(roleLabelA!=null)
				{
					// On a self-loop, label A sits 50 pixels right of the vertex and 16 below its
					// middle. Label B is centred 10 pixels below the vertex.
					roleLabelA.SetLocation(vertexA.Bounds.Right+recursiveAssociationLength-roleLabelA.Bounds.Width/2,
						vertexA.Bounds.Top+vertexA.Bounds.Height/2+16);
				}

				if(roleLabelB!=null)
				{
					roleLabelB.SetLocation(vertexA.Bounds.Left+vertexA.Bounds.Width/2-roleLabelB.Bounds.Width/2,
						vertexA.Bounds.Bottom+10);
				}
			}
		}
		/// <summary>
		/// Any vertex that is not VertexA, including one on neither end, yields VertexA.
		/// </summary>
		public Vertex GetOtherVertex(Vertex vertex)
		{
			if(this.VertexA == vertex)
				return VertexB;

			return VertexA;
		}

		public void AddRoleLabelA(RoleLabel rLabel)
		{
			roleLabelA = rLabel;

		}
		public void AddRoleLabelB(RoleLabel rLabel)
		{
			roleLabelB = rLabel;
		}
		
		private bool IsNear(Rectangle bounds, Point p, int distance)
		{
			if(bounds.Contains(p)) return true;
			Rectangle outerBounds = bounds;
			outerBounds.Inflate(distance,distance);
			return outerBounds.Contains(p);
		}

		/// <summary>
		/// Inside the inflated source bounds, SecPoint is returned unchanged. Otherwise the line y
		/// = m·x + n through the source centre and SecPoint is intersected with the bottom, top,
		/// left and right sides in that order. Each candidate is accepted only if SecPoint lies on
		/// that side and the point is within a 1-pixel tolerance. The tolerance matters because
		/// Contains excludes Right and Bottom. Example: source (80,90,40,20) inflated to
		/// (50,60,100,80) with SecPoint (300,150) gives m 0.25 and n 75, so the result is (150,112)
		/// on the right side.
		/// </summary>
		public Point GetIntersectionPoint(Point SecPoint, Vertex source, Vertex target, int distance)
		{
			double m =0;
			double n =0;
			double deltaX =0;
			double deltaY=0;

			Point MidPoint, Outer;
			Outer = new Point();

			Rectangle bounds = Rectangle.Inflate (source.Bounds, distance, distance);
			if(bounds.Contains(SecPoint))
				return SecPoint;

			MidPoint = source.GetCenterLocation();
			deltaY = MidPoint.Y-SecPoint.Y;
			deltaX = MidPoint.X-SecPoint.X;

			// Vertical and horizontal lines are handled first, because a zero deltaX would divide
			// by zero and a zero slope would make the (y-n)/m step divide by zero.
			if(deltaX == 0)
			{
				Outer.X = MidPoint.X;
				if(SecPoint.Y > MidPoint.Y)
					Outer.Y = bounds.Bottom;
				else
					Outer.Y = bounds.Top;
				return Outer;
			}
			m = deltaY/deltaX;		// m... ANSTEIG

			n = MidPoint.Y - m*MidPoint.X;		// n... MIDPOINT Y AXIS
			if(m == 0)
			{
				Outer.Y = MidPoint.Y;
				if(SecPoint.X > MidPoint.X)
					Outer.X = bounds.Right;
				else
					Outer.X = bounds.Left;
				return Outer;
			}
			Outer.Y = bounds.Bottom;
			Outer.X = (int)((Outer.Y-n)/m);
			if(SecPoint.Y > MidPoint.Y)
			{
				if(IsNear(bounds,Outer,1))
					return Outer;
			}

			Outer.Y = bounds.Top;
			Outer.X = (int)((Outer.Y-n)/m);
			if(SecPoint.Y < MidPoint.Y)
			{
				if(IsNear(bounds,Outer,1))
					return Outer;
			}
			Outer.X = bounds.Left;
			Outer.Y = (int) (n + m*Outer.X);
			
			if(SecPoint.X < MidPoint.X)
			{
				if(IsNear(bounds,Outer,1))
					return Outer;
			}
			
			Outer.X = bounds.Right;
			Outer.Y = (int) (n + m*Outer.X);
			
			if(SecPoint.X > MidPoint.X)
			{
				if(IsNear(bounds,Outer,1))
					return Outer;
			}

			// This is raised when no side passes both tests.
			throw new Exception("Unable to find intersection point! \nPoint: "+SecPoint.ToString()+"Bounds: "+bounds.ToString());
		}

		//--------------Properties-------------
		public Vertex VertexA
		{
			get
			{
				return vertexA;
			}
		}
		public Vertex VertexB
		{
			get
			{
				return vertexB;
			}
		}
		//--------------Properties End---------

	}
	
	/// <summary>
	/// A text label attached to one end of an edge. The edge positions it, and it can be hit but
	/// not dragged.
	/// </summary>
	public class RoleLabel:GraphCell
	{
		private string label;
		protected Font labelFont;
		protected Brush labelBrush;
		protected StringFormat labelStringFormat;
		/// <summary>
		/// GraphPanel.RemoveEdge reads this field to find the labels to delete with an edge.
		/// </summary>
		protected internal Edge edge;
		#region constructor
		public RoleLabel(GraphPanel belongsTo, Point point, Edge edge, string label, object userObject)
			:base(belongsTo, point)
		{
			this.edge = edge;
			this.userObject = userObject;
			this.Movable = false;
			this.labelFont = belongsTo.Font;
			this.labelBrush = Brushes.PaleGoldenrod;
			this.labelStringFormat = new StringFormat();
			this.labelStringFormat.Alignment= StringAlignment.Center;
			Label = label;
		}
	
		#endregion

		//--------------Properties-------------
		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;

				// The label is measured on a temporary Graphics from the panel. The bounds become
				// the text width plus 3 and the text height plus 1.
				Graphics g= belongsTo.CreateGraphics();
				SizeF labelSize = g.MeasureString(label, this.labelFont);
				bounds.Width = (int) labelSize.Width+3;
				bounds.Height = (int) labelSize.Height+1;
				g.Dispose();
			}
		}
		//--------------Properties End---------


		public override void Paint(Graphics g)
		{
			if(!Visible)
				return;
			// The fill covers the bounds, then lines are drawn along the bottom and right edges,
			// and the text is centred horizontally within the bounds.
			g.FillRectangle(System.Drawing.Brushes.OliveDrab, bounds);
			g.DrawLine(Pens.YellowGreen, bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
			g.DrawLine(Pens.YellowGreen, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom);
			
			g.DrawString(label, labelFont, labelBrush, bounds, labelStringFormat);
		}
	}
}
