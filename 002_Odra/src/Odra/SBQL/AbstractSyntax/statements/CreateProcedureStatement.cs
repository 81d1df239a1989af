/*
 * Statement node that defines a procedure from a name and a body statement. Only the body is a
 * tree child, so it alone gets a Parent link and can be replaced.
 */
using System;
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Statements
{
	public class CreateProcedureStatement : Statement
	{
		#region members

		public Statement	S;
		public Identifier	I;
		
		#endregion members
		#region constructors
		public CreateProcedureStatement (Identifier name, Statement body)
		{
			I=name;
			S=body;
			body.Parent=this;
		}
		#endregion constructors
		#region methods
		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) 
		{
			// The replacement must be a Statement. Anything else fails the cast before S changes,
			// and any oldchild other than S throws.
			if (oldchild==S) S=(Statement)newchild;
			else throw new Exception("Unknown AST child.");
			newchild.Parent=this;
		}

		#endregion methods
	}
}
