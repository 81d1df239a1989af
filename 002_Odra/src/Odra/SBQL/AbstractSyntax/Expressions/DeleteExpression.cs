/*
 * Expression node that wraps the expression denoting what to delete and becomes that expression's
 * parent.
 */
using Odra.SBQL.AbstractSyntax;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	public class DeleteExpression : Expression {

		#region Attributes
		/// <summary>
		/// Denotes the object that should be deleted.
		/// </summary>
		public Expression E;
		#endregion

		#region Constructors
		/// <summary>
		/// A null argument throws here, because E.Parent is assigned.
		/// </summary>
		public DeleteExpression(Expression e) {
			E = e;
			E.Parent = this;
		}
		#endregion

		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion

	}

}
