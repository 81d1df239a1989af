/*
 * Leaf expression holding an IntegerLiteral, which the constructor stores without any Parent link.
 */
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// integer literal

	public class IntegerExpression : Expression {
	
		public IntegerLiteral L;

		public IntegerExpression(IntegerLiteral l) : base() {
			L = l;
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
	}

}
