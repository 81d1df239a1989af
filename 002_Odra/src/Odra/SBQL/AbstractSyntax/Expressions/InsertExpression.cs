/*
 * Expression node that wraps the expression denoting what to insert and becomes that expression's
 * parent.
 */
using Odra.SBQL.AbstractSyntax;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	public class InsertExpression : Expression {

		#region Attributes
		/// <summary>
		/// Denotes the object that should be inserted.
		/// </summary>
		public Expression E;
		#endregion

		#region Constructors
		/// <summary>
		/// A null argument throws here, because E.Parent is written.
		/// </summary>
		public InsertExpression(Expression e) {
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
