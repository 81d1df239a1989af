/*
 * Models one node of a boolean condition tree. Each predicate holds attribute, operator and value
 * text, and its children in orItems are alternatives joined by "or"; that group is combined with
 * the predicate itself by "and". The parent link previousItem must mirror orItems, and the
 * structural operations that create, delete, exchange or transfer predicates rewrite both. Layout
 * is a two-pass recursion driven by GraphicalConditionControl: UpdateBoundsS1 assigns rows using
 * the static currentY cursor, then CenterParents re-centres parents and reports bounds back to the
 * control. Size comes from measuring the text, and the creating points and drop point are
 * repositioned whenever location or size changes.
 */
namespace com.mt.Mavigator
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;

	public partial class gcPredicate			
	{
		protected const int ItemsDistanceVertical = 40;
		public const int ItemsDistanceHorizontal = 40;
		/// <summary>
		/// Row cursor shared by all predicates during UpdateBoundsS1; the control resets it before
		/// each layout pass.
		/// </summary>
		public static int currentY;
		/// <summary>
		/// Static, so one image is drawn for every predicate in every control; null selects a plain
		/// fill instead.
		/// </summary>
		protected static Image backgroundImage = null;
		
		/// <summary>
		/// Child predicates combined by "or"; list order is top-to-bottom order on screen.
		/// </summary>
		public IList orItems;
		/// <summary>
		/// Parent predicate; the hidden root keeps it null.
		/// </summary>
		protected gcPredicate previousItem;
		protected string attributeName;
		protected string operatorName;
		protected string valueText;
		protected Rectangle bound;
		protected Font font;
		/// <summary>
		/// Hit areas for creating a new predicate: 0 left, 1 top, 2 right, 3 bottom. The index
		/// selects the case in CreateNewPredicate, and UpdateCreatingPoints writes all four, so the
		/// array must hold at least four.
		/// </summary>
		protected Rectangle[] creatingPoints;
		/// <summary>
		/// Drop target in the gap to the right of the box. It is hit-tested by FindPredicate and
		/// IsTransferPoint, and drawn only when there are children.
		/// </summary>
		protected Rectangle dropPoint;
		protected bool hiddenRoot;
		protected GraphicalConditionControl parentControl;
		protected bool incomplete;

		public void CheckComplete()
		{
			if(hiddenRoot) incomplete = false; // root cannot be incomplete
			// Any empty part marks the predicate incomplete; SetValue calls this after every edit.
			if(attributeName == "" || operatorName == "" || valueText == "" ) incomplete = true;
			else incomplete = false;
		}

		public bool Incomplete { get { return incomplete; } }

		/// <summary>
		/// Return text criteria
		/// </summary>
		/// <returns></returns>
		public string GetChildrenPredicates()
		{
			// Example: A with leaf children B and C yields "(A) and (((B)) or ((C)))". For the
			// hidden root the own text is dropped, giving "(" + children + ")".
			string s = "(" + GetString() + ")";
			string sChild = "";
			string sChildren = "";

			// An incomplete predicate replaces its whole subtree's text with the localized marker.
			if(Incomplete) return MainFrame.GetString("INCOMPLETE");
			if(orItems.Count == 0)  return s;

			for(int i = 0; i < orItems.Count; i++)
			{
				sChild = ((gcPredicate)orItems[i]).GetChildrenPredicates();
				sChildren = sChildren + "(" +sChild +")";
				if(i != orItems.Count - 1) sChildren += " or ";
			}

			if(hiddenRoot) s = "(" + sChildren + ")";
			else s = s + " and (" + sChildren + ")";

			return s;
		}

		/// <summary>
		/// Return incomplete predicate or null if all items are complete
		/// </summary>
		/// <returns></returns>
		public gcPredicate GetIncompleteChild()
		{
			// Preorder search: this predicate first, then each child subtree in list order.
			if(Incomplete) return this;

			foreach(gcPredicate item in orItems)
			{
				gcPredicate incompleteChild = item.GetIncompleteChild();
				if(incompleteChild != null) return incompleteChild;
			}

			return null;
		}

		#region SET/GET

		public Rectangle Bound{ get { return bound; } }

		public Rectangle BoundWithCP
		{
			get
			{
				// The drop point is not included.
				Rectangle r = bound;
				for(int i = 0; i < creatingPoints.Length; i++)
					r = Rectangle.Union(r, creatingPoints[i]);
				return r;
			}
		}

		public void MakeHiddenRoot()
		{
			hiddenRoot = true;
			incomplete = false; // root cannot be incomplete
			// Zero size means bound.Contains never matches the root, so clicks and drags reach
			// only visible predicates.
			bound.Width = 0;
			bound.Height = 0;
		}

		public void Paint(Graphics g)
		{
			string str = "";

			// The bracket sits at bound.Right + 20, the middle of the 40 pixel gap to the
			// children, and spans from the first child's centre to the last child's centre.
			if(orItems.Count > 1)
				g.DrawLine(linesPen, bound.Right + 20, ((gcPredicate)orItems[0]).GetCenterVert(),
					bound.Right + 20, ((gcPredicate)orItems[orItems.Count - 1]).GetCenterVert());

			if(!hiddenRoot)
				g.DrawLine(linesPen, bound.Right,
					GetCenterVert(), bound.Right + 20, GetCenterVert());

			if(hiddenRoot)
			{
				// paint only children
				foreach(gcPredicate p in orItems)
					p.Paint(g);
			}
			else
			{
				// The left stub starts at bound.X - 20. Because children sit 40 pixels right of
				// their parent, this point lies on the parent's bracket at parent Right + 20.
				g.DrawLine(linesPen, bound.X - 20, GetCenterVert(), bound.X, GetCenterVert());
				if(backgroundImage == null)
					g.FillRectangle(Brushes.PaleGoldenrod, bound);
				else
					g.DrawImage(backgroundImage, bound);

				
				str = GetString();
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				// The text is centred both ways inside the box.
				g.DrawString(str, font, Brushes.White, bound, format );
				format.Dispose();

				for(int i = 0; i < creatingPoints.Length; i++)
					g.FillRectangle(Brushes.Blue, creatingPoints[i]);
				if(orItems.Count > 0)
					g.FillEllipse(Brushes.Red, dropPoint);

				foreach(gcPredicate p in orItems)
					p.Paint(g);
			}		
		}

		public Point GetLocation(){ return bound.Location; }

		public Point GetRightCenter()
		{
			return new Point(
				bound.Right,
				bound.Top + bound.Height / 2);
		}

		public int GetCenterVert()
		{
			return bound.Top + bound.Height / 2;
		}

		public int GetCenterHor()
		{
			return bound.Left + bound.Width / 2;
		}

		public Point getRightBottom()
		{
			return new Point(bound.Right, bound.Bottom);
		}

		/// <summary>
		/// Change location of this predicate.
		/// </summary>
		/// <param name="p">New location</param>
		public void SetLocation(Point p)
		{
			// Every move repositions the creating points and drop point, so hit testing follows
			// the box.
			bound.Location = new Point(p.X, p.Y);
			UpdateCreatingPoints();
		}

		public bool IsTransferPoint(int x, int y)
		{
			return dropPoint.Contains(x, y);
		}
		#endregion

		#region Computing Bounds

		/// <summary>
		/// Places this predicate at the current row and lays out its children in a column 40 pixels
		/// to the right, advancing currentY by each child's height plus 40. The first child shares
		/// its parent's row, and the last advance is undone so the caller continues below the last
		/// descendant. Example: a hidden root at x 25 with two 40 pixel leaves from row 13 puts
		/// them at (65, 13) and (65, 93) and leaves currentY at 93.
		/// </summary>
		public void UpdateBoundsS1(int startingX)
		{
			SetLocation(new Point(startingX, currentY));
			startingX += bound.Width + ItemsDistanceHorizontal;

			int height = 0;
			foreach(gcPredicate p in orItems)
			{
				p.UpdateBoundsS1(startingX);
				height = p.bound.Height;
				currentY += height + ItemsDistanceVertical;
			}
			if(orItems.Count > 0) currentY -= height + ItemsDistanceVertical;
		}

		/// <summary>
		/// Post-order: children are handled first, then every ancestor is re-centred up the chain
		/// by CenterParent, and finally this box is reported to the control's bounds.
		/// </summary>
		public void CenterParents()
		{
			if(orItems.Count > 0)
			{
				foreach(gcPredicate p in orItems)
					p.CenterParents();
			}

			if(previousItem != null)
				previousItem.CenterParent();

			parentControl.AdjustPredicatesArea(this);
		}


		protected void CenterParent()
		{
			if(orItems.Count > 1)
			{
				Point p1 = ((gcPredicate)orItems[0]).GetLocation();
				Point p2 = ((gcPredicate)orItems[orItems.Count - 1]).getRightBottom();
				// Aligns this box's centre with the midpoint between the first child's top and the
				// last child's bottom. Example: first top 13, last bottom 133 and a height of 40
				// give y = 13 + 60 - 20 = 53.
				Point p3 = new Point(bound.X, p1.Y + (p2.Y - p1.Y) / 2 - bound.Height / 2);
				
				SetLocation(p3);
			}
			else if(orItems.Count == 1)
			{
				// With one child the tops line up again, because the child may have moved while
				// its own subtree was centred.
				Point p1 = ((gcPredicate)orItems[0]).GetLocation();
				Point p = new Point(bound.X, p1.Y);
				SetLocation(p);
			}

			if(previousItem != null) 
				previousItem.CenterParent();
		}


		#endregion

		protected void UpdateCreatingPoints()
		{
			// No creating points or drop point are positioned for the hidden root.
			if(hiddenRoot) return;

			creatingPoints[0].Location = new Point(bound.X - ConnectingPointSize.Width,
				GetCenterVert() - ConnectingPointSize.Height / 2);
			creatingPoints[1].Location = new Point(GetCenterHor() - ConnectingPointSize.Width / 2,
				bound.Top - ConnectingPointSize.Height);
			creatingPoints[2].Location = new Point(bound.Right,
				GetCenterVert() - ConnectingPointSize.Height / 2);
			creatingPoints[3].Location = new Point(GetCenterHor() - ConnectingPointSize.Width / 2,
				bound.Bottom);
			// The drop point is centred at bound.Right + 20, midway across the gap before the
			// children's column.
			dropPoint.Location = new Point(
				bound.Right + ItemsDistanceHorizontal / 2 - dropPoint.Width / 2,
				GetCenterVert() - dropPoint.Height / 2);
		}

		#region Create Predicates

		public void AddOrItem(gcPredicate predicate)
		{
			// Keeps orItems and previousItem in step; code that bypasses this must set
			// previousItem itself.
			orItems.Add(predicate);
			predicate.SetPrevious(this);
		}

		public void SetPrevious(gcPredicate prev)
		{
			previousItem = prev;
		}

		public gcPredicate GetPrevious()
		{ 
			return previousItem;
		}

		#endregion

		#region Change Predicates

		/// <summary>
		/// Swaps the two predicates' places while the subtrees stay where they were. The slots in
		/// the parents' lists, the parent links and the children lists are all exchanged, then the
		/// children are relinked. Example: R has [A, B] and A has child X; afterwards R holds [B,
		/// A] and X is under B. Nothing happens for a predicate without a parent.
		/// </summary>
		public void ExchangeWith(gcPredicate p)
		{
			if(previousItem == null) return;
	
			// exchange positions in parents' lists
			int myI = previousItem.orItems.IndexOf(this);
			previousItem.orItems[myI] = null;
			int hisI = p.previousItem.orItems.IndexOf(p);
			p.previousItem.orItems[hisI] = this;
			previousItem.orItems[myI] = p;

			// exchange previous items
			gcPredicate tmp = p.GetPrevious();
			p.SetPrevious(previousItem);
			previousItem = tmp;

			// exchange orItems lists
			IList l = p.orItems;
			p.orItems = orItems;
			orItems = l;

			// exchange orItems previous items
			foreach(gcPredicate pp in orItems)
				pp.SetPrevious(this);
			foreach(gcPredicate pp in p.orItems)
				pp.SetPrevious(p);
		}

		/// <summary>
		/// Inserts the transferred predicate between this one and its children. Its own children
		/// are first spliced into its old parent at its former index, keeping their order. Example:
		/// A has [B, C] and X under R has [Y]; afterwards R holds Y where X was, A holds only X,
		/// and X holds B and C.
		/// </summary>
		public void TransferBehindMe(gcPredicate transferedP)
		{
			int ix = transferedP.previousItem.orItems.IndexOf(transferedP);
			transferedP.previousItem.orItems.RemoveAt(ix); // remove from current location
				
			// modify transfered p' children items
			int i = 0;
			foreach(gcPredicate p in transferedP.orItems)
			{
				p.previousItem = transferedP.previousItem;
				transferedP.previousItem.orItems.Insert(ix+i, p);
				i++;
			}

			// modify transfered p
			transferedP.previousItem = this;
			transferedP.orItems = orItems;
			orItems = new ArrayList();
			orItems.Add(transferedP);
			foreach(gcPredicate p in transferedP.orItems)
				p.previousItem = transferedP;
		}

		#endregion

		private void UpdateSize()
		{
			if(hiddenRoot) return;

			// The text is measured on the parent control's surface, with a minimum of 90 by 30
			// plus padding of 20 by 10, so text measuring 60 by 18 yields a 110 by 40 box.
			Graphics g = parentControl.CreateGraphics();
			SizeF s = g.MeasureString(GetString(), font);
			g.Dispose();
			if(s.Width < 90) s.Width = 90;
			if(s.Height < 30) s.Height = 30;
			bound.Width = (int)s.Width + 20;
			bound.Height = (int)s.Height + 10;
			UpdateCreatingPoints();
		}

		protected void Edit()
		{
			// get inputs from user
			FilteringForm f = new FilteringForm(this, parentControl.GetClass() );
			// The dialog is modal; values are applied only when it was not cancelled, and the form
			// is disposed either way.
			f.ShowDialog();

			// change predicate
			if(!f.Canceled)
				SetValue(f.GetAttributeName(), f.GetOperatorName(), f.GetValueText());
			f.Dispose();
		}

		/// <summary>
		/// Executed when clicked
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="e"></param>
		/// <returns>True if predicates were changed</returns>
		public bool DoClick(int x, int y, MouseEventArgs e)
		{
			// check creating points
			if(e.Button == MouseButtons.Left)
			{
				// Creating points are tested before the box itself; the hidden root has none.
				if(!hiddenRoot)
					for(int i = 0; i < creatingPoints.Length; i++)
						if(creatingPoints[i].Contains(x, y)) 
						{
							CreateNewPredicate(i);
							return true;
						}

				// check clicking this predicate -> edit
				if(bound.Contains(x, y))
				{
					Edit();
					return true;
				}
			}

			// check right mouse click -> delete
			if(e.Button == MouseButtons.Right && bound.Contains(x, y) )
			{
				// The only child of the hidden root cannot be removed, so one visible predicate
				// always remains. previousItem is never null here, because the hidden root's
				// zero-size bound contains no point.
				if(previousItem.hiddenRoot && previousItem.orItems.Count <= 1)
				{ // this is last predicate, cannot be deleted
					MainFrame.ShowWarning(MainFrame.GetString("GraphicalConditionControl.LastPredicate"));
					return false;
				}
				
				if( MainFrame.ShowConfirm(MainFrame.GetString("GraphicalConditionControl.DoYouReallyDelete") + 
					GetString() + ")?") == DialogResult.Yes) 
				{
					DeleteMe();
					return true;
				}
				else return false;
			}

			// check children
			foreach(gcPredicate p in orItems)
				if(p.DoClick(x, y, e)) return true;


			// no predicate was clicked
			return false;
		}

		/// <summary>
		/// Find predicate with given bound or dropPoint (excluding hiddenRoot predicate)
		/// </summary>
		/// <param name="x">where is the searching point (coordinate X)</param>
		/// <param name="y">where is the searching point (coordinate Y)</param>
		/// <returns>found predicate, or null if nothing found</returns>
		public gcPredicate FindPredicate(int x, int y)
		{
			// Returns the first match in preorder, checking the box and the drop point.
			if(bound.Contains(x, y) || dropPoint.Contains(x, y)) return this;

			foreach(gcPredicate p in orItems)
			{
				gcPredicate pp = p.FindPredicate(x, y);
				if(pp != null) return pp;
			}

			return null;
		}

		// Delete this predicate from list of subpredicates of previous predicate, insert
		// subpredicates of this predicate instead
		protected void DeleteMe()
		{
			// The children are promoted into this predicate's former slot in the same order, so
			// deleting a parent keeps its subtree.
			int deletedIndex = previousItem.RemoveFromChildren(this);
			previousItem.InsertChildren(orItems, deletedIndex);
		}

		protected int RemoveFromChildren(gcPredicate p)
		{
			int i = orItems.IndexOf(p);
			// Throws when the parent's list and previousItem disagree.
			if(i == -1) throw new Exception("Unable to find predicate " + p.GetString() );
			orItems.RemoveAt(i);
			return i;
		}

		protected void InsertChildren(IList childrenList, int start)
		{
			int i = 0;
			foreach(gcPredicate p in childrenList)
			{
				orItems.Insert(start + i, p);
				p.previousItem = this;
				i++;
			}
		}

		protected void ReplaceChild(gcPredicate oldP, gcPredicate newP)
		{
			// This and the two Add helpers below change only this list; CreateNewPredicate sets
			// the new predicate's parent link.
			int i = orItems.IndexOf(oldP);
			if(i == -1) throw new Exception("Unable to find predicate: " + oldP);
			orItems.RemoveAt(i);
			orItems.Insert(i, newP);
		}

		protected void AddChildBefore(gcPredicate existingP, gcPredicate newP)
		{
			int i = orItems.IndexOf(existingP);
			if(i == -1) throw new Exception("Unable to find predicate: " + existingP);
			orItems.Insert(i, newP);
		}

		protected void AddChildAfter(gcPredicate existingP, gcPredicate newP)
		{
			int i = orItems.IndexOf(existingP);
			if(i == -1) throw new Exception("Unable to find predicate: " + existingP);
			orItems.Insert(i + 1, newP);
		}

		protected void CreateNewPredicate(int connectionType)
		{
			gcPredicate n = new gcPredicate(parentControl, font);

			switch(connectionType)
			{
				// Left point: n takes this predicate's slot and this predicate becomes n's only
				// child, so n is joined by "and" in front of it.
				case 0:{
						   n.orItems.Add(this);
						   n.previousItem = previousItem;
						   if(previousItem != null)
						       previousItem.ReplaceChild(this, n);
						   previousItem = n;
					   }
					   break;
				// Top point: n becomes the sibling just above, an extra "or" alternative.
				case 1: {
							n.previousItem = previousItem;
							previousItem.AddChildBefore(this, n);
						}
						break;
				// Right point: n is inserted between this predicate and its children, which move
				// under n.
				case 2:	{ 
							n.orItems = orItems;
							foreach(gcPredicate p in n.orItems)
								p.previousItem = n;
							orItems = new ArrayList();
							orItems.Add(n);
							n.previousItem = this;
						}
						break;
				// Bottom point: n becomes the sibling just below.
				case 3:{
							n.previousItem = previousItem;
							previousItem.AddChildAfter(this, n);
					   }
					   break;
			}

		}

		#region get/set values
		
		public void SetValue(string attributeName, string operatorName, string valueText)
		{
			this.attributeName = attributeName;
			this.operatorName = operatorName;
			this.valueText = valueText;

			// Completeness is checked before re-measuring; the control redoes layout afterwards
			// when DoClick reports a change.
			CheckComplete();
			UpdateSize();
		}

		protected string GetString()
		{
			string s;
			s = attributeName + " " + operatorName + " " + valueText;
			// Trimming removes separators left by unset parts; null strings concatenate as empty.
			return s.Trim(); // remove spaces from beginning and ending
		}

		public string AttributeName { get{ return attributeName; } }
		public string OperatorName { get{ return operatorName; } }
		public string ValueText { get{ return valueText; } }
		#endregion
	
		/// <summary>
		/// Size of each creating point; the control also uses it for the first row offset and for
		/// where leaf lines start.
		/// </summary>
		public static readonly Size ConnectingPointSize = new Size(8,8);
		public static Pen linesPen = Pens.Black;

		// set background image of predicates (if there is no image, set image to null)
		public static void SetBackgroundImage(Image image)
		{
			backgroundImage = image;
		}
	}
}
