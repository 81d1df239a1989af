using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator
{
	/// <summary> A basket item with a label </summary>
	[Serializable]
	public abstract class BasketItem
	{
		protected String label;
		protected DateTime createTime;

		/// <summary>
		/// TreeNode is not serialized, so after deserialization this field is null until Node is
		/// set again. Anything that reads it, such as BasketFolder.ToolTip, must run only after the
		/// item is reattached to a node.
		/// </summary>
		[NonSerialized]
		protected TreeNode treeNode;

		/// <summary> Constructor creating a new item </summary>
		/// <param name="label"> The label for display </param>
		/// <param name="treeNode"> The node in the basket Tree </param>
		public BasketItem(String label, TreeNode treeNode)
		{
			this.label = label;
			this.treeNode = treeNode;
			// Taken once at construction in local time and serialized with the item, so a reloaded
			// item keeps its original creation time.
			this.createTime = System.DateTime.Now;
		}

		/// <summary>
		/// The only way to reattach a deserialized item to its tree node; there is no getter.
		/// </summary>
		public TreeNode Node
		{
			set
			{
				this.treeNode = value;
			}
		}

		/// <summary> The label of the node, i.e. the display text </summary>
		public String Label
		{
			get
			{
				return label;
			}
			set
			{
				this.label = value;
			}
		}

		/// <summary> Converts to string </summary>
		public override String ToString()
		{
			return this.label;
		}

		/// <summary> The tool tip for the node </summary>
		public abstract String ToolTip
		{
			get;
		}

	}

	[Serializable]
	/// <summary> A basket item for folders </summary>
	public class BasketFolder : BasketItem
	{
		/// <summary> The folder icon </summary>
		public static System.Drawing.Image icon;

		/// <summary> The description of the folder </summary>
		protected String description;

		/// <summary> Constructor creating a new item </summary>
		/// <param name="treeNode"> The node in the basket Tree</param>
		/// <param name="name"> The folder name</param>
		/// <param name="description"> The folder description </param>
		public BasketFolder(TreeNode treeNode, String name, String description) : base(name, treeNode)
		{
			this.description = description;
		}

		/// <summary> The tool tip for the node </summary>
		public override String ToolTip
		{
			get
			{
				// The time is formatted with the current culture, so the text of the tool tip
				// depends on the machine it runs on.
				return  this.label
						+ "\n" + MainFrame.GetString( "BasketForm.Created_", "" + this.createTime )
						+ "\n" + this.description
						+ "\n" + MainFrame.GetString( "BasketForm.Items_", "" + this.treeNode.Nodes.Count );
			}
		}

		public String Description
		{
			get
			{
				return description;
			}
			set
			{
				this.description = value;
			}
		}
	}




	/// <summary> A basket item containing an Object </summary>
	[Serializable]
	public class BasketObject : BasketItem
	{
		/// <summary> The Id of the object</summary>
		protected AdUniqueID id;

		/// <summary> The icon for the object</summary>
		protected System.Drawing.Image icon;

		/// <summary> The comment for the item </summary>
		protected String comment;

		/// <summary> Constructor creating a new item </summary>
		/// <param name="treeNode"> The node in the basket Tree</param>
		/// <param name="id"> The object id</param>
		/// <param name="label"> The label for display</param>
		/// <param name="icon"> The icon for the object</param>
		public BasketObject(TreeNode treeNode, AdUniqueID id, String label, System.Drawing.Image icon) : base(label, treeNode)
		{
			this.id = id;
			this.icon = icon;
			// Starts empty, so the comment line of the tool tip is blank until a comment is set.
			this.Comment = "";
		}

		/// <summary> The tool tip for the node </summary>
		public override String ToolTip
		{
			get
			{
				return this.label
						+ "\n" + this.Comment
						+ "\n" + MainFrame.GetString( "BasketForm.Added_", "" + this.createTime );
			}
		}

		/// <summary> The object id</summary>
		public AdUniqueID Id
		{
			get
			{
				return this.id;
			}
		}

		/// <summary> The comment of the item </summary>
		public String Comment
		{
			get
			{
				return this.comment;
			}
			set
			{
				this.comment = value;
			}
		}
	}




	/// <summary> Used to wrap a class for transporting to the basket</summary>
	public class TransporterAdClass
	{
		public AdClass theClass;

		/// <summary> Constructor takes the class as parameter </summary>
		public TransporterAdClass(AdClass theClass)
		{
			this.theClass = theClass;
		}
	}


	/// <summary> Used to wrap a list of object ids for transporting to the basket</summary>
	public class TransporterAdUniqueIDs
	{
		public IList list;
		public TreeNode treeNode;

		/// <summary> Constructor takes the id list and a tree node as parameters </summary>
		public TransporterAdUniqueIDs(IList list, TreeNode treeNode)
		{
			this.list = list;
			this.treeNode = treeNode;
		}
	}





	/// <summary> Used to wrap an object id for transporting to the basket</summary>
	public class TransporterAdUniqueID
	{
		public AdUniqueID objectID;

		/// <summary> Constructor takes the object id as parameter </summary>
		public TransporterAdUniqueID(AdUniqueID objectID)
		{
			this.objectID = objectID;
		}
	}

}
