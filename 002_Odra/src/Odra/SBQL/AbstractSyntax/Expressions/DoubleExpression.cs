/*
 * Leaf expression holding a DoubleLiteral; the constructor stores the literal and sets no Parent
 * link.
 */
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// double literal

	public class DoubleExpression : Expression {

		#region Attributes
		public DoubleLiteral L;
		#endregion

		public DoubleExpression(DoubleLiteral l) : base() {
			L = l;
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
	}

}
