/*
 * Drives the shell the way a user types to it, covering the welcome and prompt, help texts, result
 * printers, per-phase break points, store printouts, error reports and operator precedence. Most
 * tests assert on fragments of Shell.Run output. Tree reduces the parse tree printed after parsing
 * to bare node lines, so the grammar tests can compare whole trees with Assert.Equal.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	// The OCLI shell's jobs, typed as a user types them.
	public class OdraShellTests
	{
		// The AST that 'break after parsing' prints, one node a line, with ids and positions left out.
		private static string Tree(string query)
		{
			// Only lines that start with optional spaces and two numbers are kept as tree nodes.
			// The numbers and one following space are cut off, leaving the depth indentation in
			// place. The " (NS)" marker and everything from " (source" onward are also dropped, so
			// "3 12  IdentifierExpression (Person) (NS)" becomes " IdentifierExpression (Person)".
			string output = Shell.Run("break after parsing", query);
			return string.Join("\n", output.Split('\n')
				.Where(l => Regex.IsMatch(l, @"^ *\d+ +\d+ "))
				.Select(l => Regex.Replace(l, @"^ *\d+ +\d+ ", "").Replace(" (NS)", "")
					.Split(new[] { " (source" }, System.StringSplitOptions.None)[0]));
		}

		[Fact]
		public void ShellWelcomesPromptsAndEndsOnQuitOrEndOfInput()
		{
			string output = Shell.Run("quit", "2+3*4;");
			Assert.StartsWith("Welcome to Odra!\n", output);
			Assert.EndsWith("$ ", output);
			// quit ends the shell before 2+3*4 is read, so 14 never appears. The output still ends
			// with a prompt.
			Assert.DoesNotContain("14", output);
			// With no quit command, end of input also leaves the output ending with a prompt.
			Assert.EndsWith("$ ", Shell.Run("2;"));
		}

		[Fact]
		public void HelpPrintsEachCommandsText()
		{
			string output = Shell.Run("help", "help quit", "help break after", "help print", "help dump", "help output");
			Assert.Contains("quit, break after, print, dump, output", output);
			Assert.Contains("quit - stops osh", output);
			Assert.Contains("break after { parsing | typechecking", output);
			Assert.Contains("print { database | schema }", output);
			Assert.Contains("dump { database | schema }", output);
			Assert.Contains("output { raw | xml }", output);
		}

		[Fact]
		public void QueriesOnTheSampleDatabasePrintTheirResults()
		{
			string output = Shell.Run("2+3*4;", "Person.Name;", "Employee where Salary > 150;", "(Person as p).p.Name;",
				"create procedure five() : Integer { return 5; };", "five();");
			Assert.Contains("$ \n14\n", output);
			// Person.Name and (Person as p).p.Name are expected to print the same bag of two
			// references.
			Assert.Contains("$ \nbag {\n -> 6\n -> 9\n}\n\n$ \n-> 15\n\n$ \nbag {\n -> 6\n -> 9\n}\n", output);
			// Creating the procedure prints the reference -> 19 before five() prints 5.
			Assert.Contains("$ \n-> 19\n\n$ \n5\n", output);
		}

		[Fact]
		public void OutputSwitchesTheResultPrinter()
		{
			string output = Shell.Run("output xml", "Person.Name;", "output raw", "Person.Name;");
			Assert.Contains("<result>\n Kowalski\n Nowak\n</result>", output);
			Assert.Contains("bag {\n -> 6\n -> 9\n}", output);
		}

		[Fact]
		public void BreakAfterEachPhasePrintsTheTree()
		{
			Assert.Contains("IdentifierExpression (Person) (NS)", Shell.Run("break after parsing", "Person where Age > 30;"));
			Assert.Contains("IdentifierExpression (Age) (bag of ReferenceSignature)", Shell.Run("break after typechecking", "Person where Age > 30;"));
			string optimized = Shell.Run("break after optimization", "2 + 3;");
			Assert.Contains("Optimized program:\n2 + 3;", optimized);
			Assert.Contains("CompiledBinaryExpression (GrI)", Shell.Run("break after compilation", "Person where Age > 30;"));
			// A later break after execution takes effect over the earlier break after parsing, so
			// the query runs through to its result, 14.
			Assert.Contains("$ \n14\n", Shell.Run("break after parsing", "break after execution", "2+3*4;"));
		}

		[Fact]
		public void PrintAndDumpShowTheStores()
		{
			string output = Shell.Run("print database", "print schema", "dump database", "dump schema");
			Assert.Contains("Kowalski", output);
			Assert.Contains("Employs = ref Employee", output);
			Assert.Contains("Salary (Odra.Store.StoredObjects.IntegerObject)", output);
			Assert.Contains("Age (Odra.Store.StoredObjects.IntegerObject)", output);
			Assert.Contains("  WorksIn = ref Department [0..1]\n } [0..*]\n}", output);
		}

		[Fact]
		public void MistakesAreReportedAndTheShellGoesOn()
		{
			string output = Shell.Run("Person where;", "Person.Salary;", "Person.Age + 1;", "count(Person);",
				"create procedure sq(x : Integer) : Integer { return x * x; };", "sq(Person.Age);", "sq(7);", "1+1;");
			// Syntax and semantic errors echo the query with a caret under the reported column.
			// Column 13 here is the ';'. The shell goes on afterwards, as the later results 49 and
			// 2 show.
			Assert.Contains("Syntax error at line 1, column 13\nUnexpected ';'\nPerson where;\n            ^", output);
			Assert.Contains("Semantic error at line 1, column 8:\nUnknown identifier Salary", output);
			// Column 7 is the dot in Person.Age, where the bag of ages meets the single-value +
			// operator.
			Assert.Contains("Runtime error at line 1, column 7\nCannot convert a multivalued collection to a single element", output);
			Assert.Contains("Semantic error at line 1, column 1:\nCannot find procedure count(ComplexObjRefSignature)\ncount(Person);\n^", output);
			Assert.Contains("Runtime error at line 1, column 10\nCannot convert a multivalued collection to a single element\nsq(Person.Age);", output);
			Assert.Contains("$ \n49\n", output);
			Assert.Contains("$ \n2\n", output);
		}

		[Fact]
		public void WhereIsLooserThanLogicAndComparisonsAndDotIsTightest()
		{
			// The expected tree shows where as the outermost node and or over and. Comparisons sit
			// below and, and the dot sits deepest, under the =.
			Assert.Equal(
				"Program\n ExpressionStatement\n  WhereExpression\n   IdentifierExpression (Person)\n" +
				"   BinaryExpression (or)\n    BinaryExpression (and)\n     BinaryExpression (>)\n      IdentifierExpression (Age)\n      IntegerExpression (30)\n" +
				"     BinaryExpression (=)\n      DotExpression\n       IdentifierExpression (Name)\n       IdentifierExpression (x)\n      StringExpression (\"N\")\n" +
				"    BinaryExpression (<)\n     IdentifierExpression (Age)\n     IntegerExpression (5)",
				Tree("Person where Age > 30 and Name.x = \"N\" or Age < 5;"));
		}

		[Fact]
		public void ArithmeticIsLeftAssociativeWithProductsFirstAndNamingLooserThanDot()
		{
			// Left association gives (10-4)-3 = 3; grouping from the right would give 10-(4-3) =
			// 9.
			Assert.Contains("$ \n3\n", Shell.Run("10-4-3;"));
			Assert.Contains("$ \n20\n", Shell.Run("(2+3)*4;"));
			Assert.Equal(
				"Program\n ExpressionStatement\n  AsExpression (n)\n   DotExpression\n    IdentifierExpression (Person)\n    IdentifierExpression (Name)",
				Tree("Person.Name as n;"));
		}

		[Fact]
		public void LiteralsAreScannedWithTheirTypes()
		{
			// Commas nest to the left, ((2.5, 7), "a b"), false, and each literal keeps its own
			// node type.
			Assert.Equal(
				"Program\n ExpressionStatement\n  CommaExpression\n   CommaExpression\n    CommaExpression\n" +
				"     DoubleExpression (2.5)\n     IntegerExpression (7)\n    StringExpression (\"a b\")\n   BooleanExpression (\"False\")",
				Tree("2.5, 7, \"a b\", false;"));
			// x.1 is scanned as a dot followed by a number, not as a double literal.
			Assert.Contains("DotExpression", Tree("x.1;"));
		}

		[Fact]
		public void SyntaxErrorsGiveTheirPositions()
		{
			// "Person.Name" is 11 characters long, so column 12 is the position just past the end,
			// where a ';' was expected.
			Assert.Contains("Syntax error at line 1, column 12\nUnexpected end of query", Shell.Run("Person.Name"));
			Assert.Contains("Syntax error at line 1, column 3\nUnexpected '$'", Shell.Run("3 $ 4;"));
			Assert.Contains("Syntax error at line 1, column 1\nUnterminated string literal", Shell.Run("\"abc;"));
			// 99999999999 is larger than 2147483647, the largest 32-bit signed integer.
			Assert.Contains("Syntax error at line 1, column 1\nInteger literal out of range", Shell.Run("99999999999;"));
			// Unary minus is not accepted, unlike the unary plus checked in the semantics tests.
			Assert.Contains("Syntax error at line 1, column 1\nUnexpected '-'", Shell.Run("-5;"));
		}
	}
}
