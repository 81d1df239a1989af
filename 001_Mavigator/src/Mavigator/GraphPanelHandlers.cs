using System.Drawing;
using System.Windows.Forms;

namespace com.mt.Mavigator
{
	/// <summary>Asks for the tooltip text of the cell under the mouse.</summary>
	public delegate void ToolTipSetHandler(GraphPanel sender, GraphCell theCell);

	/// <summary>A mouse button was released over a cell.</summary>
	public delegate void MouseUpSetHandler(GraphPanel sender, MouseEventArgs e, GraphCell theCell);

	/// <summary>The mouse left the drag box of the cell it was pressed on.</summary>
	public delegate void DragStartSetHandler(Control sender, MouseEventArgs e, GraphCell theCell);

	/// <summary>Paints a vertex in place of its own painting.</summary>
	public delegate void PaintHandler(Vertex caller, Graphics g);

	/// <summary>Paints the panel's background.</summary>
	public delegate void BackgroundPaintHandler(GraphPanel caller, Graphics g);

	/// <summary>A cell was double-clicked.</summary>
	public delegate void DoubleClickSetHandler(GraphPanel sender, Point p, GraphCell theCell);
}
