// Stand-in for the TreeViewMS library (a multi-select TreeView from CodeProject), which no package registry
// serves. It holds only what Mavigator's basket calls: SelectedNodes. A plain click selects one node,
// Ctrl-click adds or removes a node, Shift-click selects the range of sibling nodes from the last one
// clicked; selected nodes are written in the highlight colour.
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace TreeViewMS
{
	public class TreeViewMS : TreeView
	{
		private ArrayList selectedNodes = new ArrayList();
		private TreeNode lastNode;

		public ArrayList SelectedNodes
		{
			get { return selectedNodes; }
			set
			{
				Paint(selectedNodes, false);
				selectedNodes = value;
				Paint(selectedNodes, true);
			}
		}

		protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			base.OnBeforeSelect(e);
			// Ctrl-click on a selected node takes it out of the selection
			if ((ModifierKeys & Keys.Control) != 0 && selectedNodes.Contains(e.Node))
			{
				e.Cancel = true;
				Paint(e.Node, false);
				selectedNodes.Remove(e.Node);
			}
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			TreeNode node = e.Node;
			if ((ModifierKeys & Keys.Control) != 0)
			{
				if (!selectedNodes.Contains(node))
					selectedNodes.Add(node);
			}
			else if ((ModifierKeys & Keys.Shift) != 0 && lastNode != null && lastNode.Parent == node.Parent)
			{
				TreeNodeCollection siblings = node.Parent == null ? Nodes : node.Parent.Nodes;
				int from = System.Math.Min(lastNode.Index, node.Index);
				int to = System.Math.Max(lastNode.Index, node.Index);
				for (int i = from; i <= to; i++)
					if (!selectedNodes.Contains(siblings[i]))
						selectedNodes.Add(siblings[i]);
			}
			else
			{
				Paint(selectedNodes, false);
				selectedNodes.Clear();
				selectedNodes.Add(node);
			}
			lastNode = node;
			Paint(selectedNodes, true);
		}

		private void Paint(IList nodes, bool selected)
		{
			foreach (TreeNode node in nodes)
				Paint(node, selected);
		}

		private void Paint(TreeNode node, bool selected)
		{
			// the text only: Mono paints the tree's own selected node on the tree's back colour when it has no focus
			node.ForeColor = selected ? SystemColors.Highlight : ForeColor;
		}
	}
}
