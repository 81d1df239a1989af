/*
 * Expression node for an operator applied to two operands; it becomes the parent of both operands
 * and lets either one be swapped through ReplaceChild.
 */
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	// binary

	public class BinaryExpression : Expression {

		#region Attributes
		public Expression E1;
		public Expression E2;
		public Operator O;
		#endregion
	
		#region Constructors
		public BinaryExpression( Expression e1,
				Expression e2,
				Operator o) : base() {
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

		#region Replace child
		/// <summary>
		/// Children are matched by reference, E1 first, so if both fields hold the same object only
		/// E1 changes. An unmatched child throws before newchild's Parent is touched, and a
		/// newchild that is not an Expression fails the cast.
		/// </summary>
		public override void ReplaceChild(AbstractSyntaxTree oldchild,
				AbstractSyntaxTree newchild) {
			if (oldchild == E1)
				E1 = (Expression)newchild;
			else if (oldchild == E2)
				E2 = (Expression)newchild;
			else
				throw new System.Exception("Unknown AST child.");
			newchild.Parent = this;
		}
		#endregion
	}

}
