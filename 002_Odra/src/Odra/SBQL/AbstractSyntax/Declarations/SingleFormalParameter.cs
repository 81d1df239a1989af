/*
 * Leaf of a formal parameter list, holding two identifiers and a type denoter T that the
 * constructor leaves null.
 */
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class SingleFormalParameter : FormalParameter {

		public Identifier I1;
		public Identifier I2;
		public TypeDenoter T;

		public SingleFormalParameter(Identifier i1, Identifier i2) {
			I1 = i1;
			I2 = i2;
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}

	}

}
