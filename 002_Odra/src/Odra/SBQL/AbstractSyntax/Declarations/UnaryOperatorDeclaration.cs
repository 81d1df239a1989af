/*
 * Declaration node with no fields, whose only behaviour is visitor dispatch through Accept.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class UnaryOperatorDeclaration : Declaration {

		public UnaryOperatorDeclaration() {
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}

	}

}
