/*
 * Hosts an editable tree of gcPredicate boxes under a hidden root predicate, lays them out, draws
 * the connecting lines and turns mouse input into changes to the tree. Every structural change
 * follows the same path: the tree is modified, then UpdateItemsBounds recomputes predicate
 * positions, connector lines and the unscaled content rectangle, and then the control repaints.
 * Layout works in unscaled coordinates. Painting applies the scroll offset and zoom, and mouse
 * positions are mapped back through GetMouseXWithScale and GetMouseYWithScale before hit testing.
 * A mouse press remembers the predicate under the cursor, so the release can tell a click from a
 * drag onto another predicate.
 */
namespace com.mt.Mavigator
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using com.mt.AbstractDatabase2;

	public class GraphicalConditionControl : System.Windows.Forms.UserControl
	{
		////// NESTED CLASSES //////
		private class Line
		{
			/// <summary>
			/// Endpoints are in unscaled coordinates. CreateLines first builds x values relative to
			/// zero and then shifts them to the right of the predicate area.
			/// </summary>
			public int x1, y1, x2, y2;
			/// <summary>
			/// When false, x1 already holds an absolute position (a leaf's right edge), so
			/// CreateLines leaves it unshifted; x2 is always shifted.
			/// </summary>
			public bool translateX1 = true;
		}

		////// FIELDS /////////
		protected const int HorizontalLineLength = 20;
		/// <summary>
		/// Zoom factor applied when painting and removed when mapping mouse coordinates; SetScale
		/// keeps it between minScale and maxScale.
		/// </summary>
		protected float currentScale = 1.0f;
		protected float minScale = 0.1f;
		protected float maxScale = 10.0f;
		protected Font defaultFont;
		/// <summary>
		/// Union of all predicate rectangles (with their creating points) and all connector lines,
		/// rebuilt from an empty rectangle on each UpdateItemsBounds.
		/// </summary>
		protected Rectangle boundsNoScale; // bounds without scale applied (basic one)
		protected MainFrame mainFrame;
		protected bool useHighQuality;
		protected gcPredicate rootItem;
		/// <summary>
		/// Rebuilt by CreateLines on every layout pass and drawn by PaintImplicitly.
		/// </summary>
		protected IList lines; // Line[]
		protected AdClass aClass;
		/// <summary>
		/// Set on mouse down and cleared on every mouse up; it is null when the press hit no
		/// predicate.
		/// </summary>
		protected gcPredicate selectedPredicate; // predicate selected when mouse down

		private System.ComponentModel.Container components = null;

		////// CONSTRUCTORS ///////
		public GraphicalConditionControl(MainFrame mainFrame, AdClass aClass, Image backgroundImagePredicate)
		{
			InitializeComponent();

			defaultFont = new Font(mainFrame.Font.FontFamily, 16);
			this.mainFrame = mainFrame;
			this.aClass = aClass;
			this.AutoScroll = true;

			// The image is static on gcPredicate, so setting it here affects predicates in every
			// instance of this control.
			gcPredicate.SetBackgroundImage(backgroundImagePredicate);
			rootItem = new gcPredicate(this, defaultFont);
			rootItem.MakeHiddenRoot();
			
			this.BackColor = Color.White;
			// Starts with one empty predicate as the only child of the hidden root and lays it
			// out, so lines and boundsNoScale exist before the first paint.
			CreateContent();			
		
		}//constructor GraphicalConditionControl

		public MainFrame GetMainFrame() { return mainFrame; }
		public AdClass GetClass() { return aClass; }

		/// <summary>
		/// On mouse up. Do click for each predicate. If mouse up on another predicate,
		/// exchange positions of two predicates (selected and this one).
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			gcPredicate p = rootItem.FindPredicate(GetMouseXWithScale(e.X), GetMouseYWithScale(e.Y));

			// A press and release on the same predicate, or both outside any predicate, counts as
			// a click. DoClick returns true only when it changed the tree, and only then is layout
			// redone.
			if(selectedPredicate == p)
			{ // no predicate was moved with mouse
			
				if(rootItem.DoClick(GetMouseXWithScale(e.X), GetMouseYWithScale(e.Y), e))
				{
					UpdateItemsBounds();
					this.Refresh();
				}
			}
			else
			{ // predicate p was moved with mouse to mouse up point

				if(selectedPredicate != null && p != null)
				{
					// Releasing over p's drop point moves the dragged predicate between p and p's
					// children; releasing anywhere else on p swaps the two predicates.
					if(p.IsTransferPoint(GetMouseXWithScale(e.X), GetMouseYWithScale(e.Y)))
						p.TransferBehindMe(selectedPredicate);
					else
						selectedPredicate.ExchangeWith(p);

					UpdateItemsBounds();
					this.Refresh();
				}
			}

			selectedPredicate = null;
			Cursor.Current = Cursors.Default; // mouse over ms was not updated, so update cursor manually
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			
			selectedPredicate = rootItem.FindPredicate(GetMouseXWithScale(e.X), GetMouseYWithScale(e.Y));
		}

		#region Properties

		public bool UseHighQuality
		{
			get{ return useHighQuality; }
			set
			{
				useHighQuality = value;
				// Double buffering follows the flag, while user painting restricted to WM_PAINT is
				// switched on in both cases.
				SetStyle(ControlStyles.DoubleBuffer, useHighQuality);
				// the control paints itself, only in WM_PAINT
				SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);			
				UpdateStyles();
			}
		}
	
		#endregion

		#region ZOOM methods

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// A negative delta raises the scale by 0.2 and any other delta lowers it; both are
			// clamped through SetScale.
			if(e.Delta < 0) ZoomIn();
			else ZoomOut();
		}

		public void ZoomIn()
		{
			SetScale(currentScale + 0.2f);
			Invalidate();
		}

		public void ZoomOut()
		{
			SetScale(currentScale - 0.2f);
			Invalidate();
		}

		/// <summary>
		/// Clamps the requested factor and resizes the scroll area to the scaled content. Example:
		/// 9.9 plus 0.2 gives 10.1, which is stored as 10; a 400 by 300 content rectangle at scale
		/// 1.2 gives a minimum scroll size of 480 by 360. Invalidate is left to the caller.
		/// </summary>
		public void SetScale(float scale)
		{
			currentScale = scale;
			if(currentScale < minScale) currentScale = minScale;
			if(currentScale > maxScale) currentScale = maxScale;

			this.AutoScrollMinSize = new Size( (int)(boundsNoScale.Width * currentScale),
				(int)(boundsNoScale.Height * currentScale));
		}
		
		/// <summary>
		/// Same scroll size computation as SetScale, without changing the scale; it runs at the end
		/// of every layout pass.
		/// </summary>
		public void AdjustBounds()
		{
			this.AutoScrollMinSize = new Size( (int)(boundsNoScale.Width * currentScale),
				(int)(boundsNoScale.Height * currentScale));
		}

		#endregion ZOOM methods

		#region CREATE PREDICATE GRAPHICAL ITEMS

		protected void CreateContent()
		{
			gcPredicate p1 = new gcPredicate(this, defaultFont);
			rootItem.AddOrItem(p1);

			UpdateItemsBounds();
		}

		/// <summary>
		/// Update/compute alignment of predicate items and lines between predicates.
		/// </summary>
		protected void UpdateItemsBounds()
		{
			// Reset so the bounds can shrink after predicates are deleted or moved. The four steps
			// must run in this order, because CreateLines reads boundsNoScale.Right, which the
			// predicate pass fills through AdjustPredicatesArea.
			boundsNoScale = new Rectangle();

			Point next = new Point(5, 5); //starting point
			// Static layout cursor shared with gcPredicate.UpdateBoundsS1. The first row is 5 plus
			// the connecting point height, which gives 13.
			gcPredicate.currentY = next.Y + gcPredicate.ConnectingPointSize.Height;
			int startingX = next.X + HorizontalLineLength;

			// 1. Do Predicates
			rootItem.UpdateBoundsS1(startingX);
			// Runs after every predicate has a row: it moves parents to the middle of their
			// children and adds each predicate to boundsNoScale.
			rootItem.CenterParents();
				
			// 2. create lines
			CreateLines();

			// 3. add lines bounds (compute bounds for lines)
			AddLinesToBounds();
				
			// 4. set AutoScrollMinSize
			AdjustBounds();
		}

		protected void AddLinesToBounds()
		{
			foreach(Line l in lines)
			{
				// Width and height come from the endpoint differences, so horizontal lines have
				// zero height and vertical ones have zero width.
				Rectangle r = new Rectangle(l.x1, l.y1, l.x2 - l.x1, l.y2 - l.y1);
				boundsNoScale = Rectangle.Union(r, boundsNoScale);
			}
		}

		protected void CreateLines()
		{
			lines = new ArrayList();
			// Starts at zero, so the shift below is never negative.
			int minX = 0;

			// root predicate
			DoOnePredicate(ref lines, rootItem, 0);

			// find minX
			foreach(Line l in lines)
			{
				if(l.x1 < minX) minX = l.x1;
				if(l.x2 < minX) minX = l.x2;
			}

			// shift to positive area
			minX = Math.Abs(minX);
			// Relative x values are never positive. Adding |minX| and the predicate area's right
			// edge puts the deepest bracket at that edge and the root's line furthest right.
			// Example: two leaves under the root give minX -20, so the root line runs from Right
			// to Right+20 and the vertical bracket sits at Right.
			foreach(Line l in lines)
			{
				l.x2 += boundsNoScale.Right + minX;
				if(l.translateX1) l.x1 += boundsNoScale.Right + minX;
			}
		}

		/// <summary>
		/// Recursively emits the lines for a predicate and its subtree, with xBase as the relative
		/// x of this predicate's connector. Each level with zero or several children steps 20
		/// further left, while a single child keeps the same x, so a chain of single predicates
		/// shares one column.
		/// </summary>
		protected void DoOnePredicate(ref IList list, gcPredicate predicate, int xBase)
		{
			Line l = new Line();
			int yCenter = predicate.GetCenterVert();

			// this predicate horizontal line
			l.x2 = xBase;
			// Only exactly one child keeps the column; in that case the horizontal stub has zero
			// length.
			if(predicate.orItems.Count != 1) xBase -= HorizontalLineLength;
			l.x1 = xBase;
			l.y1 = l.y2 = yCenter;
			list.Add(l);

			// this predicate vertical line
			if(predicate.orItems.Count > 1)
			{
				l = new Line();
				l.y1 = ((gcPredicate)predicate.orItems[0]).GetCenterVert();
				l.y2 = ((gcPredicate)predicate.orItems[predicate.orItems.Count-1]).GetCenterVert();
				l.x1 = l.x2 = xBase;
				list.Add(l);
			}

			// children horizontal line
			Point rightCenter;
			foreach(gcPredicate p in predicate.orItems)
			{
				// A leaf gets a line from just past its right creating point to this predicate's
				// column. That x1 is absolute, hence translateX1 is false.
				if(p.orItems.Count == 0)
				{ // do only for finite children
					l = new Line();
					l.translateX1 = false;
					rightCenter = p.GetRightCenter();
					l.x1 = rightCenter.X + gcPredicate.ConnectingPointSize.Width;
					l.x2 = xBase;
					l.y1 = l.y2 = rightCenter.Y;
					list.Add(l);
				}

				DoOnePredicate(ref list, p, xBase);
			}
		}

		#endregion

		#region BASIC METHODS
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The font is created in the constructor and owned by this control, so it is
				// released here.
				defaultFont.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			PaintImplicitly(g);
		}

		protected void PaintImplicitly(Graphics g)
		{
			if(base.DesignMode)
				g.DrawString(this.Name, this.Font, Brushes.Black, 
					this.Bounds.Width / 2, this.Bounds.Height / 2);
			else
			{
				// The transform is saved and restored around the container, so scroll and zoom do
				// not leak into other painting on this Graphics.
				Matrix startState = g.Transform;
				GraphicsContainer gc = g.BeginContainer();

				if(useHighQuality)
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				}
				
			
				g.PageUnit = GraphicsUnit.Pixel;		
				Point p = this.AutoScrollPosition;
				// With the default prepend order the scale acts first, so an unscaled x is drawn
				// at x * scale + scroll X, which is the inverse of GetMouseXWithScale.
				g.TranslateTransform( p.X, p.Y);
				g.ScaleTransform(currentScale, currentScale);
			
				// paint predicates
				rootItem.Paint(g);

				// Lines are drawn after the predicates, so they appear on top where the two cross.
				foreach(Line l in lines)
					g.DrawLine(gcPredicate.linesPen, l.x1, l.y1, l.x2, l.y2);

				g.EndContainer(gc);
				g.Transform = startState;
				startState.Dispose();

			}
		}

		#endregion

		public void AdjustPredicatesArea(gcPredicate p)
		{
			// Called by gcPredicate.CenterParents for every predicate during layout. It includes
			// the creating points so they stay inside the scroll area.
			boundsNoScale = Rectangle.Union(p.BoundWithCP, boundsNoScale);
		}

		protected int GetMouseXWithScale(int mouseX)
		{
			// Removes the scroll offset, then the scale. Example: mouse X 150 with
			// AutoScrollPosition.X -50 (scrolled 50 right) at scale 2 gives (150 + 50) / 2 = 100.
			return (int)((mouseX - AutoScrollPosition.X) / currentScale);
		}

		protected int GetMouseYWithScale(int mouseY)
		{
			return (int)((mouseY - AutoScrollPosition.Y) / currentScale);
		}

		public string GetTextCriterion()
		{
			// A single incomplete leaf is the untouched starting state, so it is reported as an
			// empty condition instead of the incomplete marker.
			if(rootItem.orItems.Count == 1 && ((gcPredicate)rootItem.orItems[0]).orItems.Count == 0 &&
				((gcPredicate)rootItem.orItems[0]).Incomplete)
				return ""; // empty condition
			
			return rootItem.GetChildrenPredicates();
		}

		/// <summary>
		/// Is there only empty (undefined) root predicate?
		/// </summary>
		/// <returns></returns>
		public bool IsOnlyRootPredicate()
		{
			// True while the hidden root has exactly one child and that child has no children,
			// whether or not it is filled in.
			if(rootItem.orItems.Count == 1)
				return ((gcPredicate)rootItem.orItems[0]).orItems.Count == 0;
			
			return false;
		}

		/// <summary>
		/// Get first incomplete predicate or null.
		/// </summary>
		/// <returns></returns>
		public gcPredicate GetIncompleteItem()
		{
			// Depth-first with the parent before its children, so the first incomplete predicate
			// in tree order is returned.
			return rootItem.GetIncompleteChild();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "GraphicalConditionForm";
		}
		#endregion

	}
}
