/*
 * Type denoter for Void, which ProcedureHeader uses when no return type is given; asking it for a
 * coercion throws an ImplementationException.
 */
using Odra.Exceptions;

namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class VoidDenoter : TypeDenoter {

		public VoidDenoter() {
		}

		public override string Spell() {
			return "Void";
		}

		public override bool EqualsType(object o) {
			return (o is VoidDenoter);
		}

		public override Expressions.Expression GetCoercionAST(
			Expressions.Expression expr) {
				throw new ImplementationException("Cannot make a Void coercion");
		}

	}

}
