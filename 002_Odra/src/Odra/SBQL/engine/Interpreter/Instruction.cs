using Odra.SBQL.AbstractSyntax;

namespace Odra.SBQL.Engine.Interpreter
{
	/// <summary>
	/// Summary description for Instruction.
	/// </summary>
	public class Instruction
	{
		#region members

		/// <summary>
		/// Looks the code up in oper, so 19 gives "EqD". Codes below 0 or above 29 throw
		/// IndexOutOfRangeException.
		/// </summary>
		public static string SpellInstruction(int op)
		{
			return oper[op];
		}

		//arithmetic operations
		public const int AddI = 1;
		public const int AddD = 2;
		public const int SubI = 3;
		public const int SubD = 4;
		public const int MulI = 5;
		public const int MulD = 6;
		public const int DivI = 7;
		public const int DivD = 8;

		//string operation
		public const int AddS = 9;

		//integer comparison
		public const int GrI = 10;
		/// <summary>
		/// Integer and real comparisons interleave: each integer code is even and its real
		/// counterpart is the next odd number, for example GrI 10 and GrD 11.
		/// </summary>
		public const int GreI = 12;
		public const int LoI = 14;
		public const int LoeI = 16;

		//real comparison
		public const int GrD = 11;
		/// <summary>
		/// These odd values fill the gaps left by the integer comparisons, so together the two
		/// groups cover 10 through 17 with no repeats.
		/// </summary>
		public const int GreD = 13;
		public const int LoD = 15;
		public const int LoeD = 17;

		//equals
		public const int EqS = 18;
		public const int EqD = 19;
		public const int EqB = 20;
		public const int EqI = 21;

		//modulo
		public const int ModI = 22;
		public const int ModD = 23;

		//boolean compound condition
		public const int OrB = 24;
		public const int AndB = 25;

		//not equals
		public const int NeS = 26;
		public const int NeD = 27;
		public const int NeB = 28;
		public const int NeI = 29;

		/// <summary>
		/// The index equals the opcode, and slot 0 holds "unknown" because no opcode uses 0. A new
		/// opcode's name must go at its own index here to keep names aligned.
		/// </summary>
		private static string[] oper = new string[] {"unknown","AddI","AddD",
														"SubI","SubD","MulI","MulD","DivI","DivD",
														"AddS","GrI","GrD","GreI","GreD","LoI","LoD",
														"LoeI","LoeD","EqS","EqD","EqB","EqI","ModI",
														"ModD","OrB","AndB","NeS","NeD","NeB","NeI"};
		#endregion members
		#region constructors
		#endregion constructors
		#region methods
		#endregion methods
	}
}
