/*
 * Root of a parsed tree: holds one top-level subtree A and becomes its Parent.
 */
using Odra.SBQL.AbstractSyntax.Statements;

namespace Odra.SBQL.AbstractSyntax
{
	/// <summary>
	/// Summary description for Program.
	/// </summary>
	public class Program : AbstractSyntaxTree
	{
		public AbstractSyntaxTree A;

		public Program(AbstractSyntaxTree a)
		{
			A=a;
			A.Parent=this;
		}

		public override object Accept(IASTVisitor visitor, object attr)
		{
			// The visitor always receives null as its attribute, whatever attr the caller passes.
			return visitor.Visit(this,null);
		}
	}
}
