/*
 * Joins two statements in order, S1 then S2, as the two children of one node. Sequences longer
 * than two therefore form nested pairs.
 */
using System;

namespace Odra.SBQL.AbstractSyntax.Statements
{
	/// <summary>
	/// Summary description for SequentialStatement.
	/// </summary>
	public class SequentialStatement : Statement
	{
		#region members

		public Statement	S1,S2;

		#endregion members
		#region constructors

		public SequentialStatement(Statement s1, Statement s2)
		{
			S1=s1;
			S2=s2;
			S1.Parent=this;
			S2.Parent=this;
		}

		#endregion constructors		
		#region methods

		public override object Accept(IASTVisitor visitor, Object attr)
		{
			return visitor.Visit(this,attr);
		}
		#endregion methods
	}
}
