/*
 * Most tests start Mavigator in a fresh copy of its folders and check what a user would see there:
 * the status text, the menu texts, the message boxes recorded by Gui, the basket tree and the
 * per-user files under _UserData. Basket contents are checked across a close and a Restart in the
 * same folders, so the saved file is what carries them over. The undo and basket-loading tests use
 * UndoManager and BasketForm.LoadTree on their own, without a frame.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using com.mt.AbstractDatabase2;
using com.mt.Mavigator;
using com.mt.MtUndoManager;
using com.mt.UndoManager;
using Xunit;

namespace Tests
{
	// Mavigator's start, About, login and basket, driven through MainFrame and its forms.
	public class MavigatorStartTests
	{
		[Fact]
		public void StartShowsTranslatedMenusAndWaits()
		{
			// Before any login the status reads Waiting, and the start must raise no message box.
			MainFrame frame = Mavigator.Start();
			Assert.Equal("Waiting", Mavigator.Status(frame));
			Gui.Run(delegate
			{
				Assert.Equal("&File", ((MenuItem)Gui.Field(frame, "mnuFile")).Text);
				Assert.Equal("Intensional navigation", ((MenuItem)Gui.Field(frame, "mnuViewIntensionalNavigation")).Text);
				Assert.Equal("Basket", ((MenuItem)Gui.Field(frame, "mnuViewBasket")).Text);
				// ProjectObjects must be among the extension engine's method names, which are
				// available right after start.
				Assert.True(frame.ActiveExtensionEngine.MethodsNames.Contains("ProjectObjects"));
			});
			Assert.Empty(Gui.Messages);
		}

		[Fact]
		public void AboutShowsNameVersionAndCopyright()
		{
			MainFrame frame = Mavigator.Start();
			Gui.Run(delegate { Gui.Call(frame, "mnuHelpAbout_Click", null, EventArgs.Empty); });
			Assert.Equal("About: Mavigator V" + MainFrame.Version + "\n" + MainFrame.copyright + "\n" + MainFrame.contactInformation, Gui.Messages[0]);
		}

		[Fact]
		public void OpenCreatesAUserOrWarnsAboutAWrongChoice()
		{
			// Creating ann connects to the default scheme and writes Data_ann.bin at once.
			MainFrame frame = Mavigator.Open("ann", true);
			Assert.Equal("Connected to Northwind", Mavigator.Status(frame));
			Assert.Equal("Main basket", Mavigator.BasketTree.Nodes[0].Text);
			Assert.True(Mavigator.UserDataExists("ann"));
			Assert.Empty(Gui.Messages);

			// bob was never created, so his login only warns, and ann's login then switches to the
			// second scheme.
			Mavigator.Login(frame, LoginForm.SecondScheme, "bob", false);
			Mavigator.Login(frame, LoginForm.SecondScheme, "ann", false);
			Assert.Equal("Northwind - Customers and Employees", frame.Database.CurrentScheme.Name);

			// a failed "New user" login leaves the other user's basket as it was
			string annsFile = Path.Combine(Mavigator.Root, "_UserData", "Data_ann.bin");
			// ann's file is read before the failed attempts, so that it can be compared byte for
			// byte after the close.
			byte[] anns = File.ReadAllBytes(annsFile);
			// bob is created this time and given a Favourites folder; the New user login as ann
			// then fails, because ann exists.
			Mavigator.Login(frame, LoginForm.DefaultScheme, "bob", true);
			Mavigator.AnswerTexts("Favourites", "");
			Gui.Run(delegate { Gui.Call(Mavigator.Basket, "btnCreate_Click", null, EventArgs.Empty); });
			Mavigator.Login(frame, LoginForm.DefaultScheme, "ann", true);
			Assert.Equal(new[] { "Warning: User bob does not exist", "Warning: User ann already exists" }, Gui.Messages.ToArray());
			Gui.Run(delegate { frame.Close(); });
			Assert.Equal(anns, File.ReadAllBytes(annsFile));
			// bob's basket was saved before the other login, and nothing under no name
			Assert.Contains("Favourites", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(Mavigator.Root, "_UserData", "Data_bob.bin"))));
			Assert.False(Mavigator.UserDataExists(""));
		}

		[Fact]
		public void BasketFoldersObjectsAndCommentsAreSavedOnCloseAndRestored()
		{
			MainFrame frame = Mavigator.Open("carl", true);
			IList customers = Mavigator.Objects(frame, "Customer", "");
			Gui.Run(delegate
			{
				BasketForm basket = Mavigator.Basket;
				TreeView tree = Mavigator.BasketTree;
				TreeNode root = tree.Nodes[0];
				// Each AnswerTexts call answers the very next dialog, name first and description
				// second, so it has to come right before the call that opens that dialog.
				Mavigator.AnswerTexts("Favourites", "to call");
				Gui.Call(basket, "btnCreate_Click", null, EventArgs.Empty);
				Mavigator.AnswerTexts("Others", "");
				TreeNode others = (TreeNode)Gui.Call(basket, "CreateBasket", root);
				Mavigator.AnswerTexts("Rest", "");
				TreeNode rest = (TreeNode)Gui.Call(basket, "CreateBasket", root);
				TreeNode favourites = root.Nodes[0];
				Mavigator.AnswerTexts("Best", "best customers");
				Gui.Call(basket, "EditBasket", favourites);
				Assert.Equal("Best", favourites.Text);
				Assert.Equal("best customers", ((BasketFolder)favourites.Tag).Description);

				Gui.Call(basket, "AddObjectsToBasket", new ArrayList { customers[0], customers[1] }, favourites);
				Gui.Call(basket, "AddObjectsToBasket", new ArrayList { customers[1], customers[2] }, others);
				// favourites holds customers 0 and 1, and others holds 1 and 2. The intersection
				// into others leaves 1, the sum gives 0 and 1, and others minus favourites empties
				// it.
				Gui.Call(basket, "PerformIntersectionOfBasket", favourites, others, others);
				Assert.Single(others.Nodes);
				Gui.Call(basket, "PerformSumOfBasket", favourites, others, others);
				Assert.Equal(2, others.Nodes.Count);
				Gui.Call(basket, "PerformDifferenceOfBasket", others, favourites, others);
				Assert.Empty(others.Nodes);
				// Removing Rest leaves three folders under the root to check after the restart.
				Gui.Call(basket, "RemoveBasketItem", rest);
				// a second folder of the same name, and a name with the path separator in it
				Mavigator.AnswerTexts("Best", "");
				TreeNode second = (TreeNode)Gui.Call(basket, "CreateBasket", root);
				Mavigator.AnswerTexts("A\\B", "");
				TreeNode slashed = (TreeNode)Gui.Call(basket, "CreateBasket", second);
				Gui.Call(basket, "AddObjectsToBasket", new ArrayList { customers[3] }, second);
				Gui.Call(basket, "AddObjectsToBasket", new ArrayList { customers[2] }, slashed);

				// The comment dialog acts on the selected node, the first object in Best.
				tree.SelectedNode = favourites.Nodes[0];
				Gui.OnDialog(delegate (Form dialog) { ((TextEditForm)dialog).Controls[0].Text = "call on Monday"; dialog.DialogResult = DialogResult.OK; });
				Gui.Call(basket, "mnuBasketObjectEditComment_Click", null, EventArgs.Empty);
				// Closing the frame saves carl's basket, and a restart with a plain login must
				// read it back.
				frame.Close();
			});

			MainFrame again = Mavigator.Restart();
			Mavigator.Login(again, LoginForm.DefaultScheme, "carl", false);
			Gui.Run(delegate
			{
				TreeNode root = Mavigator.BasketTree.Nodes[0];
				// The folder order, the duplicate name Best, the backslash in A\B and the comment
				// all survive the round trip.
				Assert.Equal(new[] { "Best", "Others", "Best" }, new[] { root.Nodes[0].Text, root.Nodes[1].Text, root.Nodes[2].Text });
				Assert.Equal(2, root.Nodes[0].Nodes.Count);
				Assert.Equal(2, root.Nodes[2].Nodes.Count);
				Assert.Equal("A\\B", root.Nodes[2].Nodes[0].Text);
				Assert.Single(root.Nodes[2].Nodes[0].Nodes);
				BasketObject first = (BasketObject)root.Nodes[0].Nodes[0].Tag;
				Assert.Equal(customers[0], first.Id);
				Assert.Equal("call on Monday", first.Comment);
			});
		}
	
		[Fact]
		public void UndoHistoryIsLinearAndANewStepDropsTheRedoTail()
		{
			IUndoManager history = new UndoManager();
			Assert.False(history.CanUndo());
			Assert.Null(history.GetCurrentUndoItem());
			AdClass customer = new com.mt.AbstractDatabase2.OdraWrapper.AdOdraClass("Customer");
			IList one = new ArrayList { "1" }, two = new ArrayList { "2" }, three = new ArrayList { "3" };
			foreach (IList ids in new[] { one, two })
			{
				// Each step is recorded before UserObject changes, so undoing a step restores the
				// previous value: undoing two gives one, and undoing one gives null.
				history.AddEdit(new IntensionalNavigationStep("mark", customer, ids, "marked"));
				customer.UserObject = ids;
			}
			history.Undo();
			Assert.Same(one, customer.UserObject);
			Assert.True(history.CanRedo());
			Assert.Equal(0, history.GetCurrentIndex());
			history.Undo();
			Assert.Null(customer.UserObject);
			Assert.False(history.CanUndo());
			history.Redo();
			Assert.Same(one, customer.UserObject);
			// A new step after a Redo drops the undone second step, which leaves two items and
			// nothing to redo.
			history.AddEdit(new IntensionalNavigationStep("mark", customer, three, "marked"));
			customer.UserObject = three;
			Assert.False(history.CanRedo());
			Assert.Equal(2, history.GetItems().Count);
			Assert.Equal("marked", history.GetCurrentUndoItem().GetDescription());
		}

		[Fact]
		public void BasketLoadRefusesTypesFromOtherAssemblies()
		{
			// The stream follows the basket's shape, a list of node tables, but its tag is a
			// StringBuilder, and LoadTree must throw an error that names that type.
			MemoryStream stream = new MemoryStream();
			Hashtable node = new Hashtable();
			node["Tag"] = new System.Text.StringBuilder("x");
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new ArrayList { node });
			stream.Position = 0;
			Exception e = Assert.ThrowsAny<Exception>(delegate { BasketForm.LoadTree(new TreeView(), stream); });
			Assert.Contains("Type not allowed in a basket: System.Text.StringBuilder", e.Message);
		}
	}
}
