/*
 * Type denoter for Binary; any BinaryTypeDenoter counts as an equal type, and coercion wraps the
 * expression in a ToBinaryExpression node.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class BinaryTypeDenoter : TypeDenoter {

		public BinaryTypeDenoter() {
		}

		public override bool EqualsType(object o) {
			return o is BinaryTypeDenoter;
		}

		public override string Spell() {
			return "Binary";
		}

		public override Expressions.Expression GetCoercionAST(
			Expressions.Expression expr) {
				return new Expressions.ToBinaryExpression(expr);
		}

	}

}
