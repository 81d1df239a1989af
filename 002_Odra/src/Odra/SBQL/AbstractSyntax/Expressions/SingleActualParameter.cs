/*
 * Wraps one argument expression as an actual parameter. The expression's Parent link points at
 * this node from construction on, and again after each replacement.
 */
using System;

namespace Odra.SBQL.AbstractSyntax.Expressions
{
	/// <summary>
	/// Summary description for SingleActualParameter.
	/// </summary>
	public class SingleActualParameter : ActualParameter
	{
		public Expression E;

		public SingleActualParameter(Expression e)
		{
			E=e;
			E.Parent=this;
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild)
		{
			// The old child must be the current E. If it is not, the call throws and E stays
			// unchanged.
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
