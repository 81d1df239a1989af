namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Summary description for Literal.
	/// </summary>
	public abstract class Literal : Terminal
	{
		#region constructors

		protected Literal()
		{
			
		}

		#endregion constructors
	}
}
