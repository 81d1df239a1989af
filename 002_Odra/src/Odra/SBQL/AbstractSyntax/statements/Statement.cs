using Odra.SBQL.AbstractSyntax;

namespace Odra.SBQL.AbstractSyntax.Statements
{
	/// <summary>
	/// Summary description for Statement.
	/// </summary>
	public abstract class Statement : AbstractSyntaxTree
	{
		#region constructors

		protected Statement()
		{
		}
		#endregion constructors
	}
}
