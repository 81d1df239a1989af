using Odra.SBQL.AbstractSyntax;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	/// <summary>
	/// Binary expression whose operator is given as a numeric code.
	/// </summary>

	public class CompiledBinaryExpression : Expression {

		#region Attributes
		/// <summary>
		/// Operator of this binary expression
		/// </summary>
		public int O;

		/// <summary>
		/// Operand 1
		/// </summary>
		public Expression E1;

		/// <summary>
		/// Operand 2
		/// </summary>
		public Expression E2;
		#endregion
	
		#region Constructors
		public CompiledBinaryExpression( Expression e1,
				Expression e2,
				int o) : base() {
			this.E1 = e1;
			this.E2 = e2;
			this.O = o;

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
