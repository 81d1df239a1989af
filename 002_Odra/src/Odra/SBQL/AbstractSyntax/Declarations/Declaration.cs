/*
 * Abstract base for declaration nodes; it adds nothing to AbstractSyntaxTree.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public abstract class Declaration : AbstractSyntaxTree {

		public Declaration() {
		}

	}

}
