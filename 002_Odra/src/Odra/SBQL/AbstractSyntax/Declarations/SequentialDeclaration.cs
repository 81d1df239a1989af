/*
 * Pairs two declarations so that longer lists nest; unlike the sequence nodes, it leaves the
 * Parent fields of its children unset.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class SequentialDeclaration : Declaration {

		public Declaration D1;
		public Declaration D2;

		public SequentialDeclaration(Declaration d1, Declaration d2) {
			D1 = d1;
			D2 = d2;
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}

	}

}
