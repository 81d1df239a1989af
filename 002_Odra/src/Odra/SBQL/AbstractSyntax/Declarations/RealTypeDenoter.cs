namespace Odra.SBQL.AbstractSyntax.Declarations {

	/// <summary>
	/// Two RealTypeDenoter instances are always equal types; the class carries no state.
	/// </summary>
	public class RealTypeDenoter : TypeDenoter {

		public RealTypeDenoter() {
		}

		public override bool EqualsType(object o) {
			return (o is RealTypeDenoter);
		}

		public override string Spell() {
			return "Real";
		}

		public override Expressions.Expression GetCoercionAST(
			Expressions.Expression expr) {
				return new ToDoubleExpression(expr);
		}

	}

}
