/*
 * Return statement whose value is an expression child. A bare return gets an EmptyExpression in
 * its place, so after either constructor E is a real node, never null.
 */
using System;
using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.SBQL.AbstractSyntax.Statements
{
	/// <summary>
	/// Summary description for ReturnStatement.
	/// </summary>
	public class ReturnStatement : Statement
	{
		#region members

		public Expression	E;
		
		#endregion members
		#region constructors

		public ReturnStatement (Expression e)
		{
			E=e;
			E.Parent=this;
		}
		
		/// <summary>
		/// Parameterless form, used for a return without a value.
		/// </summary>
		public ReturnStatement ()
		{
			E = new EmptyExpression ();
			E.Parent=this;
			// The placeholder copies whatever Line and Column this node holds at this point in
			// construction.
			E.SetPos(this.Line,this.Column);
		}
		#endregion constructors
		#region methods

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) 
		{
			if (oldchild==E) E=(Expression)newchild;
			else throw new Exception("Unknown AST child.");
			newchild.Parent=this;
		}

		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}
		#endregion methods
	}
}
