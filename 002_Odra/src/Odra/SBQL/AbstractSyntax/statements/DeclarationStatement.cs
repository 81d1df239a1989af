/*
 * Adapts a Declaration into a statement, so a declaration can sit wherever a Statement is
 * accepted. The declaration is the single child and is parented here.
 */
using System;
using Odra.SBQL.AbstractSyntax.Declarations;

namespace Odra.SBQL.AbstractSyntax.Statements
{
	/// <summary>
	/// Summary description for DeclarationStatement.
	/// </summary>
	public class DeclarationStatement : Statement
	{
		#region members

		public Declaration	D;
		
		#endregion members
		#region constructors

		public DeclarationStatement (Declaration d)
		{
			D=d;
			D.Parent=this;
		}
		#endregion constructors
		#region methods
		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}

		public override void ReplaceChild(AbstractSyntaxTree oldchild, AbstractSyntaxTree newchild) 
		{
			// Only the current D can be replaced, and the new node must be a Declaration.
			// Otherwise the cast throws before D changes.
			if (oldchild==D) D=(Declaration)newchild;
			else throw new Exception("Unknown AST child.");
			newchild.Parent=this;
		}
		#endregion methods
	}
}
