/*
 * Conversion node wrapping one operand expression. The operand's Parent is set to this node on
 * construction and on replacement, and Accept routes to the visitor's overload for this type.
 */
using System;

namespace Odra.SBQL.AbstractSyntax.Expressions
{
	/// <summary>
	/// Summary description for ToBinaryExpression.
	/// </summary>
	public class ToBinaryExpression : Expression
	{
		public Expression E;

		public ToBinaryExpression (Expression e)
		{
			E=e;
			E.Parent=this;
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) 
		{
			// A newchild that is not an Expression fails the cast before E changes.
			if (oldchild==E) E=(Expression)newchild;
			else throw new Exception("Unknown AST child.");
			newchild.Parent=this;
		}

		public override object Accept(IASTVisitor visitor, object attr)
		{
			return visitor.Visit(this,attr);
		}
	}

}
