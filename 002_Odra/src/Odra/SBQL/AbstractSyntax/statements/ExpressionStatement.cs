/*
 * Lets an expression stand as a statement. The wrapped expression E is this node's only child,
 * with its Parent link set at construction and again whenever ReplaceChild swaps it.
 */
using System;
using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.SBQL.AbstractSyntax.Statements
{
	/// <summary>
	/// Summary description for ExpressionStatement.
	/// </summary>
	public class ExpressionStatement : Statement
	{
		#region members

		public Expression	E;

		#endregion members
		#region constructors

		/// <summary>
		/// A null expression throws at the Parent assignment.
		/// </summary>
		public ExpressionStatement (Expression e)
		{
			E=e;
			E.Parent=this;
		}
		#endregion constructors
		#region methods
		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) 
		{
			if (oldchild==E) E=(Expression)newchild;
			else throw new Exception("Unknown AST child.");
			newchild.Parent=this;
		}
		#endregion methods
	}
}
