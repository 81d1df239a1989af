namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Summary description for Terminal.
	/// </summary>
	public abstract class Terminal
	{
		#region  constructors

		protected Terminal()
		{
		}
		#endregion constructors
	}
}
