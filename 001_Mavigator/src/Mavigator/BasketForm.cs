/*
 * Shows a tree of baskets. The root basket folder holds nested folders and object entries, and
 * each node's Tag carries the BasketItem behind it. Objects enter by drag and drop of transporter
 * objects or through AddObjectToMainBasket. Their labels come from mainFrame.Database, and their
 * icons come from a class-id-to-image-index map built in the constructor. Nodes can be moved
 * between folders, combined with set operations from the context menu, or handed to active
 * extensions. SaveTree flattens the tree in pre-order into hashtables for BinaryFormatter, and
 * LoadTree rebuilds it by matching each entry's parent path, with a binder that limits which types
 * may be read.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using com.mt.AbstractDatabase2;

using TreeViewMS;


namespace com.mt.Mavigator
{
	public partial class BasketForm : Form
	{
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Button btnCreate;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Panel pnlTree;
		private TreeViewMS.TreeViewMS treeView;
		private System.Windows.Forms.ImageList imageList;
		/// <summary>
		/// Maps each class UniqueID to its position in imageList. Position 0 holds the basket icon,
		/// so classes start at 1; for example, the third class in MetaData.Classes gets index 3.
		/// </summary>
		private Hashtable idClassToImageIndex;
		private MainFrame mainFrame;
		private ToolTip toolTip;
		/// <summary>
		/// Drag state shared by the mouse handlers: MouseMove starts a drag only while both this
		/// and dragBoxFromMouseDown are set, and MouseUp clears both.
		/// </summary>
		private TreeNode dragNode = null;
		private Rectangle dragBoxFromMouseDown;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds the image list before LoadItems runs, because the root node and later object
		/// nodes refer to image indexes by number.
		/// </summary>
		public BasketForm(string title, MainFrame mainFrame)
		{
			InitializeComponent();
			toolTip = new ToolTip();

			this.mainFrame = mainFrame;

			this.Text = title;
			btnCreate.Text = MainFrame.GetString("BasketForm.Create");
			btnDelete.Text = MainFrame.GetString("BasketForm.Delete");

			treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
			treeView.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_DragOver);
			treeView.AllowDrop = true;
			treeView.MouseDown += new MouseEventHandler(treeView_MouseDown);
			treeView.MouseMove += new MouseEventHandler(this.treeView_MouseMove);
			treeView.MouseUp += new MouseEventHandler(this.treeView_MouseUp);
			treeView.KeyUp += new KeyEventHandler(this.treeView_KeyUp);

			imageList = new ImageList();
			imageList.ImageSize = new Size(20, 20);
			imageList.TransparentColor = Color.White;
			idClassToImageIndex = new Hashtable();

			// The order of MetaData.Classes decides each class's image index.
			IList classes = mainFrame.Database.MetaData.Classes;
			int index = 0;

			Image image;
			// Copying the file image into a new Bitmap lets the using block release the file,
			// which Image.FromFile would otherwise keep open for the image's lifetime.
			using (Image file = Image.FromFile(MainFrame.GeneralDataPath + @"basket.gif"))
				image = new Bitmap(file);
			imageList.Images.Add(image);
			index = 1;

			foreach(AdClass adClass in classes)
			{
				image = adClass.Icon;
				imageList.Images.Add(image);
				// Hashtable.Add throws ArgumentException if two classes share a UniqueID.
				idClassToImageIndex.Add(adClass.UniqueID, index);
				index++;
			}

			treeView.ImageList = imageList;

			LoadItems();
		}

		/// <summary>
		/// Resets the tree to one root folder. Code elsewhere relies on treeView.Nodes[0] being
		/// this root: drops onto empty space, CreateBasket with no selection, and the new-basket
		/// set operations all use it.
		/// </summary>
		protected void LoadItems()
		{
			treeView.Nodes.Clear();

			TreeNode treeNode = new TreeNode();

			BasketFolder basketFolder = 
				new BasketFolder(treeNode, 
							MainFrame.GetString("BasketForm.MainBasket"), 
							MainFrame.GetString("BasketForm.MainBasketDescription"));
			treeNode.Tag = basketFolder;
			treeNode.Text = basketFolder.ToString();
			treeNode.ImageIndex = 0;
			treeNode.SelectedImageIndex = 0;
			
			treeView.Nodes.Add(treeNode);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlMain = new System.Windows.Forms.Panel();
			this.pnlTree = new System.Windows.Forms.Panel();
			this.treeView = new TreeViewMS.TreeViewMS();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnCreate = new System.Windows.Forms.Button();
			this.pnlMain.SuspendLayout();
			this.pnlTree.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.pnlTree);
			this.pnlMain.Controls.Add(this.pnlButtons);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(296, 638);
			this.pnlMain.TabIndex = 0;
			// 
			// pnlTree
			// 
			this.pnlTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTree.Controls.Add(this.treeView);
			this.pnlTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlTree.Location = new System.Drawing.Point(0, 0);
			this.pnlTree.Name = "pnlTree";
			this.pnlTree.Size = new System.Drawing.Size(296, 566);
			this.pnlTree.TabIndex = 1;
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.ImageIndex = -1;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.SelectedImageIndex = -1;
			this.treeView.Size = new System.Drawing.Size(292, 562);
			this.treeView.TabIndex = 0;
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.btnDelete);
			this.pnlButtons.Controls.Add(this.btnCreate);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 566);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(296, 72);
			this.pnlButtons.TabIndex = 0;
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDelete.Location = new System.Drawing.Point(16, 40);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(264, 23);
			this.btnDelete.TabIndex = 1;
			this.btnDelete.Text = "button1";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnCreate
			// 
			this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCreate.Location = new System.Drawing.Point(16, 8);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new System.Drawing.Size(264, 23);
			this.btnCreate.TabIndex = 0;
			this.btnCreate.Text = "button1";
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// BasketForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 638);
			this.Controls.Add(this.pnlMain);
			this.Name = "BasketForm";
			this.Text = "BasketForm";
			this.pnlMain.ResumeLayout(false);
			this.pnlTree.ResumeLayout(false);
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Updates the tooltip for the node under the pointer and may start an internal drag. Each
		/// node is expected to carry a BasketItem in Tag, because the cast and the ToolTip read
		/// assume one.
		/// </summary>
		private void treeView_MouseMove(object sender, MouseEventArgs e) 
		{
			TreeNode node = treeView.GetNodeAt(e.X, e.Y);
			if(node != null) 
			{
				BasketItem basketItem = (BasketItem)node.Tag;
				this.toolTip.SetToolTip(treeView, basketItem.ToolTip);
			} 
			else 
			{
				this.toolTip.SetToolTip(treeView, null);
			}

			// A drag begins only while the left button is held, a node and drag box were recorded,
			// and the pointer has left that box, so small jitters after a click do not start one.
			if (e.Button == MouseButtons.Left && 
				dragBoxFromMouseDown != Rectangle.Empty &&
				!dragBoxFromMouseDown.Contains(e.X, e.Y) &&
				dragNode != null) 
			{
				// An object node contributes its own id. A folder contributes the ids of every
				// object below it at any depth, without duplicates.
				ArrayList list = new ArrayList();
				if(dragNode.Tag is BasketObject) 
				{
					list.Add(((BasketObject)dragNode.Tag).Id);
				}
                else 
				{
					if(dragNode.Tag is BasketFolder) 
					{
						AddObjectsToList(dragNode, list, false);
						Trace.WriteLine("List: " + list.Count.ToString());
					}
				}
				// The transporter carries the node as well as the ids. A drop on this tree uses
				// only the node, to move or clone it. DoDragDrop returns only when the drag ends.
				TransporterAdUniqueIDs transporter = new TransporterAdUniqueIDs(list, dragNode);
				treeView.DoDragDrop(transporter, DragDropEffects.Move | DragDropEffects.Copy);
			}
		}
		
		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			TreeNode node = treeView.SelectedNode;
			CreateBasket(node);
		}

		/// <summary>
		/// Adds a child folder under node, or under the root when node is null, after the user
		/// fills in the dialog. It returns the new node, or null when node is not a folder or the
		/// dialog is not confirmed. Callers treat null as a signal to abort.
		/// </summary>
		protected TreeNode CreateBasket(TreeNode node)
		{
			if(node == null)   node = treeView.Nodes[0];
			
			if(!(node.Tag is BasketFolder)) 
			{
				MainFrame.ShowWarning(MainFrame.GetString("BasketForm.SelectBasketWarning"));
				return null;
			}

			BasketFolderForm basketFolderForm = new BasketFolderForm(mainFrame, MainFrame.GetString("BasketForm.CreateBasket"),"", "");
			DialogResult result = basketFolderForm.ShowDialog();
			if(result == DialogResult.OK) 
			{
				TreeNode childNode = new TreeNode(basketFolderForm.BasketName);
				childNode.ImageIndex = 0;
				childNode.SelectedImageIndex = 0;
				BasketFolder basketFolder = new BasketFolder(childNode, basketFolderForm.BasketName, basketFolderForm.BasketDescription);
				childNode.Tag = basketFolder;
				node.Nodes.Add(childNode);
				childNode.Expand();
				childNode.EnsureVisible();
				return childNode;
			}
			return null;
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			TreeNode node = treeView.SelectedNode;
			RemoveBasketItem(node);
		}

		public void SaveBasket(Stream stream)
		{
			BasketForm.SaveTree(treeView, stream);
		}

		public void LoadBasket(Stream stream)
		{
			BasketForm.LoadTree(treeView, stream);
		}

		/// <summary>
		/// The root can never be removed. Folders and objects need confirmation first, and a node
		/// with any other Tag is removed without asking. Removing a folder takes its whole subtree
		/// with it.
		/// </summary>
		protected void RemoveBasketItem(TreeNode node)
		{
			if(node == null)
			{
				MainFrame.ShowWarning(MainFrame.GetString("BasketForm.NoBasketItemSelected"));
				return;
			}
			if(node.Parent != null) 
			{
				if(node.Tag is BasketFolder) 
				{
					if(MainFrame.ShowConfirm(MainFrame.GetString("BasketForm.ConfirmDeletingBasket", 
							((BasketFolder)node.Tag).ToString())) == DialogResult.No) 	return;
				} 
				else
				{
					if(node.Tag is BasketObject) 
					{
						if(MainFrame.ShowConfirm(MainFrame.GetString("BasketForm.ConfirmDeletingObject", 
							((BasketObject)node.Tag).ToString())) == DialogResult.No) 	return;
					}
				}
				int index = node.Parent.Nodes.IndexOf(node);
				node.Parent.Nodes.RemoveAt(index);
			}
			else
			{
				MainFrame.ShowWarning(MainFrame.GetString("BasketForm.RootCanNotBeRemoved"));
			}
		}

		/// <summary>
		/// Sets the drop effect for three transporter kinds. A class or a single object may be
		/// copied onto a folder, or onto empty space, which means the root. Ids dragged from this
		/// tree may only move onto a folder node, and over empty space their effect is left as it
		/// was. Exceptions are only traced.
		/// </summary>
		private void treeView_DragOver(object sender, DragEventArgs e)
		{
			try
			{
				if (e.Data.GetDataPresent(typeof(TransporterAdClass))) 
				{
					// DragEventArgs gives screen coordinates, so they are converted to tree client
					// coordinates before the hit test.
					Point clientPoint = treeView.PointToClient(new Point(e.X, e.Y) );
					TreeNode targetNode = treeView.GetNodeAt(clientPoint);

					if(targetNode != null) 
					{
						if(targetNode.Tag is BasketFolder)  
						{
							mainFrame.Status = MainFrame.GetString("BasketForm.AddToBasket", targetNode.Text);
							// Expanding the folder under the pointer opens its subfolders as drop
							// targets while the drag continues.
							targetNode.Expand();
							treeView.SelectedNode = targetNode;
							e.Effect = DragDropEffects.Copy;
						}
						else 
						{
							e.Effect = DragDropEffects.None;
							mainFrame.Status = MainFrame.GetString("BasketForm.ChooseBasket");
						}
					} 
					else 
					{
						e.Effect = DragDropEffects.Copy;
						mainFrame.Status = MainFrame.GetString("BasketForm.AddToTheMainBasket");
					}
				} 
				else
				{
					if (e.Data.GetDataPresent(typeof(TransporterAdUniqueIDs))) 
					{
						Point clientPoint = treeView.PointToClient(new Point(e.X, e.Y) );
						TreeNode targetNode = treeView.GetNodeAt(clientPoint);
						if(targetNode != null) 
						{
							if(targetNode.Tag is BasketFolder)  
							{
								treeView.SelectedNode = targetNode;
								e.Effect = DragDropEffects.Move;
							}
							else 
							{
								e.Effect = DragDropEffects.None;
							}
						} 
					} 
					else
					{
						if (e.Data.GetDataPresent(typeof(TransporterAdUniqueID))) 
						{
							Point clientPoint = treeView.PointToClient(new Point(e.X, e.Y) );
							TreeNode targetNode = treeView.GetNodeAt(clientPoint);
							if(targetNode != null) 
							{
								if(targetNode.Tag is BasketFolder)  
								{
									mainFrame.Status = MainFrame.GetString("BasketForm.AddToBasket", targetNode.Text);
									targetNode.Expand();
									treeView.SelectedNode = targetNode;
									e.Effect = DragDropEffects.Copy;
								}
								else 
								{
									e.Effect = DragDropEffects.None;
									mainFrame.Status = MainFrame.GetString("BasketForm.ChooseBasket");
								}
							} 
							else 
							{
								e.Effect = DragDropEffects.Copy;
								mainFrame.Status = MainFrame.GetString("BasketForm.AddToTheMainBasket");
							}
						}
						else
						{
							e.Effect = DragDropEffects.None;
							mainFrame.Status = MainFrame.GetString("BasketForm.ChooseBasket");
						}
					}
				} 
			} 
			catch(Exception ex) 
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Resolves object id to class id through the database, then class id to image index. It
		/// returns -1 when either lookup fails, and callers then leave the node's default image in
		/// place.
		/// </summary>
		private int getIconIndexForObjectID(AdUniqueID objectID) 
		{
			AdUniqueID classId = mainFrame.Database.GetClassID(objectID);
			if(classId != null) 
			{
				object intValue = idClassToImageIndex[classId];
				if(intValue != null) 
				{
					return (int) intValue;
				}
			}
			return -1;
		}

		/// <summary>
		/// Carries out a drop. A class drop creates a new sub-basket under the target and fills it
		/// with the class's marked objects. A single-object drop adds one entry. A drop from this
		/// tree moves or clones the dragged node.
		/// </summary>
		private void treeView_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(TransporterAdClass))) 
			{
				Point clientPoint = treeView.PointToClient(new Point(e.X, e.Y) );
				TreeNode targetNode = treeView.GetNodeAt(clientPoint);
				if(targetNode == null) 
				{
					targetNode = treeView.Nodes[0];
				}			

				if(targetNode.Tag is BasketFolder) 
				{
					TransporterAdClass transporter = (TransporterAdClass)e.Data.GetData(typeof(TransporterAdClass));
					AdClass abstractClassID  = transporter.theClass;
					// UserObject is expected to be an IList of the ids of the marked objects of
					// the class.
					IList IDs = (IList) abstractClassID.UserObject;
					if(IDs == null || IDs.Count < 1) 
					{
						string warning = MainFrame.GetString("BasketForm.NoMarkedObjects", abstractClassID.Label);
						mainFrame.Status = warning;
						MainFrame.ShowWarning(warning);
						return;
					} 
					// A cancelled dialog aborts the whole drop, so no objects are added.
					TreeNode newBasketNode = CreateBasket(targetNode);
					if(newBasketNode == null)
					{
						string cancel = MainFrame.GetString("BasketForm.AddingCanceled");
						mainFrame.Status = cancel;
						return;
					}
					// The count reported is the number of labels the database returned, which can
					// differ from IDs.Count.
					int i = AddObjectsToBasket(IDs, newBasketNode);
					treeView.Update();
					newBasketNode.Expand();
					newBasketNode.EnsureVisible();
					mainFrame.Status = MainFrame.GetString("BasketForm.ObjectsAdded", "" + i);
				} 
				else 
				{
					mainFrame.Status = MainFrame.GetString("BasketForm.ChooseBasket");
				}
			}
			else
			{
				if (e.Data.GetDataPresent(typeof(TransporterAdUniqueID))) 
				{
					Point clientPoint = treeView.PointToClient(new Point(e.X, e.Y) );
					TreeNode targetNode = treeView.GetNodeAt(clientPoint);
					if(targetNode == null) 
						{
						targetNode = treeView.Nodes[0];
					}			

					if(targetNode.Tag is BasketFolder) 
					{
						TransporterAdUniqueID transporter = (TransporterAdUniqueID)e.Data.GetData(typeof(TransporterAdUniqueID));
						AddObjectToBasket(transporter.objectID, targetNode);
						targetNode.Expand();
						targetNode.EnsureVisible();
						mainFrame.Status = MainFrame.GetString("BasketForm.ObjectsAdded", "" + 1);
					} 
					else 
					{
						mainFrame.Status = MainFrame.GetString("BasketForm.ChooseBasket");
					}
				} 
				else
				{
					if (e.Data.GetDataPresent(typeof(TransporterAdUniqueIDs))) 
					{
						Point clientPoint = treeView.PointToClient(new Point(e.X, e.Y) );
						TreeNode targetNode = treeView.GetNodeAt(clientPoint);
						TreeNode sourceNode = ((TransporterAdUniqueIDs)e.Data.GetData(typeof(TransporterAdUniqueIDs))).treeNode;
						
						// Rejects a drop on empty space, on the dragged node itself, or on any of
						// its descendants, since moving a node under itself would detach the
						// subtree from the tree.
						if(targetNode != null && !sourceNode.Equals(targetNode) && (!ContainsNode(sourceNode, targetNode)))
						{
							if (targetNode.Tag is BasketFolder)  
							{
								// The effect is the last one set by DragOver. Move reattaches the
								// same node object, so its Tag and children travel with it, while
								// Copy adds a clone.
								if(e.Effect == DragDropEffects.Move) 
								{
									sourceNode.Remove();
									targetNode.Nodes.Add(sourceNode);
								}
								else
								{
									if(e.Effect == DragDropEffects.Copy) 
									{
										targetNode.Nodes.Add((TreeNode)sourceNode.Clone());
									}
								}
								targetNode.Expand();
							}
						}
						// The status line is reset to the choose-basket prompt whether or not the
						// drop changed anything.
						mainFrame.Status = MainFrame.GetString("BasketForm.ChooseBasket");
					}
				}
			}
		}

		/// <summary>
		/// Public entry point that files an object directly under the root basket.
		/// </summary>
		public void AddObjectToMainBasket(AdUniqueID idObject) 
		{
			TreeNode targetNode = treeView.Nodes[0];
			AddObjectToBasket(idObject, targetNode);
		}

		/// <summary>
		/// Wraps the single id in a list to reuse GetLabels and takes the first label. The node
		/// stores label.Id rather than idObject.
		/// </summary>
		protected void AddObjectToBasket(AdUniqueID idObject, TreeNode basketNode) 
		{
			IList ids = new ArrayList();
			ids.Add(idObject);
			IList labels = mainFrame.Database.GetLabels(ids);
			AdLabel label = (AdLabel) labels[0];
			TreeNode newNode = new TreeNode(label.Label);
			BasketObject basketObject = new BasketObject(newNode, label.Id, label.Label, null);
			int imgIndex = getIconIndexForObjectID(label.Id);
			if(imgIndex != -1) 
			{
				newNode.ImageIndex = imgIndex;
				newNode.SelectedImageIndex = imgIndex;
			}
			newNode.Tag = basketObject;

			basketNode.Nodes.Add(newNode);
		}

		/// <summary>
		/// BeginUpdate and EndUpdate suppress redrawing while many nodes are added. The method
		/// returns the number of labels added.
		/// </summary>
		protected int AddObjectsToBasket(IList IDs, TreeNode basketNode) 
		{
			treeView.BeginUpdate();
			IList labels = mainFrame.Database.GetLabels(IDs);
			foreach(AdLabel label in labels)
			{
				TreeNode newNode = new TreeNode(label.Label);
				BasketObject basketObject = new BasketObject(newNode, label.Id, label.Label, null);
				int imgIndex = getIconIndexForObjectID(label.Id);
				if(imgIndex != -1) 
				{
					newNode.ImageIndex = imgIndex;
					newNode.SelectedImageIndex = imgIndex;
				}
				newNode.Tag = basketObject;
				basketNode.Nodes.Add(newNode);
			}
			treeView.EndUpdate();
			return labels.Count;
		}

		/// <summary>
		/// Returns true when node1 is a proper ancestor of node2, walking up from node2. With
		/// root&gt;A&gt;B, ContainsNode(A,B) is true at the first step. ContainsNode(B,A) reaches
		/// the root, whose Parent is null, and returns false.
		/// </summary>
		private bool ContainsNode(TreeNode node1, TreeNode node2)
		{
			if (node2.Parent == null) return false;
			if (node2.Parent.Equals(node1)) return true;
			return ContainsNode(node1, node2.Parent);
		}

		/// <summary>
		/// Delete acts on the selected node through the same path as the Delete button.
		/// </summary>
		private void treeView_KeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete) 
			{
				this.btnDelete_Click(sender, null);
			}
		}

		/// <summary>
		/// Closing only hides the form, so the basket tree persists between showings.
		/// base.OnClosing runs first so that Closing subscribers still get the event.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
			Hide();
			e.Cancel = true;
		}

		#region Metoda staticka pre ukladanie objektov
		/// <summary>
		/// Walks the top-level nodes in order and flattens each subtree in pre-order into nodeList,
		/// then serializes the whole list at once. Every Tag must be serializable by
		/// BinaryFormatter.
		/// </summary>
		public static void SaveTree(TreeView tree, Stream stream)
		{
			// vytvorim ArrayList, do ktoreho budem ukladat nody
			ArrayList nodeList = new ArrayList();
			Trace.WriteLine("Saving tree...");
			Trace.Indent();
			foreach(TreeNode node in tree.Nodes)
			{
				Trace.WriteLine("Processing node: " + node.Text);
				saveNode(node, nodeList);
			}
			// vytvorim BinaryFormatter a ulozim zoraidenu strukturu
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, nodeList);
			Trace.Unindent();
			Trace.WriteLine("Saving tree...done");
		}

		/// <summary>
		/// Records a node before its children. This ordering lets LoadTree find each parent already
		/// rebuilt when it reaches the child.
		/// </summary>
		private static void saveNode(TreeNode tn, ArrayList al)
		{
			Trace.Indent();
			Hashtable htNode = new Hashtable();
			htNode.Add("Tag", tn.Tag);
			htNode.Add("Text", tn.Text);
			// FullPath joins the Text of every ancestor with the tree's PathSeparator. It is the
			// only link to the parent that survives saving.
			htNode.Add("FullPath", tn.FullPath);
			htNode.Add("SelectedImageIndex", tn.SelectedImageIndex);
			htNode.Add("ImageIndex", tn.ImageIndex);
			al.Add(htNode);

			Trace.WriteLine("Saving node: " + tn.Text);
			foreach(TreeNode node in tn.Nodes) 
				saveNode(node, al);
			Trace.Unindent();
		}
		#endregion

		#region Metoda statická pre načítavanie objektov
		/// <summary>
		/// Rebuilds the tree from the flat list in saved order. Each node is created, its image
		/// indexes are restored, and it is attached under the node whose FullPath equals its own
		/// path minus its last segment.
		/// </summary>
		public static void LoadTree(TreeView tree, Stream stream)
		{
			Trace.WriteLine("Loading tree...");
			Trace.Indent();
		
			// vytvorim BinaryFormatter a nacitam zoraidenu strukturu
			BinaryFormatter formatter = new BinaryFormatter();
			// The binder is installed before Deserialize, so every type named in the stream is
			// checked while it is read.
			formatter.Binder = new BasketBinder();
			ArrayList lst = formatter.Deserialize(stream) as ArrayList;
			tree.Nodes.Clear();
			foreach(object obj in lst) 
			{
				Hashtable htNode = obj as Hashtable;
				TreeNode myNode = new TreeNode(htNode["Text"].ToString());
				Trace.WriteLine("Loading node: " + myNode.Text + "...");
				myNode.Tag = htNode["Tag"];
				myNode.ImageIndex = Convert.ToInt32(htNode["ImageIndex"].ToString());
				myNode.SelectedImageIndex = Convert.ToInt32(htNode["SelectedImageIndex"].ToString());
				// Points the restored BasketItem back at its new tree node.
				if(myNode.Tag is BasketItem) 
				{
					((BasketItem)myNode.Tag).Node = myNode;
					Trace.WriteLine("Setting tree node...done");
				}

				// vysekam cestu k otcovi
				string path = htNode["FullPath"].ToString();
				// A path with more than one segment means the node is not top level.
				string[] parts = path.Split(tree.PathSeparator.ToCharArray());
				if(parts.Length > 1)
				{
					TreeNode parentNode = null;
					TreeNodeCollection nodes = tree.Nodes;
					// The parent path is the full path without the separator and the node's own
					// text. For example, "Main\Fruit\Apple" with separator "\" has length 16; 16 -
					// 5 - 1 = 10 gives "Main\Fruit".
					searchNode(path.Substring(0, path.Length - myNode.Text.Length - tree.PathSeparator.Length), ref parentNode, nodes);
					// If no node has the parent path, the entry is not added to the tree.
					if(parentNode != null)
						parentNode.Nodes.Add(myNode);
				}
				else 
				{
					tree.Nodes.Add(myNode);
				}
			}

			Trace.Unindent();
			Trace.WriteLine("Loading tree...done");
		}

		/// <summary>
		/// Depth-first search over the nodes rebuilt so far. It does not descend into a matching
		/// node, because every descendant's path is longer than the parent path. Each load
		/// therefore scans the current tree once per nested entry.
		/// </summary>
		private static void searchNode(string parentPath, ref TreeNode parentNode, TreeNodeCollection nodes)
		{
			Trace.WriteLine("Searching for nodes...");
			Trace.Indent();
			foreach(TreeNode node in nodes)
			{
				Trace.WriteLine("Node: " + node + "...");
				// the parent is the last node found on the parent's path (a parent is saved before
				// its children, and names may repeat), so the search goes on
				if(node.FullPath.Equals(parentPath))
				{
					Trace.WriteLine("Node: " + node.Text + " found");
					parentNode = node;
				}
				else
				{
					searchNode(parentPath, ref parentNode, node.Nodes);
				}
			}
			Trace.Unindent();
			Trace.WriteLine("Searching for nodes...done");
		}

		/// <summary>
		/// Resolves each type named in the stream and throws SerializationException when the name
		/// cannot be resolved or the type is not allowed, which aborts Deserialize.
		/// </summary>
		private sealed class BasketBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if(type == null || !IsAllowed(type))
					throw new SerializationException("Type not allowed in a basket: " + typeName);
				return type;
			}

			/// <summary>
			/// Arrays are judged by their element type. Generic types are judged by every type
			/// argument and then by their definition. Primitives, enums, object, string and a few
			/// value types pass. System.Collections types pass only from the assembly that defines
			/// object, and anything else passes only from the assemblies of BasketItem or
			/// AdUniqueID. For example, Hashtable passes, and List&lt;AdUniqueID&gt; passes when
			/// List&lt;&gt; comes from object's assembly.
			/// </summary>
			private static bool IsAllowed(Type type)
			{
				if(type.IsArray) return IsAllowed(type.GetElementType());
				if(type.IsGenericType)
				{
					foreach(Type argument in type.GetGenericArguments())
						if(!IsAllowed(argument)) return false;
					type = type.GetGenericTypeDefinition();
				}
				if(type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) ||
					type == typeof(DateTime) || type == typeof(decimal) || type == typeof(Guid) || type == typeof(TimeSpan))
					return true;
				if(type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic")
					return type.Assembly == typeof(object).Assembly;
				return type.Assembly == typeof(BasketItem).Assembly || type.Assembly == typeof(AdUniqueID).Assembly;
			}
		}

		#endregion 

		/// <summary>
		/// Clears the drag state on every button release. A right click on a node also selects that
		/// node and opens its menu at the click point, in tree client coordinates.
		/// </summary>
		private void treeView_MouseUp(object sender, MouseEventArgs e)
		{
			Point treeviewPoint = new Point(e.X, e.Y);
			dragBoxFromMouseDown = Rectangle.Empty;
			dragNode = null;
			TreeNode sourceNode = treeView.GetNodeAt(treeviewPoint);
			if (sourceNode != null && e.Button == MouseButtons.Right)
			{
				treeView.SelectedNode = sourceNode;
				CreateMenuForNode(sourceNode, treeviewPoint);
				return;
			}
		}

		/// <summary>
		/// Builds the menu from the node's Tag and the current multi-selection. One selected folder
		/// gets edit plus a submenu of active extension methods. Two selected folders get the set
		/// operations. An object drops any multi-selection and gets comment editing plus the object
		/// items supplied by mainFrame. Any other folder selection shows an empty menu.
		/// </summary>
		private void CreateMenuForNode(TreeNode node, Point point) 
		{
			ContextMenu contextMenu = new ContextMenu();
			if(node.Tag is BasketFolder) 
			{
				if(treeView.SelectedNodes.Count == 1) 
				{
					MenuItem mnuEdit = new MenuItem(MainFrame.GetString("BasketFolder.MenuBasketFolderEdit"));
					mnuEdit.Click += new EventHandler(mnuBasketFolderEdit_Click);
					contextMenu.MenuItems.Add(mnuEdit);

					MenuItem mnuActiveE = new MenuItem(MainFrame.GetString("IntentionalNavigation.mnuMarkedObjectsActiveE"));
					contextMenu.MenuItems.Add(mnuActiveE);

					foreach(string actExtName in mainFrame.ActiveExtensionEngine.MethodsNames) 
					{
						MenuItem item = new MenuItem(actExtName);
						item.Click += new EventHandler(this.mnuBasketFolderActiveExtensions_Click);
						mnuActiveE.MenuItems.Add(item);
					}
				} 
				else 
				{
					if(treeView.SelectedNodes.Count == 2)
					{
						if(((TreeNode)treeView.SelectedNodes[0]).Tag is BasketFolder &&
							((TreeNode)treeView.SelectedNodes[1]).Tag is BasketFolder)  
						{
							TreeNode nodeSource = node;
							TreeNode nodeTarget;
							if(treeView.SelectedNodes[0] == node) nodeTarget = (TreeNode)treeView.SelectedNodes[1];
							else nodeTarget = (TreeNode)treeView.SelectedNodes[0];
							// Reorders the selection so index 1 is always the right-clicked node.
							// For example, selecting Fruit and then right-clicking Veg gives
							// [Fruit, Veg] and the labels "Veg = Veg + Fruit". The operation
							// handlers rely on this order.
							treeView.SelectedNodes[0] = nodeTarget;
							treeView.SelectedNodes[1] = nodeSource;
							string item = "" + nodeSource.Text + " = " + nodeSource.Text + " + " + nodeTarget.Text ;
							contextMenu.MenuItems.Add(item, new EventHandler(this.mnuBasketFolderSum_Click));
							item = "" + nodeSource.Text + " = " + nodeSource.Text + " && " + nodeTarget.Text ;
							contextMenu.MenuItems.Add(item, new EventHandler(this.mnuBasketFolderAnd_Click));
							item = "" + nodeSource.Text + " = " + nodeSource.Text + " / " + nodeTarget.Text ;
							contextMenu.MenuItems.Add(item, new EventHandler(this.mnuBasketFolderDif_Click));
							contextMenu.MenuItems.Add("-");
							item = "<New basket> = " + nodeSource.Text + " + " + nodeTarget.Text ;
							contextMenu.MenuItems.Add(item, new EventHandler(this.mnuBasketFolderSumNewBasket_Click));
							item = "<New basket> = " + nodeSource.Text + " && " + nodeTarget.Text ;
							contextMenu.MenuItems.Add(item, new EventHandler(this.mnuBasketFolderAndNewBasket_Click));
							item = "<New basket> = " + nodeSource.Text + " / " + nodeTarget.Text ;
							contextMenu.MenuItems.Add(item, new EventHandler(this.mnuBasketFolderDifNewBasket_Click));
						}
					}
				}
			}
			else 
			{
				if(node.Tag is BasketObject) 
				{
					treeView.SelectedNodes = new ArrayList();
					treeView.SelectedNode = node;
					contextMenu.MenuItems.Add(MainFrame.GetString("BasketForm.EditComment"), new EventHandler(mnuBasketObjectEditComment_Click));
					mainFrame.AddObjectMenuItems(contextMenu, ((BasketObject)node.Tag).Id);
				}
			}

			contextMenu.Show(treeView, point); 
		}

		/// <summary>
		/// EditString returning null keeps the old comment.
		/// </summary>
		private void mnuBasketObjectEditComment_Click(object sender, EventArgs e)
		{
			BasketObject basketObject = treeView.SelectedNode.Tag as BasketObject;
			string comment = MainFrame.EditString(MainFrame.GetString("BasketForm.EditCommentTitle"), basketObject.Comment);
			if(comment != null) basketObject.Comment = comment;
		}

		private void mnuBasketFolderSum_Click(object sender, EventArgs e)
		{
			// The result overwrites index 1, the right-clicked node on the left of the menu label.
			PerformSumOfBasket((TreeNode)treeView.SelectedNodes[0], (TreeNode)treeView.SelectedNodes[1], (TreeNode)treeView.SelectedNodes[1]);
		}

		private void mnuBasketFolderSumNewBasket_Click(object sender, EventArgs e)
		{
			// The new basket is always created under the root, and the set operation then fills
			// it.
			TreeNode newNode = CreateBasket(treeView.Nodes[0]);
			if(newNode == null) return;
			PerformSumOfBasket((TreeNode)treeView.SelectedNodes[0], (TreeNode)treeView.SelectedNodes[1], newNode);
		}

		/// <summary>
		/// Collects the deduplicated ids under each node and combines them with SumTwoSets. It then
		/// replaces every child of nodeResult, including nested folders, with the result. The ids
		/// are collected before Clear because nodeResult may be nodeB itself.
		/// </summary>
		private void PerformSumOfBasket(TreeNode nodeA, TreeNode nodeB, TreeNode nodeResult)
		{
			bool allowRepetition = false;
			IList idsA = new ArrayList();
			IList idsB = new ArrayList();
			IList idsResult = new ArrayList();
			AddObjectsToList(nodeA, idsA, allowRepetition);
			AddObjectsToList(nodeB, idsB, allowRepetition);
			idsResult = MainFrame.SumTwoSets(idsA, idsB, allowRepetition);
			nodeResult.Nodes.Clear();
			AddObjectsToBasket(idsResult, nodeResult);
		}

		private void mnuBasketFolderAnd_Click(object sender, EventArgs e)
		{
			PerformIntersectionOfBasket((TreeNode)treeView.SelectedNodes[0], (TreeNode)treeView.SelectedNodes[1], (TreeNode)treeView.SelectedNodes[1]);
		}

		private void mnuBasketFolderAndNewBasket_Click(object sender, EventArgs e)
		{
			TreeNode newNode = CreateBasket(treeView.Nodes[0]);
			if(newNode == null) return;
			PerformIntersectionOfBasket((TreeNode)treeView.SelectedNodes[0], (TreeNode)treeView.SelectedNodes[1], newNode);
		}

		private void PerformIntersectionOfBasket(TreeNode nodeA, TreeNode nodeB, TreeNode nodeResult)
		{
			bool allowRepetition = false;
			IList idsA = new ArrayList();
			IList idsB = new ArrayList();
			IList idsResult = new ArrayList();
			AddObjectsToList(nodeA, idsA, allowRepetition);
			AddObjectsToList(nodeB, idsB, allowRepetition);
			// Same steps as the sum, with IntersectTwoSets as the combining step.
			idsResult = MainFrame.IntersectTwoSets(idsA, idsB);
			nodeResult.Nodes.Clear();
			AddObjectsToBasket(idsResult, nodeResult);
		}

		private void mnuBasketFolderDif_Click(object sender, EventArgs e)
		{
			PerformDifferenceOfBasket((TreeNode)treeView.SelectedNodes[0], (TreeNode)treeView.SelectedNodes[1], (TreeNode)treeView.SelectedNodes[1]);
		}

		private void mnuBasketFolderDifNewBasket_Click(object sender, EventArgs e)
		{
			TreeNode newNode = CreateBasket(treeView.Nodes[0]);
			if(newNode == null) return;
			PerformDifferenceOfBasket((TreeNode)treeView.SelectedNodes[0], (TreeNode)treeView.SelectedNodes[1], newNode);
		}

		private void PerformDifferenceOfBasket(TreeNode nodeA, TreeNode nodeB, TreeNode nodeResult)
		{
			bool allowRepetition = false;
			IList idsA = new ArrayList();
			IList idsB = new ArrayList();
			IList idsResult = new ArrayList();
			AddObjectsToList(nodeA, idsA, allowRepetition);
			AddObjectsToList(nodeB, idsB, allowRepetition);
			// The right-clicked node's ids, idsB, go first, which matches the node named left of
			// "/" in the menu label.
			idsResult = MainFrame.DifferentTwoSets(idsB, idsA);
			nodeResult.Nodes.Clear();
			AddObjectsToBasket(idsResult, nodeResult);
		}

		private void mnuBasketFolderEdit_Click(object sender, EventArgs e)
		{
			EditBasket(treeView.SelectedNode);
		}

		private void mnuBasketFolderActiveExtensions_Click(object sender, EventArgs e)
		{
			string methodName = ((MenuItem)sender).Text;
			ProcessAE(treeView.SelectedNode, methodName);
		}

		/// <summary>
		/// Gathers the deduplicated object ids under node at any depth and runs the named active
		/// extension on them, together with the database.
		/// </summary>
		protected void ProcessAE(TreeNode node, string activeExtensionName) 
		{
			bool allowRepetition = false;
			IList ids = new ArrayList();
			AddObjectsToList(node, ids, allowRepetition);
			AdWrapper database = mainFrame.Database;
			mainFrame.ActiveExtensionEngine.Run(activeExtensionName, ids, database);
		}

		/// <summary>
		/// Casts Tag to BasketFolder, so it suits only folder nodes, which are the only ones whose
		/// menu offers editing. On OK the label, node text and description are updated together.
		/// </summary>
		protected void EditBasket(TreeNode node)
		{
			BasketFolder basketFolder = (BasketFolder)node.Tag;
			BasketFolderForm basketFolderForm = new BasketFolderForm(mainFrame, MainFrame.GetString("BasketFolder.EditBasket", basketFolder.Label),
				basketFolder.Label, basketFolder.Description);
			DialogResult result = basketFolderForm.ShowDialog();
			if(result == DialogResult.OK) 
			{
				basketFolder.Label = basketFolderForm.BasketName;
				node.Text = basketFolder.Label;
				basketFolder.Description = basketFolderForm.BasketDescription;
			}
		}

		/// <summary>
		/// Adds the ids of every object below node, depth-first and including nested folders, to
		/// list. For example, a folder holding objects 1 and 2 plus a subfolder holding 2 and 3
		/// gives [1,2,3] without repetition and [1,2,2,3] with it. The Contains check is linear, so
		/// deduplication costs grow with the square of the count.
		/// </summary>
		private void AddObjectsToList(TreeNode node, IList list, bool allowRepetition) 
		{
			foreach(TreeNode dataNode in node.Nodes) 
			{
				if(dataNode.Tag is BasketObject) 
				{
					if(allowRepetition == false)
					{
						if(!list.Contains(((BasketObject)dataNode.Tag).Id)) list.Add(((BasketObject)dataNode.Tag).Id);
					}
					else
					{
						list.Add(((BasketObject)dataNode.Tag).Id);
					}
				}
				AddObjectsToList(dataNode, list, allowRepetition);
			}
		}
	}

}
