/*
 * Tree node for a procedure call with arguments. It holds the procedure name and one
 * actual-parameter subtree, makes that subtree point back to it as Parent, and passes itself to
 * the visitor's matching overload.
 */
using System;
using Odra.SBQL.AbstractSyntax.Terminals;
using Odra.SBQL.AbstractSyntax.Declarations;

namespace Odra.SBQL.AbstractSyntax.Expressions
{
	/// <summary>
	/// Summary description for ParamProcCallExpression.
	/// </summary>
	public class ParamProcCallExpression : Expression
	{
		public Identifier       I;
		public ActualParameter  P1;
		public FormalParameter  P2;

		public ParamProcCallExpression (Identifier procname, ActualParameter actparam)
		{
			I=procname;
			P1=actparam;
			P1.Parent=this;
		}

		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}
	}
}
