/*
 * Formal parameter lists are built as a binary tree: a sequence node joins two parameters or
 * sub-sequences, single parameters are the leaves, and an empty sequence stands for no parameters
 * at all.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public abstract class FormalParameter : AbstractSyntaxTree {

		public FormalParameter() {
		}

	}

	public class EmptyFormalParameterSequence :  FormalParameter {

		public EmptyFormalParameterSequence() : base() {
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
	}

	public class FormalParameterSequence : FormalParameter {

		public FormalParameter P1;
		public FormalParameter P2;

		#region Constructors
		/// <summary>
		/// Neither argument may be null, because both have their Parent field written here.
		/// </summary>
		public FormalParameterSequence(FormalParameter p1, FormalParameter p2) {
			this.P1 = p1;
			this.P2 = p2;

			// parents are set here since P1 and P2 are created first
			this.P1.Parent = this;
			this.P2.Parent = this;
		}
		#endregion

		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion
	}

}
