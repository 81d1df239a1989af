namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Summary description for BooleanLiteral.
	/// </summary>
	public class BooleanLiteral : Literal
	{
		#region members

		public bool V;

		#endregion members
		#region constructors

		public BooleanLiteral(bool v)
		{
			V=v;
		}
		#endregion constructors
	}
}
