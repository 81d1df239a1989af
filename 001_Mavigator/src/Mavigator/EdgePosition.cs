using System.Drawing;

namespace com.mt.Mavigator
{
	public partial class Edge
	{
		/// <summary>
		/// Places the edge between the borders of its vertices; an edge of a vertex to itself
		/// goes out of its right side and comes back into its bottom.
		/// </summary>
		public void UpdateEdgePosition()
		{
			if(!recursiveEdge)
			{
				// Each end lies where the line toward the other vertex's centre leaves this
				// vertex's border. Distance 0 keeps the end on the border itself.
				startPoint = GetIntersectionPoint(vertexB.GetCenterLocation(), vertexA, vertexB, 0);
				endPoint = GetIntersectionPoint(vertexA.GetCenterLocation(), vertexB, vertexA, 0);
			}
			else
			{
				Rectangle b = vertexA.Bounds;
				int middleX = b.Left + b.Width / 2;
				int middleY = b.Top + b.Height / 2;
				// The loop has five points: the right middle, 50 px out, 50 px below the bottom,
				// back under the centre, and up into the bottom middle.
				recursiveAssociationPoints[0] = new Point(b.Right, middleY);
				recursiveAssociationPoints[1] = new Point(b.Right + recursiveAssociationLength, middleY);
				recursiveAssociationPoints[2] = new Point(b.Right + recursiveAssociationLength, b.Bottom + recursiveAssociationLength);
				recursiveAssociationPoints[3] = new Point(middleX, b.Bottom + recursiveAssociationLength);
				recursiveAssociationPoints[4] = new Point(middleX, b.Bottom);
			}
		}
	}
}
