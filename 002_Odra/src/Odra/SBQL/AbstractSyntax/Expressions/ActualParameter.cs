/*
 * Actual parameter lists form a binary tree: a sequence node joins two parameters and becomes
 * their parent, and the empty sequence stands for a call with no arguments. The base constructor
 * is protected, so only subclasses can be created.
 */
using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	public abstract class ActualParameter : AbstractSyntaxTree {

		protected ActualParameter() {
		}

	}

	// sequence

	public class ActualParameterSequence : ActualParameter {

		public ActualParameter P1;
		public ActualParameter P2;

		#region Constructors
		/// <summary>
		/// Both arguments must be non-null, because their Parent fields are assigned here.
		/// </summary>
		public ActualParameterSequence(ActualParameter p1, ActualParameter p2) {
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

	// empty

	public class EmptyActualParameterSequence : ActualParameter {

		public EmptyActualParameterSequence() : base() {
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
	}


}
