/*
 * Drives Mavigator's extensional navigation, active extensions and projection form through a main
 * frame opened for one user. The Gui helper runs delegates on the UI thread and reaches private
 * fields and methods by name, and Gui.Messages collects the message texts shown. Because xUnit
 * builds a new instance for each test, every test gets its own frame from the constructor.
 * Assertions that need the UI's results are made inside Gui.Run, or after it returns.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;
using com.mt.Mavigator;
using com.mt.Mavigator.ActiveExtensions;
using Xunit;

namespace Tests
{
	// The object graph, the active extensions and the projection form.
	public class ExtensionalNavigationTests
	{
		private MainFrame frame;

		public ExtensionalNavigationTests()
		{
			frame = Mavigator.Open("emil", true);
		}

		/// <summary>
		/// StartExtensionalNavigation opens the form on the UI thread. It is then read straight
		/// away from the private static staticSingleton, so the form returned is the one just
		/// opened.
		/// </summary>
		private ExtensionalNavigationForm Start(AdUniqueID id)
		{
			ExtensionalNavigationForm form = null;
			Gui.Run(delegate
			{
				frame.StartExtensionalNavigation(id);
				form = (ExtensionalNavigationForm)Gui.Field(typeof(ExtensionalNavigationForm), "staticSingleton");
			});
			return form;
		}

		private static GraphPanel Graph(ExtensionalNavigationForm form)
		{
			return (GraphPanel)Gui.Field(form, "graph");
		}

		private static Vertex VertexOf(ExtensionalNavigationForm form, string label)
		{
			foreach (Vertex v in Graph(form).GetVertices())
				if (v.Label == label)
					return v;
			return null;
		}

		private static int VisibleCount(ExtensionalNavigationForm form)
		{
			int n = 0;
			foreach (Vertex v in Graph(form).GetVertices())
				if (v.Visible)
					n++;
			return n;
		}

		/// <summary>
		/// Takes the first object of the class that satisfies the where clause.
		/// </summary>
		private AdUniqueID Id(string className, string where)
		{
			return (AdUniqueID)Mavigator.Objects(frame, className, where)[0];
		}

		[Fact]
		public void ObjectGraphGrowsByClicksAndFiltersItsObjects()
		{
			// Two forms stay open at once. The first starts from the Graz customer: its vertex
			// plus two order vertices and two edges.
			ExtensionalNavigationForm first = Start(Id("Customer", "City = \"Graz\""));
			ExtensionalNavigationForm second = Start(Id("Employee", "LastName = \"Fuller\""));
			Assert.Equal(3, Graph(first).GetVertices().Count);
			Assert.Equal(2, Graph(first).GetEdges().Count);
			Assert.Equal(3, Graph(second).GetVertices().Count);

			ArrayList statusThreads = Mavigator.StatusThreads(frame);
			Gui.Run(delegate
			{
				// A left click on vertex 10250 expands it by one vertex in the first graph only,
				// which shows the two forms keep separate graphs.
				first.MouseUpSetCatch(Graph(first), new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), VertexOf(first, "10250"));
				Assert.Equal(4, Graph(first).GetVertices().Count);
				Assert.Equal(3, Graph(second).GetVertices().Count);

				Vertex handel = VertexOf(first, "Ernst Handel");
				// The pin menu handlers act on staticSelectedGraphCell, so it is set before they
				// are called.
				Gui.SetField(first, "staticSelectedGraphCell", handel);
				Gui.Call(first, "MenuPinOn_Click", null, EventArgs.Empty);
				Assert.True(handel.Pinned);
				Gui.Call(first, "MenuUnPinOn_Click", null, EventArgs.Empty);
				Assert.False(handel.Pinned);

				TreeView classes = (TreeView)Gui.Field(first, "treClassesVisible");
				// Unchecking the third class hides its objects, leaving two of the four vertices
				// visible.
				classes.Nodes[2].Checked = false;
				Assert.Equal(2, VisibleCount(first));
				classes.Nodes[2].Checked = true;
				// With all classes checked again, hiding all objects leaves three visible and
				// clears the first class's check box.
				Gui.Call(first, "MenuHideAllObjects_Click", null, EventArgs.Empty);
				Assert.Equal(3, VisibleCount(first));
				Assert.False(classes.Nodes[0].Checked);
				classes.Nodes[0].Checked = true;
				// After the first class is rechecked, none of the four objects is without links,
				// so hiding lonely objects keeps all four visible.
				Gui.Call(first, "btnHideLonelyObjects_Click", null, EventArgs.Empty);
				Assert.Equal(4, VisibleCount(first));
				Gui.Call(first, "ShowInfo");
			});
			// ShowInfo reports the graph's four objects and four links.
			Assert.Equal("Information: Number of objects: 4\nNumber of links: 4", Gui.Messages[Gui.Messages.Count - 1]);
			// the worker that reads the objects leaves the graph and the status to the UI thread
			Assert.True(statusThreads.Count > 2);
			// The status updates made while reading objects are recorded, and all of them ran on
			// one thread.
			Assert.All(statusThreads.ToArray(), t => Assert.Same(statusThreads[0], t));
		}

		[Fact]
		public void LayoutSpreadsVerticesButLeavesPinnedAndDraggedOnes()
		{
			Gui.Run(delegate
			{
				// Four vertices start within a few pixels of each other. One is pinned and one is
				// set as the drag node, and neither may move during the 20 layout steps.
				GraphPanel panel = new GraphPanel();
				Vertex a = panel.AddVertex(new Point(100, 100), "a", "a", null);
				Vertex b = panel.AddVertex(new Point(101, 100), "b", "b", null);
				Vertex pinned = panel.AddVertex(new Point(102, 101), "p", "p", null);
				Vertex dragged = panel.AddVertex(new Point(100, 102), "d", "d", null);
				pinned.Pinned = true;
				LayoutTouch layout = new LayoutTouch(panel);
				layout.DragNode = dragged;
				layout.startDamper();
				for (int i = 0; i < 20; i++)
					layout.run();
				// The two free vertices end more than 20 pixels apart, measured as the sum of the
				// x and y distances, and neither has a negative coordinate.
				Assert.True(Math.Abs(a.Bounds.X - b.Bounds.X) + Math.Abs(a.Bounds.Y - b.Bounds.Y) > 20);
				Assert.True(a.Bounds.X >= 0 && a.Bounds.Y >= 0 && b.Bounds.X >= 0 && b.Bounds.Y >= 0);
				Assert.Equal(new Point(102, 101), pinned.Bounds.Location);
				Assert.Equal(new Point(100, 102), dragged.Bounds.Location);
				// the panel scrolls to every vertex the layout moved
				foreach (Vertex v in panel.GetVertices())
					Assert.True(panel.AutoScrollMinSize.Width >= v.Bounds.Right && panel.AutoScrollMinSize.Height >= v.Bounds.Bottom);
			});
		}

		[Fact]
		public void ObjectsAreDraggedToTheBasketAndFoldersDroppedOnTheGraph()
		{
			AdUniqueID handel = Id("Customer", "City = \"Graz\"");
			ExtensionalNavigationForm form = Start(null);
			Gui.Run(delegate
			{
				// The drop point lies far outside the tree, yet the object lands under the
				// basket's first root node with its label as the node text.
				Gui.Call(Mavigator.Basket, "treeView_DragDrop", null,
					new DragEventArgs(new DataObject(new TransporterAdUniqueID(handel)), 0, -5000, -5000, DragDropEffects.Copy, DragDropEffects.Copy));
				TreeNode root = Mavigator.BasketTree.Nodes[0];
				Assert.Equal("Ernst Handel", root.Nodes[0].Text);
				// The basket folder dropped on a graph started from null adds the customer and its
				// neighbours, the same three vertices as starting from that customer.
				Gui.Call(form, "graph_DragDrop", null,
					new DragEventArgs(new DataObject(new TransporterAdUniqueIDs(new ArrayList { handel }, root)), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
				Assert.Equal(3, Graph(form).GetVertices().Count);
			});
		}

		[Fact]
		public void EditorCompilesListsLoadsAndSavesTheSource()
		{
			string file = Path.Combine(MainFrame.ActiveExtensionsPath, "mine.cs");
			Gui.Run(delegate
			{
				FormActiveExtensionsEditor editor = new FormActiveExtensionsEditor(frame);
				// A new editor shows the default source, and that source offers three runnable
				// methods.
				Assert.Equal(FormActiveExtensionsEditor.getDefaultSourceCode(), editor.SourceCode);
				Assert.Equal(3, editor.Methods.Items.Count);
				// Only a public static method taking (IList, AdWrapper) is listed. NotOne has the
				// wrong parameters and Hidden is not public, and the unused local does not make
				// the compile fail.
				editor.SourceCode = "using System.Collections; using com.mt.AbstractDatabase2;\npublic class E { public static void Count(IList IDs, AdWrapper w) { int unused; System.AppDomain.CurrentDomain.SetData(\"count\", IDs.Count); }\n"
					+ " public static void NotOne(IList IDs) { } static void Hidden(IList IDs, AdWrapper w) { } }";
				Assert.True(editor.CompileSource());
				Assert.Equal(new object[] { "Count" }, new ArrayList(editor.Methods.Items).ToArray());
				Directory.CreateDirectory(MainFrame.ActiveExtensionsPath);
				editor.SaveSource(file);
				editor.SourceCode = "class Broken {\n int x = ; }";
				Assert.False(editor.CompileSource());
				Assert.Empty(editor.Methods.Items);
				editor.LoadSource(file);
				Assert.True(editor.CompileSource());

				// Runs Count on all six orders. The count it stores in the AppDomain is checked
				// after Gui.Run returns.
				frame.ActiveExtensionEngine.Run("Count", Mavigator.Objects(frame, "Order", ""), frame.Database);
			});
			Assert.Contains("(line: 2,", (string)Gui.Messages[0]);
			Assert.Equal(6, AppDomain.CurrentDomain.GetData("count"));
		}

		[Fact]
		public void DefaultExtensionsRunOnMarkedObjectsAndBasketFolders()
		{
			IntensionalNavigationForm intensional = Mavigator.Intensional(frame);
			AdClass order = Mavigator.Class(frame.Database, "Order");
			// The class's UserObject holds its marked objects, and RunActiveExtension works on the
			// private activeClass. Messages are cleared first so the two results sit at indexes 0
			// and 1.
			order.UserObject = Mavigator.Objects(frame, "Order", "Freight > 40.0");
			Gui.Messages.Clear();
			Gui.SetField(intensional, "activeClass", order);
			Gui.Run(delegate
			{
				Gui.Call(intensional, "RunActiveExtension", "MinimumAndMaximum");
				Gui.Call(Mavigator.Basket, "AddObjectsToBasket", Mavigator.Objects(frame, "Customer", ""), Mavigator.BasketTree.Nodes[0]);
				Gui.Call(Mavigator.Basket, "ProcessAE", Mavigator.BasketTree.Nodes[0], "CountObjects");
			});
			Assert.Equal("Minimum and maximum: OrderNo: minimum 10250 (10250), maximum 10253 (10253)\nFreight: minimum 41.34 (10251), maximum 65.83 (10250)\n", Gui.Messages[0]);
			Assert.Equal("Count objects: Number of objects: 4", Gui.Messages[1]);
		}

		[Fact]
		public void ProjectionPlacesObjectsByTwoAttributes()
		{
			IList orders = Mavigator.Objects(frame, "Order", "");
			AdClass order = Mavigator.Class(frame.Database, "Order");
			Gui.Run(delegate
			{
				// Orders are projected by their first two attributes, OrderNo and Freight,
				// starting from one order, which lands within a bounded x range.
				ActiveProjectionForm projection = new ActiveProjectionForm(frame.Database, order.Attributes[0], order.Attributes[1], new ArrayList { orders[0] });
				GraphPanel graph = (GraphPanel)Gui.Field(projection, "grpGraph");
				Vertex only = (Vertex)graph.GetVertices()[0];
				Assert.True(only.Bounds.X >= 0 && only.Bounds.X < 10000);

				// Dropping all six orders adds the other five. The order already shown is not
				// duplicated.
				Gui.Call(projection, "graph_DragDrop", null,
					new DragEventArgs(new DataObject(new TransporterAdUniqueIDs(orders, null)), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
				Assert.Equal(6, graph.GetVertices().Count);
				// DragOver with Copy allowed sets Effect to Copy, which accepts the drag.
				DragEventArgs over = new DragEventArgs(new DataObject(new TransporterAdUniqueID((AdUniqueID)orders[0])), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
				Gui.Call(projection, "graph_DragOver", null, over);
				Assert.Equal(DragDropEffects.Copy, over.Effect);
				Vertex low = null, high = null;
				foreach (Vertex v in graph.GetVertices())
				{
					if (v.Label == "10249") low = v;
					if (v.Label == "10250") high = v;
				}
				// Order 10249 has the lower number and the lower freight, so it sits left of 10250
				// and lower on screen, since y grows downward.
				Assert.True(low.Bounds.X < high.Bounds.X && low.Bounds.Y > high.Bounds.Y);
				projection.ToolTipSetCatch(graph, high);
				// The tooltip shows the label, a blank line, then one "name: value" line per
				// projected attribute.
				Assert.Equal("10250\n\nOrderNo: 10250\nFreight: 65.83", ((ToolTip)Gui.Field(graph, "toolTip")).GetToolTip(graph));

				IList marked = new ArrayList(orders);
				Gui.SetField(projection, "IDsPassed", marked);
				Gui.SetField(projection, "staticSelectedVertex", high);
				// Removing the selected vertex drops it from the graph and from the marked list
				// passed in, so both go from six to five.
				Gui.Call(projection, "mnuRemoveFromMarkedObjects_Click", null, EventArgs.Empty);
				Assert.Equal(5, graph.GetVertices().Count);
				Assert.Equal(5, marked.Count);
			});
		}
	}
}
