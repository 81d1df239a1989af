using System;
using System.Collections;
using System.Drawing;

namespace com.mt.Mavigator
{
	/// <summary>
	/// Force-directed layout of a graph, after the TouchGraph layout: edges pull their vertices together
	/// like springs, vertices push each other apart, and a damper slows the motion down until it stops.
	/// Pinned, hidden and dragged vertices stay where they are; the others keep to non-negative coordinates.
	/// </summary>
	public class LayoutTouch
	{
		/// <summary>
		/// Edges pull with a force that grows with the square of their length, scaled by this
		/// value. There is no rest length, so edges always pull.
		/// </summary>
		private const double EdgeLength = 120;
		private const double Repulsion = 100;
		private const double MaxStep = 30;

		private GraphPanel graph;
		private Vertex dragNode;
		private double damper = 1.0;
		private bool damping = true;
		private double maxMotion = 0;
		private double motionRatio = 0;
		private Random random = new Random();

		public LayoutTouch(GraphPanel graph)
		{
			this.graph = graph;
		}

		/// <summary>The vertex the user is dragging: the layout leaves it alone.</summary>
		public Vertex DragNode
		{
			get { return dragNode; }
			set { dragNode = value; }
		}

		public void startDamper()
		{
			damping = true;
		}

		public void resetDamper()
		{
			damping = true;
			damper = 1.0;
		}

		/// <summary>One frame of the layout.</summary>
		public void run()
		{
			// The layout has settled: the last pass barely moved anything and the damper has run
			// down. resetDamper sets the damper back to 1 to start the layout again.
			if (damper < 0.1 && damping && maxMotion < 0.001)
				return;
			// Each frame runs ten passes, and bounds are adjusted once, after the last pass.
			for (int i = 0; i < 10; i++)
			{
				RelaxEdges();
				AvoidVertices();
				MoveVertices();
			}
			graph.AdjustBounds();
		}

		private void RelaxEdges()
		{
			foreach (Edge edge in graph.GetEdges())
			{
				if (!edge.VertexA.Visible || !edge.VertexB.Visible || edge.VertexA == edge.VertexB)
					continue;
				Point from = edge.VertexA.GetCenterLocation();
				Point to = edge.VertexB.GetCenterLocation();
				double vx = to.X - from.X;
				double vy = to.Y - from.Y;
				double length = Math.Sqrt(vx * vx + vy * vy);
				// Ends 120 apart along one axis give 120*120/12000 = 1.2, and each end moves that
				// far toward the other.
				double dx = vx * length / (EdgeLength * 100);
				double dy = vy * length / (EdgeLength * 100);
				edge.VertexB.Dx -= dx;
				edge.VertexB.Dy -= dy;
				edge.VertexA.Dx += dx;
				edge.VertexA.Dy += dy;
			}
		}

		private void AvoidVertices()
		{
			IList vertices = graph.GetVertices();
			for (int i = 0; i < vertices.Count; i++)
			{
				Vertex a = (Vertex)vertices[i];
				if (!a.Visible)
					continue;
				for (int j = i + 1; j < vertices.Count; j++)
				{
					Vertex b = (Vertex)vertices[j];
					if (!b.Visible)
						continue;
					Point pa = a.GetCenterLocation();
					Point pb = b.GetCenterLocation();
					double vx = pa.X - pb.X;
					double vy = pa.Y - pb.Y;
					// This is the squared distance, so the push falls off as 1/distance: 100 apart
					// gives 100*100/10000 = 1 each way, and beyond 600 there is no push.
					// Coincident centres get a random nudge so they can separate.
					double length = vx * vx + vy * vy;
					double dx = 0, dy = 0;
					if (length == 0)
					{
						dx = random.NextDouble() - 0.5;
						dy = random.NextDouble() - 0.5;
					}
					else if (length < 600 * 600)
					{
						dx = vx / length;
						dy = vy / length;
					}
					a.Dx += dx * Repulsion;
					a.Dy += dy * Repulsion;
					b.Dx -= dx * Repulsion;
					b.Dy -= dy * Repulsion;
				}
			}
		}

		private void MoveVertices()
		{
			double lastMaxMotion = maxMotion;
			maxMotion = 0;
			foreach (Vertex v in graph.GetVertices())
			{
				double dx = v.Dx * damper;
				double dy = v.Dy * damper;
				// Half of the damped move carries into the next pass, even for vertices that are
				// skipped below.
				v.Dx = dx / 2;
				v.Dy = dy / 2;
				if (!v.Visible || v.Pinned || v == dragNode)
					continue;
				// Steps are clamped to 30 and rounded, but maxMotion uses the unclamped move.
				int stepX = (int)Math.Round(Math.Max(-MaxStep, Math.Min(MaxStep, dx)));
				int stepY = (int)Math.Round(Math.Max(-MaxStep, Math.Min(MaxStep, dy)));
				// vertices stay right of and below the panel's origin, where it can show them
				stepX = Math.Max(stepX, -v.Bounds.X);
				stepY = Math.Max(stepY, -v.Bounds.Y);
				if (stepX != 0 || stepY != 0)
					v.TranslateLocation(stepX, stepY);
				maxMotion = Math.Max(maxMotion, Math.Sqrt(dx * dx + dy * dy));
			}
			// This is zero or below when motion did not shrink since the last pass (2 then 1 gives
			// 1, 1 then 2 gives -0.5). Damp lowers the damper only in that case.
			motionRatio = maxMotion > 0 ? lastMaxMotion / maxMotion - 1 : 0;
			Damp();
		}

		private void Damp()
		{
			if (!damping)
				return;
			if (motionRatio <= 0.001)
			{
				if ((maxMotion < 0.2 || (maxMotion > 1 && damper < 0.9)) && damper > 0.01)
					damper -= 0.01;
				else if (maxMotion < 0.4 && damper > 0.003)
					damper -= 0.003;
				else if (damper > 0.0001)
					damper -= 0.0001;
			}
			// Zeroing the damper stops all motion and lets run return early.
			if (maxMotion < 0.001)
				damper = 0;
		}
	}
}
