/*
 * Single-operand expression node for dereference; it becomes its operand's parent and has no
 * ReplaceChild override, so the base version throws.
 */
using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// dereference

	public class DereferenceExpression : Expression {

		#region Attributes
		public Expression E;
		#endregion
	
		#region Constructors
		public DereferenceExpression(Expression e) : base() {
			this.E = e;

			// parents is set here since E is created first
			this.E.Parent = this;
		}
		#endregion
	
		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion
	}

}
