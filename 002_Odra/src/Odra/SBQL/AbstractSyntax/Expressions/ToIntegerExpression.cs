/*
 * Integer conversion node around a single operand, declared in the parent AbstractSyntax
 * namespace, which is why the operand is typed as Expressions.Expression. It keeps the operand's
 * Parent link current and passes itself to its visitor overload.
 */
using System;

namespace Odra.SBQL.AbstractSyntax 
{
	/// <summary>
	/// Summary description for ToIntegerExpression.
	/// </summary>
	public class ToIntegerExpression : Expressions.Expression
	{
		public Expressions.Expression E;

		public ToIntegerExpression (Expressions.Expression e) 
		{
			E=e;
			E.Parent=this;
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) 
		{
			if (oldchild==E) E=(Expressions.Expression)newchild;
			else throw new Exception("Unknown AST child.");
			newchild.Parent=this;
		}

		public override object Accept(IASTVisitor visitor, object attr)
		{
			return visitor.Visit(this,attr);
		}
	}

}
