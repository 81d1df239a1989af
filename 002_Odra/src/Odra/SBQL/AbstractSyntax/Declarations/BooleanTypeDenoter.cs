/*
 * Type denoter for Boolean; any BooleanTypeDenoter counts as an equal type, and coercion wraps the
 * expression in a ToBooleanExpression node.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class BooleanTypeDenoter : TypeDenoter {

		public BooleanTypeDenoter() {
		}

		public override bool EqualsType(object o) {
			return (o is BooleanTypeDenoter);
		}

		public override string Spell() {
			return "Boolean";
		}

		public override Expressions.Expression GetCoercionAST(
			Expressions.Expression expr) {
				return new ToBooleanExpression(expr);
		}

	}

}
