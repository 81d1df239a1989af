/*
 * Expression node that pairs an operand expression with an identifier; only the expression becomes
 * a child with this node as its parent.
 */
using Odra.Exceptions;
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	public class GroupAsExpression : Expression {

		#region Attributes
		public Expression E;
		public Identifier L;
		#endregion
	
		#region Constructors
		public GroupAsExpression(Expression e,
				Identifier l) {
			E = e;
			L = l;
			E.Parent = this;
		}
		#endregion
			
		#region Replace child
		/// <summary>
		/// Only E can be swapped, and any other child, including L, throws a plain Exception;
		/// newchild's Parent is set only after a successful swap.
		/// </summary>
		public override void ReplaceChild(AbstractSyntaxTree oldchild,
				AbstractSyntaxTree newchild) {
			if (oldchild == E)
				E = (Expression)newchild;
			else
				throw new System.Exception("Unknown AST child.");
			newchild.Parent = this;
		}
		#endregion
	
		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion
	}

}
