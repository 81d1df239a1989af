/*
 * Expression node that wraps one expression describing an object's structure and makes itself that
 * expression's parent.
 */
using Odra.SBQL.AbstractSyntax;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	public class CreateExpression : Expression {

		#region Attributes
		/// <summary>
		/// Object structure
		/// </summary>
		public Expression E;
		#endregion

		#region Constructors
		/// <summary>
		/// e must not be null, since its Parent is set here.
		/// </summary>
		public CreateExpression(Expression e) {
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
