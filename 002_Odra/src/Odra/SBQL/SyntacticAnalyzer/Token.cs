/*
 * Extends the CS_CUP runtime Symbol: each constructor passes symbol, line, column and an optional
 * value to the base, and also stores line and column in its own public fields.
 */
using TUVienna.CS_CUP.Runtime;

namespace Odra.SBQL.SyntacticAnalyzer
{
	public class Token : Symbol
	{
		public int Line;
		public int Column;

		public Token(int line, int column, int symbol) : base(symbol, line, column)
		{
			Line = line;
			Column = column;
		}

		public Token(int line, int column, int symbol, object val) : base(symbol, line, column, val)
		{
			Line = line;
			Column = column;
		}
	}
}
