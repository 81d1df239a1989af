namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Summary description for DoubleLiteral.
	/// </summary>
	public class DoubleLiteral : Literal
	{
		#region members

		public double V;

		#endregion members
		#region constructors

		public DoubleLiteral(double v)
		{
			V=v;
		}
		#endregion constructors
	}
}
