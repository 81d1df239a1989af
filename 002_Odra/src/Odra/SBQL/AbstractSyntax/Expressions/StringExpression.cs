/*
 * Expression node carrying a string literal, which Accept passes to the visitor's overload for
 * this type. The literal is a Terminal, which has no Parent field, so no back link is set.
 */
using System;
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Expressions
{
	/// <summary>
	/// Summary description for StringExpression.
	/// </summary>
	public class StringExpression : Expression
	{
		public StringLiteral L;

		public StringExpression(StringLiteral l)
		{
			L=l;
		}

		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}
	}
}
