using System.Drawing;
using System.Windows.Forms;

namespace com.mt.Mavigator
{
	public partial class BasketForm
	{
		// Remembers the node pressed on; dragging it starts once the mouse leaves the drag box.
		private void treeView_MouseDown(object sender, MouseEventArgs e)
		{
			dragNode = treeView.GetNodeAt(e.X, e.Y);
			if (dragNode != null)
			{
				Size dragSize = SystemInformation.DragSize;
				// Centred on the press point, so a move of up to half the system drag size in any
				// direction still counts as a click.
				dragBoxFromMouseDown = new Rectangle(new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
			}
			else
				dragBoxFromMouseDown = Rectangle.Empty;
		}
	}
}
