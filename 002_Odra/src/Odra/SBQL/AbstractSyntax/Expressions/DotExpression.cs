/*
 * Two-operand dot expression node that becomes the parent of both operands and supports swapping
 * either one through ReplaceChild.
 */
using Odra.Exceptions;

using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// dot

	public class DotExpression : Expression {

		#region Attributes
		public Expression E1;
		public Expression E2;
		#endregion
	
		#region Constructors
		public DotExpression(Expression e1,
				Expression e2) : base() {
			this.E1 = e1;
			this.E2 = e2;

			// parents are set here since E1 and E2 are created first
			this.E1.Parent = this;
			this.E2.Parent = this;
		}
		#endregion
	
		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion

		#region Replace child
		/// <summary>
		/// Children are compared by reference, E1 first. An unknown child raises an
		/// ImplementationException rather than BinaryExpression's plain Exception, and newchild
		/// must be an Expression or the cast fails.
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
