/*
 * Terminal holding an operator code in V. The integer constants name each code, and Spell maps a
 * code back to its source text by indexing the spellings array.
 */
namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Summary description for Operator.
	/// </summary>
	public class Operator : Terminal
	{
		#region members

		public const int PLUS=0;
		public const int MINUS=1;
		public const int TIMES=2;
		public const int DIVIDE=3;
		public const int EQUALS=4;
		public const int WHERE=5;
		public const int DOT=6;
		public const int COMMA=7;
		public const int GREATER=8;
		public const int LOWER=9; 
		public const int GREATEREQUALS=10;
		public const int LOWEREQUALS=11;
		public const int MODULO=12;
		public const int IN=13;
		public const int AND=14;
		public const int OR=15;
		public const int NOTEQUALS=16;
		public const int UNION=17;

		/// <summary>
		/// The constants are int but V is short, so callers cast when constructing.
		/// </summary>
		public short V;

		/// <summary>
		/// The order matches the constants: index 5 is WHERE and spells "where", and index 17 is
		/// UNION and spells "union".
		/// </summary>
		private string [] spellings=new string [] {
													  "+","-","*","/",
													  "=","where",".",",",
													  ">","<",">=","<=",
													  "%",
													  "in",
													  "and","or",
													  "<>","union"
												  };
		#endregion members
		#region constructors

		public Operator (short v)
		{
			V=v;
		}
		#endregion constructors 
		#region methods

		public string Spell()
		{
			// A code outside 0 to 17 throws IndexOutOfRangeException.
			return spellings[V];
		}
		#endregion methods
	}
}
