/*
 * Type denoter for String; any StringTypeDenoter counts as an equal type, and coercion wraps the
 * expression in a ToStringExpression node.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class StringTypeDenoter : TypeDenoter {

		public StringTypeDenoter() {
		}

		public override bool EqualsType(object o) {
			return (o is StringTypeDenoter);
		}

		public override string Spell() {
			return "String";
		}

		public override Expressions.Expression GetCoercionAST(
			Expressions.Expression expr) {
				return new ToStringExpression(expr);
		}

	}

}
