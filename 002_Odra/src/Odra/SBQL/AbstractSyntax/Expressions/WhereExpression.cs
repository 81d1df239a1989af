/*
 * Node for a where expression with two operand subtrees, E1 first and E2 second. Both get this
 * node as Parent, and ReplaceChild can swap either one.
 */
using System;
using Odra.Exceptions;

namespace Odra.SBQL.AbstractSyntax.Expressions
{
	/// <summary>
	/// Summary description for WhereExpression.
	/// </summary>
	public class WhereExpression : Expression
	{
		public Expression E1, E2;

		public WhereExpression(Expression e1, Expression e2)
		{
			E1=e1;
			E2=e2;
			E1.Parent=this;
			E2.Parent=this;
		}

		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) 
		{
			// E1 is tested first, so if both fields hold the same node, only E1 is replaced.
			if (oldchild==E1) E1=(Expression)newchild;
			else if (oldchild==E2) E2=(Expression)newchild;
			else throw new ImplementationException("Unknown AST child.");
			newchild.Parent=this;
		}
	}
}
