/*
 * Leaf expression holding a single Identifier; the constructor stores it without linking a Parent.
 */
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// identifier

	public class IdentifierExpression : Expression {

		#region Attributes
		public Identifier L;
		#endregion

		public IdentifierExpression(Identifier l) {
			L = l;
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
	}

}
