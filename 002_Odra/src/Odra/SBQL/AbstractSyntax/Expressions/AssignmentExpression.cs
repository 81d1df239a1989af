using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// assignment

	public class AssignmentExpression : Expression {

		#region Attributes
		public Expression E1;
		public Expression E2;
		#endregion
	
		#region Constructors
		public AssignmentExpression(Expression e1,
				Expression e2) : base() {
			this.E1 = e1;
			this.E2 = e2;

			// parents are set here since E1 and E2 are created first
			this.E1.Parent = this;
			this.E2.Parent = this;
		}
		#endregion
	
		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion
	}

}
