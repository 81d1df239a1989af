namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Summary description for IntegerLiteral.
	/// </summary>
	public class IntegerLiteral : Literal
	{
		#region members

		public int V;

		#endregion members
		#region constructors

		public IntegerLiteral(int v)
		{
			V=v;
		}
		#endregion constructors
	}
}
