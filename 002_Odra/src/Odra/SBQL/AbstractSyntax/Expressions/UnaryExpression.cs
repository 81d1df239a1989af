/*
 * Unary operator node. O holds the operator and E holds the single operand, whose Parent is kept
 * pointing here.
 */
using System;
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions
{
	/// <summary>
	/// Summary description for UnaryExpression.
	/// </summary>
	public class UnaryExpression : Expression
	{
		public Expression E;
		public Operator O;

		public UnaryExpression(Expression e, Operator o)
		{
			E=e;
			O=o;
			E.Parent=this;
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild)
		{
			// The check comes before any assignment, so a wrong oldchild leaves E untouched. O is
			// not a tree child and cannot be replaced this way.
			if (oldchild != E)
				throw new System.Exception("Unknown AST child.");
			E = (Expression)newchild;
			E.Parent = this;
		}

		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}
	}
}
