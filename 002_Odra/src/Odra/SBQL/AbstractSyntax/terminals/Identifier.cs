namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Summary description for Identifier.
	/// </summary>
	public class Identifier : Terminal
	{
		#region members

		public string V;
		#endregion members
		#region constructors

		public Identifier(string v)
		{
			V=v;
		}
		#endregion constructors
	}
}
