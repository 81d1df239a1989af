/*
 * Abstract base for expression nodes; it adds nothing to AbstractSyntaxTree.
 */
using Odra.Exceptions;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// Expression

	public abstract class Expression : AbstractSyntaxTree {

		public Expression() {
		}

	}

}
