using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	/// <summary>
	/// Represents expressions <c>f()</c> and <c>f(n1, n2, ...)</c> procedure calls.
	/// </summary>
	
	public class FunctionCallExpression : Expression {

		#region Attributes
		/// <summary>
		/// Procedure name
		/// </summary>
		public Identifier L;
		
		/// <summary>
		/// Actual parameter for procedure call
		/// </summary>
		public Expression E;
		#endregion
	
		#region Constructors
		public FunctionCallExpression(Identifier l, Expression e)
			: base() {

			this.E = e;
			this.L = l;

			// parent is set here since E is created first
			this.E.Parent = this;
		}
		#endregion
	
		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion
	}

}
