/*
 * Two-operand expression node that becomes the parent of both operands and supports swapping
 * either one through ReplaceChild.
 */
using Odra.Exceptions;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	/// <summary>
	/// Represents expression <c>e1 in e2</c>
	/// </summary>

	public class InExpression : Expression {

		#region Attributes
		public Expression E1;
		public Expression E2;
		#endregion
	
		#region Constructors
		/// <summary>
		/// Both operands must be non-null, since their Parent fields are set here.
		/// </summary>
		public InExpression(Expression expr1, Expression expr2)
				: base() {
			E1 = expr1;
			E2 = expr2;

			E1.Parent = this;
			E2.Parent = this;
		}
		#endregion
		
		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion

		#region Replace
		/// <summary>
		/// Children are matched by reference, E1 first; an unmatched child throws an
		/// ImplementationException before any Parent is changed.
		/// </summary>
		public override void ReplaceChild(AbstractSyntaxTree oldchild,
				AbstractSyntaxTree newchild) {
			if (oldchild == E1)
				E1 = (Expression)newchild;
			else if (oldchild == E2)
				E2 = (Expression)newchild;
			else
				throw new ImplementationException("Unknown AST child.");
			newchild.Parent = this;
		}
		#endregion

	}

}
