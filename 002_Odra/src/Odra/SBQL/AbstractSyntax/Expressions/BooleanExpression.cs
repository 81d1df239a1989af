/*
 * Leaf expression wrapping a BooleanLiteral; the constructor stores the literal without setting
 * any Parent link.
 */
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// boolean literal

	public class BooleanExpression : Expression {

		#region Attributes
		public BooleanLiteral L;
		#endregion

		public BooleanExpression(BooleanLiteral l) : base() {
			L = l;
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
	}

}
