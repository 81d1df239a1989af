namespace Odra.SBQL.AbstractSyntax.Terminals
{
	/// <summary>
	/// Operator codes the parser builds Operators with; each is the Operator constant of the same operator.
	/// </summary>
	public class OperatorCode
	{
		public const short PLUS = Operator.PLUS;
		public const short MINUS = Operator.MINUS;
		public const short MULTIPLY = Operator.TIMES;
		public const short DIVIDE = Operator.DIVIDE;
		public const short EQUAL = Operator.EQUALS;
		public const short GREATER = Operator.GREATER;
		public const short LESS = Operator.LOWER;
		public const short MOD = Operator.MODULO;
		public const short AND = Operator.AND;
		public const short OR = Operator.OR;
		public const short NOT_EQUAL = Operator.NOTEQUALS;
		public const short UNION = Operator.UNION;
	}
}
