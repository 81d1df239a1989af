/*
 * Base class for every AST node: it holds the parent link, signature, scope bounds and source
 * position, gives each node an increasing ID, and dispatches to visitors through Accept.
 */
using System;

using Odra.Exceptions;

using Odra.SBQL.QuerySignature;

namespace Odra.SBQL.AbstractSyntax {

	// Abstract Syntax Tree (AST)

	public abstract class AbstractSyntaxTree {
		public AbstractSyntaxTree Parent;
		public Signature Signature;
		public int LowerScope;
		public int UpperScope;
		public int NodeID;
		private static int CurrentNodeID;

		public AbstractSyntaxTree() {
			// The static counter starts at 0 and is shared by all node types, so the first node of
			// any kind gets ID 1, the next gets 2, and so on.
			NodeID = CurrentNodeID = CurrentNodeID + 1;
		}

		public abstract Object Accept(IASTVisitor visitor, Object attr);

		public int Line = -1;
		public int Column = -1;

		public void SetPos(int line, int column) {
			Line  = line;
			Column = column;
		}

		/// <summary>
		/// Nodes that do not override this reject every replacement with an
		/// ImplementationException.
		/// </summary>
		public virtual void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) {
			throw new ImplementationException("ReplaceChild() not implemented.");
		}

	}

}
