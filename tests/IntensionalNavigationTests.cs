/*
 * The constructor, which xUnit runs again for every test, opens a fresh copy of Mavigator's
 * folders, creates and logs in the user dora, and opens the class graph. Tests drive the form
 * through reflection on the shared GUI thread, either by setting its private active fields and
 * calling its menu handlers by name, or by calling the graph's own handlers directly. A class's
 * marked objects are the id list held in its UserObject, so Mark writes that list and
 * Mavigator.Marked reads it back. Labels sorts the names, so the assertions do not depend on the
 * order of the results.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;
using com.mt.AbstractDatabase2.OdraWrapper;
using com.mt.Mavigator;
using com.mt.UndoManager;
using Xunit;

namespace Tests
{
	// The class graph: marking, filtering, navigation, history, viewers, drag and drop, schemes.
	public class IntensionalNavigationTests
	{
		private MainFrame frame;
		private IntensionalNavigationForm form;
		private GraphPanel graph;
		/// <summary>
		/// Navigate always starts from customer's first association, and its results show up in
		/// order's marks.
		/// </summary>
		private AdClass customer, order;

		/// <summary>
		/// Clearing the messages left by the start means that index 0 of Gui.Messages is the test's
		/// own first message.
		/// </summary>
		public IntensionalNavigationTests()
		{
			frame = Mavigator.Open("dora", true);
			form = Mavigator.Intensional(frame);
			graph = (GraphPanel)Gui.Field(form, "graph");
			customer = Mavigator.Class(frame.Database, "Customer");
			order = Mavigator.Class(frame.Database, "Order");
			Gui.Messages.Clear();
		}

		/// <summary>
		/// This is a linear search over the drawn vertices, and it returns null if no vertex
		/// carries the class.
		/// </summary>
		private Vertex VertexOf(AdClass c)
		{
			foreach (Vertex v in graph.GetVertices())
				if (v.UserObject == c)
					return v;
			return null;
		}

		/// <summary>
		/// The marks are set straight to the ids that match the condition, without going through
		/// the form; a null condition clears them.
		/// </summary>
		private void Mark(AdClass c, string where)
		{
			c.UserObject = where == null ? null : Mavigator.Objects(frame, c.Name, where);
		}

		/// <summary>
		/// The action is the suffix of a navigation menu handler's name: Replace, Add, And, DifNO
		/// or DifON.
		/// </summary>
		private void Navigate(string action)
		{
			Gui.SetField(form, "activeAssociation", customer.Associations[0]);
			Gui.Run(delegate { Gui.Call(form, "mnuNavigating" + action + "_Click", null, EventArgs.Empty); });
		}

		[Fact]
		public void GraphShowsClassesAssociationsTooltipsAndZooms()
		{
			Gui.Run(delegate
			{
				Assert.Equal(3, graph.GetVertices().Count);
				Assert.Equal(2, graph.GetEdges().Count);
				Vertex v = VertexOf(customer);
				Assert.Equal(new Point(60, 60), v.Bounds.Location);
				Assert.Equal("Customer", v.Label);
				Assert.NotNull(v.Image);
				ToolTip tip = (ToolTip)Gui.Field(graph, "toolTip");
				// ToolTipSetCatch is the graph's hover callback; when called directly, it sets the
				// tooltip text for the given cell, a class name followed by its attributes, one
				// per line.
				form.ToolTipSetCatch(graph, v);
				Assert.Equal("Class: Customer\n  CompanyName\n  City\n  Discount\n", tip.GetToolTip(graph));
				IList roles = (IList)Gui.Field(graph, "roles");
				// There are four role labels, which matches one at each end of the two edges.
				Assert.Equal(4, roles.Count);
				form.ToolTipSetCatch(graph, (GraphCell)roles[0]);
				Assert.StartsWith("Navigate: ", tip.GetToolTip(graph));
				Assert.Contains(" via ", tip.GetToolTip(graph));
				// Two zoom-ins and one zoom-out leave one net step, which is checked as 1.2 to
				// three decimal places; the reset then gives exactly 1.
				foreach (string button in new[] { "btZoomIn", "btZoomIn", "btZoomOut" })
					Gui.Call(form, "toolBar_ButtonClick", null, new ToolBarButtonClickEventArgs((ToolBarButton)Gui.Field(form, button)));
				Assert.Equal(1.2f, graph.GetScale(), 3);
				Gui.Call(form, "toolBar_ButtonClick", null, new ToolBarButtonClickEventArgs((ToolBarButton)Gui.Field(form, "btZoomReset")));
				Assert.Equal(1f, graph.GetScale());
			});
		}

		[Fact]
		public void MarkAllClearShowAndDoubleClick()
		{
			// The list holds the UI thread first, followed by the thread of each later status
			// change.
			ArrayList statusThreads = Mavigator.StatusThreads(frame);
			Gui.SetField(form, "activeClass", customer);
			Gui.Run(delegate { Gui.Call(form, "mnuMarkedObjectsMarkAll_Click", null, EventArgs.Empty); });
			// Mark all selects the four sample customers, and the status changed twice meanwhile,
			// so there are three entries, all of them the UI thread.
			Assert.Equal(4, Mavigator.Marked(customer).Count);
			Assert.Equal(3, statusThreads.Count);
			Assert.All(statusThreads.ToArray(), t => Assert.Same(statusThreads[0], t));
			// This handler is queued before Show is called; the viewer removes its first listed
			// object and closes with OK, so 4 marks become 3.
			Gui.OnDialog(delegate (Form viewer)
			{
				((ListView)Gui.Field(viewer, "lstObjects")).Items[0].Selected = true;
				Gui.Call(viewer, "btnRemove_Click", null, EventArgs.Empty);
				viewer.DialogResult = DialogResult.OK;
			});
			Gui.Run(delegate { Gui.Call(form, "mnuMarkedObjectsShow_Click", null, EventArgs.Empty); });
			Assert.Equal(3, Mavigator.Marked(customer).Count);
			// A double click on the customer vertex opens the same viewer; cancelling it must
			// leave the marks as they were, and shown proves that all three were listed.
			int shown = 0;
			Gui.OnDialog(delegate (Form viewer) { shown = ((ListView)Gui.Field(viewer, "lstObjects")).Items.Count; viewer.DialogResult = DialogResult.Cancel; });
			Gui.Run(delegate { form.DoubleClickSetCatch(graph, new Point(0, 0), VertexOf(customer)); });
			Assert.Equal(3, shown);
			Assert.Equal(3, Mavigator.Marked(customer).Count);
			// Clearing sets UserObject to null, not to an empty list.
			Gui.Run(delegate { Gui.Call(form, "mnuMarkedObjectsClear_Click", null, EventArgs.Empty); });
			Assert.Null(customer.UserObject);
		}

		[Fact]
		public void FilterMarksTheObjectsThatSatisfyTheCondition()
		{
			// The first press of OK comes while the predicate is still empty and must only warn;
			// the second comes after City = "Graz" is set and applies the filter.
			Gui.OnDialog(delegate (Form dialog)
			{
				Gui.Call(dialog, "btnOK_Click", null, EventArgs.Empty);
				gcPredicate predicate = (gcPredicate)((gcPredicate)Gui.Field(((VisualFilteringForm)dialog).ConditionControl, "rootItem")).orItems[0];
				predicate.SetValue("City", "=", "\"Graz\"");
				Gui.Call(dialog, "btnOK_Click", null, EventArgs.Empty);
			});
			Gui.Run(delegate { form.FilterMarkedObjects(customer); });
			Assert.Contains("Warning: Complete every predicate first", (string)Gui.Messages[0]);
			// Only Ernst Handel is in Graz, so customer's marks end up as exactly that one object.
			Assert.Equal(new[] { "Ernst Handel" }, Mavigator.Labels(frame.Database, Mavigator.Marked(customer)));
		}

		[Fact]
		public void FilteringFormQuotesStringsAsSbqlLiterals()
		{
			Gui.Run(delegate
			{
				// The predicate is built outside any dialog, and FilteringForm reads its
				// attribute, operator and value.
				gcPredicate predicate = new gcPredicate(new GraphicalConditionControl(frame, customer, null), frame.Font);
				predicate.SetValue("City", "<>", "\"Graz\"");
				FilteringForm f = new FilteringForm(predicate, customer);
				// The string value keeps its double quotes, because they are part of the literal
				// in the condition text.
				Assert.Equal("\"Graz\"", f.GetValueText());
				// A string attribute such as City is offered only the equality operators.
				Assert.Equal(new object[] { "=", "<>" }, new ArrayList(((ComboBox)Gui.Field(f, "cmbOperator")).Items).ToArray());
				((ComboBox)Gui.Field(f, "cmbAttribute")).SelectedItem = "Discount";
				((TextBox)Gui.Field(f, "txtValue")).Text = "0.1";
				// A numeric value comes back as typed, without quotes, and the operator keeps the
				// predicate's <>.
				Assert.Equal("0.1", f.GetValueText());
				Assert.Equal("<>", f.GetOperatorName());
				// The form was never confirmed, and Canceled reports true.
				Assert.True(f.Canceled);
			});
		}

		[Fact]
		public void NavigationSetsTheTargetsMarkedObjectsThroughTheAssociation()
		{
			ArrayList statusThreads = Mavigator.StatusThreads(frame);
			Mark(customer, null);
			Navigate("Replace");
			Gui.WaitForMessage();
			// With nothing marked, Replace only warns; WaitForMessage pumps the GUI thread until
			// the warning has been answered and recorded.
			Assert.Equal("Warning: Mark some objects of Customer first", Gui.Messages[0]);

			Mark(customer, "CompanyName = \"Alfreds Futterkiste\"");
			Navigate("Replace");
			// The marks are traced as follows. Replace gives Alfreds's orders {10248, 10251}. Add
			// unites them with Bon app''s, giving all four. And with Alfreds's brings them back to
			// two. DifNO with the Berlin and Marseille customers' orders leaves {10249, 10252},
			// which is the new set minus the current one. DifON with Marseille's leaves the
			// current set minus the new one, which is empty.
			Assert.Equal(new[] { "10248", "10251" }, Mavigator.Labels(frame.Database, Mavigator.Marked(order)));
			Mark(customer, "CompanyName = \"Bon app'\"");
			Navigate("Add");
			Assert.Equal(new[] { "10248", "10249", "10251", "10252" }, Mavigator.Labels(frame.Database, Mavigator.Marked(order)));
			Mark(customer, "CompanyName = \"Alfreds Futterkiste\"");
			Navigate("And");
			Assert.Equal(new[] { "10248", "10251" }, Mavigator.Labels(frame.Database, Mavigator.Marked(order)));
			Mark(customer, "City = \"Berlin\" or City = \"Marseille\"");
			Navigate("DifNO");
			Assert.Equal(new[] { "10249", "10252" }, Mavigator.Labels(frame.Database, Mavigator.Marked(order)));
			Mark(customer, "City = \"Marseille\"");
			Navigate("DifON");
			Assert.Empty(Mavigator.Marked(order));

			// Each of the five navigations is one history step; the Mark calls add none.
			IUndoManager history = (IUndoManager)Gui.Field(form, "undoManager");
			Assert.Equal(5, history.GetItems().Count);
			// Two Backs restore the state after And, and Forward restores DifNO's, so the fourth
			// entry, at index 3, is the one selected.
			Gui.Run(delegate { Gui.Call(form, "Back"); Gui.Call(form, "Back"); });
			Assert.Equal(new[] { "10248", "10251" }, Mavigator.Labels(frame.Database, Mavigator.Marked(order)));
			Gui.Run(delegate { Gui.Call(form, "Forward"); });
			Assert.Equal(new[] { "10249", "10252" }, Mavigator.Labels(frame.Database, Mavigator.Marked(order)));
			Assert.Equal(3, ((ListBox)Gui.Field(form, "lstHistory")).SelectedIndex);
			// the worker leaves the status, the graph and the history to the UI thread
			Assert.True(statusThreads.Count > 2);
			Assert.All(statusThreads.ToArray(), t => Assert.Same(statusThreads[0], t));
		}

		[Fact]
		public void AnimationOfAnotherVertexLeavesTheBlinkingOneVisible()
		{
			Vertex orders = VertexOf(order);
			Gui.SetField(form, "activeClass", customer);
			Gui.Run(delegate { Gui.Call(form, "mnuMarkedObjectsMarkAll_Click", null, EventArgs.Empty); });
			// The orders vertex is made to blink by stepping its timer handler by hand until it is
			// hidden, and then Back runs while it is hidden.
			Gui.Run(delegate
			{
				Gui.SetField(form, "vertexToAnimate", orders);
				Gui.Call(form, "AddAnimationVertex");
				while (orders.Visible)
					Gui.Call(form, "TimerOnClick_Vertex", null, EventArgs.Empty);
				Gui.Call(form, "Back");
			});
			// After a second of real timer ticks, neither vertex may be left hidden.
			Gui.Pump(1000);
			Assert.True(orders.Visible);
			Assert.True(VertexOf(customer).Visible);
		}

		[Fact]
		public void ObjectViewerShowsValuesAndLinks()
		{
			IList handel = Mavigator.Objects(frame, "Customer", "City = \"Graz\"");
			ArrayList rows = new ArrayList();
			Gui.OnDialog(delegate (Form viewer)
			{
				foreach (ListViewItem item in ((ListView)Gui.Field(viewer, "lstValues")).Items)
					rows.Add(item.SubItems[0].Text + "=" + item.SubItems[1].Text);
				viewer.DialogResult = DialogResult.OK;
			});
			Gui.Run(delegate { frame.ShowObject((AdUniqueID)handel[0]); });
			// The object viewer lists the attribute values and then one row per linked order,
			// shown with an arrow and the order's label.
			Assert.Equal(new object[] { "CompanyName=Ernst Handel", "City=Graz", "Discount=0.2", "Orders=-> 10250", "Orders=-> 10253" }, rows.ToArray());
		}

		[Fact]
		public void MouseDownOnACellMovesItAndStartsADrag()
		{
			Gui.Run(delegate
			{
				GraphPanel panel = new GraphPanel();
				Vertex v = panel.AddVertex(new Point(10, 10), "x", "x", null);
				GraphCell dragged = null;
				panel.DragStartSet += delegate (Control sender, MouseEventArgs e, GraphCell cell) { dragged = cell; };
				// The press at (12, 12) falls inside the vertex at (10, 10), and the move to (42,
				// 52) shifts the vertex by the same (30, 40) to (40, 50).
				Gui.Call(panel, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 12, 12, 0));
				Gui.Call(panel, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 42, 52, 0));
				Assert.Same(v, dragged);
				Assert.Equal(new Point(40, 50), v.Bounds.Location);
			});
		}

		[Fact]
		public void RemovingAVertexTakesItsEdgesAndRoleLabelsAlong()
		{
			Gui.Run(delegate
			{
				GraphPanel panel = new GraphPanel();
				Vertex a = panel.AddVertex(new Point(10, 10), "a", "a", null);
				Vertex b = panel.AddVertex(new Point(300, 10), "b", "b", null);
				Edge edge = panel.AddEdge(a, b, null);
				RoleLabel role = panel.AddRoleLabelA(edge, "to b", null);
				panel.AddRoleLabelB(edge, "to a", null);
				// Removing the vertex must also remove its edge from the panel and from b's list,
				// and both role labels, so that the spot where a label was hits nothing.
				panel.RemoveVertex(a);
				Assert.Single(panel.GetVertices());
				Assert.Empty(panel.GetEdges());
				Assert.Empty((IList)Gui.Field(b, "edges"));
				Assert.Empty((IList)Gui.Field(panel, "roles"));
				Assert.Null(panel.GetCellForLocation(role.Bounds.X + 1, role.Bounds.Y + 1));
			});
		}

		[Fact]
		public void DropsBetweenTheGraphAndTheBasket()
		{
			Mark(customer, "City = \"Graz\" or City = \"Berlin\"");
			// The folder dialog that the drop opens receives a name and an empty description.
			Mavigator.AnswerTexts("From graph", "");
			Gui.Run(delegate
			{
				// A class dragged from the graph carries its marked objects, the Graz and Berlin
				// customers; the drop point lies off every node, and the new folder lands as the
				// root basket's first child.
				DragEventArgs drop = new DragEventArgs(new DataObject(new TransporterAdClass(customer)), 0, -5000, -5000, DragDropEffects.Copy, DragDropEffects.Copy);
				Gui.Call(Mavigator.Basket, "treeView_DragDrop", null, drop);
			});
			TreeNode folder = Mavigator.BasketTree.Nodes[0].Nodes[0];
			Assert.Equal("From graph", folder.Text);
			Assert.Equal(2, folder.Nodes.Count);

			// The dropped list holds the two basket customers plus one order.
			IList dropped = new ArrayList { ((BasketObject)folder.Nodes[0].Tag).Id, ((BasketObject)folder.Nodes[1].Tag).Id, Mavigator.Objects(frame, "Order", "")[0] };
			Mark(customer, "City = \"Graz\" or City = \"Marseille\"");
			Gui.SetField(form, "activeClass", customer);
			Gui.SetField(form, "activeList", dropped);
			// The marks {Graz, Marseille} intersected with the dropped list leave Ernst Handel.
			// The union then adds the Berlin customer and leaves out the order, and Replace
			// followed by Back restores those two.
			Gui.Run(delegate { Gui.Call(form, "mnuDropIntersection_Click", null, EventArgs.Empty); });
			Assert.Equal(new[] { "Ernst Handel" }, Mavigator.Labels(frame.Database, Mavigator.Marked(customer)));
			Gui.Run(delegate { Gui.Call(form, "mnuDropUnion_Click", null, EventArgs.Empty); });
			Assert.Equal(new[] { "Alfreds Futterkiste", "Ernst Handel" }, Mavigator.Labels(frame.Database, Mavigator.Marked(customer)));
			Gui.Run(delegate { Gui.Call(form, "mnuDropReplace_Click", null, EventArgs.Empty); Gui.Call(form, "Back"); });
			Assert.Equal(new[] { "Alfreds Futterkiste", "Ernst Handel" }, Mavigator.Labels(frame.Database, Mavigator.Marked(customer)));
		}

		[Fact]
		public void SchemeDropDownChangesTheCurrentScheme()
		{
			// zoomed in, the graph is rebuilt without being painted half-filled
			Gui.Run(delegate { graph.SetScale(3f); Gui.Call(form, "mnuVirtualScheme_Click", new MenuItem("Northwind - Customers and Employees"), EventArgs.Empty); });
			// The second scheme has two classes and one association, and queries against it see
			// its Employee class.
			Assert.Equal("Northwind - Customers and Employees", frame.Database.CurrentScheme.Name);
			Assert.Equal(2, graph.GetVertices().Count);
			Assert.Single(graph.GetEdges());
			Assert.Equal("Northwind - Customers and Employees", ((ToolBarButton)Gui.Field(form, "btnCurrentVirtualScheme")).Text);
			Assert.Equal(new[] { "Davolio", "Fuller", "Leverling" }, Mavigator.Labels(frame.Database, Mavigator.Objects(frame, "Employee", "")));
			// Switching back restores the three classes of the default scheme.
			Gui.Run(delegate { Gui.Call(form, "mnuVirtualScheme_Click", new MenuItem("Northwind - Default Virtual Scheme"), EventArgs.Empty); });
			Assert.Equal(3, graph.GetVertices().Count);
		}

		/// <summary>
		/// Each call makes new id instances, so the same value from two calls gives two distinct
		/// objects.
		/// </summary>
		private static ArrayList Ids(params string[] values)
		{
			ArrayList ids = new ArrayList();
			foreach (string value in values)
				ids.Add(new AdOdraUniqueID(value));
			return ids;
		}

		[Fact]
		public void ConditionTextAndSetOperations()
		{
			Gui.Run(delegate
			{
				GraphicalConditionControl control = new GraphicalConditionControl(frame, customer, null);
				Assert.Equal("", control.GetTextCriterion());
				gcPredicate first = (gcPredicate)((gcPredicate)Gui.Field(control, "rootItem")).orItems[0];
				first.SetValue("City", "=", "\"Graz\"");
				Gui.Call(first, "CreateNewPredicate", 2);
				gcPredicate second = (gcPredicate)first.orItems[0];
				// The new sub-predicate is still empty, so the control reports it as the
				// incomplete item.
				Assert.Same(second, control.GetIncompleteItem());
				second.SetValue("Discount", ">", "0.1");
				Gui.Call(second, "CreateNewPredicate", 3);
				((gcPredicate)first.orItems[1]).SetValue("Discount", "<", "0.05");
				// The expected text is first's condition joined by and to an or of its two
				// sub-predicates, with each level wrapped in parentheses.
				Assert.Equal("(((City = \"Graz\") and (((Discount > 0.1)) or ((Discount < 0.05)))))", control.GetTextCriterion());
			});
			// ids are equal by value, as the wrapper gives new instances for the same object
			IList a = Ids("1", "2", "3"), b = Ids("2", "4");
			// With a = {1,2,3} and b = {2,4}, the union without duplicates is 1,2,3,4. With the
			// flag set, b is appended as it stands, keeping 2 twice. The intersection is 2, and a
			// minus b leaves 1 and 3.
			Assert.Equal(Ids("1", "2", "3", "4"), MainFrame.SumTwoSets(a, b, false));
			Assert.Equal(Ids("1", "2", "3", "2", "4"), MainFrame.SumTwoSets(a, b, true));
			Assert.Equal(Ids("2"), MainFrame.IntersectTwoSets(a, b));
			Assert.Equal(Ids("1", "3"), MainFrame.DifferentTwoSets(a, b));
		}
	}
}
