/*
 * Type denoter for Integer; any IntegerTypeDenoter counts as an equal type, and coercion wraps the
 * expression in a ToIntegerExpression node.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class IntegerTypeDenoter : TypeDenoter {

		public IntegerTypeDenoter() {
		}

		public override bool EqualsType(object o) {
			return (o is IntegerTypeDenoter);
		}

		public override string Spell() {
			return "Integer";
		}

		public override Expressions.Expression GetCoercionAST(
			Expressions.Expression expr) {
				return new ToIntegerExpression(expr);
		}

	}

}
