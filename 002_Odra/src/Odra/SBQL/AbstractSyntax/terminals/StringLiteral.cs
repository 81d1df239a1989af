namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Summary description for StringLiteral.
	/// </summary>
	public class StringLiteral : Literal
	{
		#region members

		public string V;

		#endregion members
		#region constructors

		/// <summary>
		/// The value is stored exactly as given, null included.
		/// </summary>
		public StringLiteral(string v)
		{
			V=v;
		}
		#endregion constructors
		
	}
}
