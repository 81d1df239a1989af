/*
 * String conversion node with one operand, whose Parent it keeps pointing here. An unknown child
 * is reported through ImplementationException rather than a plain Exception.
 */
namespace Odra.SBQL.AbstractSyntax 
{
	/// <summary>
	/// Summary description for ToStringExpression.
	/// </summary>
	public class ToStringExpression : Expressions.Expression
	{
		public Expressions.Expression E;

		public ToStringExpression (Expressions.Expression e) 
		{
			E=e;
			E.Parent=this;
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) 
		{
			// newchild's Parent is set only after the identity check passes and E has been
			// updated.
			if (oldchild==E) E=(Expressions.Expression)newchild;
			else throw new Exceptions.ImplementationException("Unknown AST child.");
			newchild.Parent=this;
		}

		public override object Accept(IASTVisitor visitor, object attr)
		{
			return visitor.Visit(this,attr);
		}
	}

}
