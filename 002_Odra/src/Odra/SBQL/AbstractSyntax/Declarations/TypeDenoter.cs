/*
 * Abstract type description that is not an AST node: it spells its own name, tests type equality
 * and wraps expressions in coercions.
 */
using System;

using Odra.Exceptions;

namespace Odra.SBQL.AbstractSyntax.Declarations {

	public abstract class TypeDenoter {

		public TypeDenoter() {
		}

		public abstract string Spell();

		public abstract bool EqualsType(Object o);

		public abstract Expressions.Expression GetCoercionAST(
			Expressions.Expression coercedexpr);

	}

}
