/*
 * Expression node with no data that stands for an absent expression; it still dispatches through
 * Accept like any other node.
 */
using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	/// <summary>
	/// Represents an empty expression
	/// </summary>
	public class EmptyExpression : Expression {

		public EmptyExpression() : base() {
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}

	}

}
