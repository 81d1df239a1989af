/*
 * Turns SBQL source text into CUP Symbols for the parser. The constructor reads the whole reader
 * into one string, and next_token walks it with a cursor. Only Read moves the cursor, and it keeps
 * the line and column counts, so each Token carries the place where it starts. Token kinds are
 * tried in a fixed order: numbers, quoted strings, names, then operators of one or two characters.
 * Names are checked as booleans first, then keywords, then identifiers. Errors become
 * SyntaxErrorException with positions shifted to 1-based.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using TUVienna.CS_CUP.Runtime;
using Odra.Exceptions;

namespace Odra.SBQL.SyntacticAnalyzer
{
	// Scanner of SBQL: gives Tokens with 0-based line and column; the parser actions add one to each.
	public class Lexer : Scanner
	{
		/// <summary>
		/// Filled once by the static constructor and shared by every Lexer. The lookup is by exact
		/// name and is case-sensitive, so "Where" becomes an IDENTIFIER, unlike true and false,
		/// which are compared lowercased.
		/// </summary>
		private static Hashtable keywords = new Hashtable();
		/// <summary>
		/// Two-character keys such as "&gt;=", "&lt;=", "&lt;&gt;" and ":=" begin with a character
		/// that is also a one-character key, which lets next_token try the pair first and fall back
		/// to the single character.
		/// </summary>
		private static Hashtable operators = new Hashtable();

		private string input;
		/// <summary>
		/// Index of the next unread character; line and column are 0-based and change only in Read.
		/// </summary>
		private int position;
		private int line;
		private int column;

		static Lexer()
		{
			keywords["where"] = Symbols.WHERE;
			keywords["join"] = Symbols.JOIN;
			keywords["as"] = Symbols.AS;
			keywords["group"] = Symbols.GROUP;
			keywords["create"] = Symbols.CREATE;
			keywords["procedure"] = Symbols.PROCEDURE;
			keywords["return"] = Symbols.RETURN;
			keywords["class"] = Symbols.CLASS;
			keywords["delete"] = Symbols.DELETE;
			keywords["insert"] = Symbols.INSERT;
			keywords["in"] = Symbols.IN;
			keywords["or"] = Symbols.OR;
			keywords["and"] = Symbols.AND;
			keywords["union"] = Symbols.UNION;

			operators[">="] = Symbols.GREATEREQUALS;
			operators["<="] = Symbols.LOWEREQUALS;
			operators["<>"] = Symbols.NOT_EQUALS;
			operators[":="] = Symbols.ASSIGN;
			operators[";"] = Symbols.SEMICOLON;
			operators[":"] = Symbols.COLON;
			operators["+"] = Symbols.PLUS;
			operators["-"] = Symbols.MINUS;
			operators["*"] = Symbols.TIMES;
			operators["/"] = Symbols.DIVIDE;
			operators["%"] = Symbols.MODULO;
			operators["("] = Symbols.LPAREN;
			operators[")"] = Symbols.RPAREN;
			operators["="] = Symbols.EQUALS;
			operators["."] = Symbols.DOT;
			operators[","] = Symbols.COMMA;
			operators["{"] = Symbols.LCURLY;
			operators["}"] = Symbols.RCURLY;
			operators[">"] = Symbols.GREATER;
			operators["<"] = Symbols.LOWER;
		}

		public Lexer(TextReader r)
		{
			input = r.ReadToEnd();
		}

		/// <summary>
		/// Returns -1 past the end of the input, which no char value equals, so callers test for
		/// &gt;= 0 before casting to char.
		/// </summary>
		private int Peek(int ahead)
		{
			return position + ahead < input.Length ? input[position + ahead] : -1;
		}

		private int Peek()
		{
			return Peek(0);
		}

		private char Read()
		{
			char c = input[position++];
			if (c == '\n')
			{
				line++;
				column = 0;
			}
			else
				column++;
			return c;
		}

		/// <summary>
		/// The c &gt;= 0 guard keeps the -1 end marker from reaching char.IsLetterOrDigit.
		/// </summary>
		private static bool IsNameChar(int c)
		{
			return c == '_' || c == '$' || (c >= 0 && char.IsLetterOrDigit((char)c));
		}

		public Symbol next_token()
		{
			// Whitespace is skipped before the start position is taken, so a position points at
			// the token's first character.
			while (Peek() >= 0 && char.IsWhiteSpace((char)Peek()))
				Read();

			int startLine = line;
			int startColumn = column;
			if (Peek() < 0)
				return new Token(startLine, startColumn, Symbols.EOF);

			char c = Read();
			StringBuilder text = new StringBuilder();
			text.Append(c);

			if (char.IsDigit(c))
			{
				while (Peek() >= 0 && char.IsDigit((char)Peek()))
					text.Append(Read());
				// a dot starts a fraction only when a digit follows it
				if (Peek() == '.' && Peek(1) >= 0 && char.IsDigit((char)Peek(1)))
				{
					text.Append(Read());
					while (Peek() >= 0 && char.IsDigit((char)Peek()))
						text.Append(Read());
					return new Token(startLine, startColumn, Symbols.DOUBLE_LITERAL,
						double.Parse(text.ToString(), CultureInfo.InvariantCulture));
				}
				int value;
				// NumberStyles.None accepts digits only. A value above int.MaxValue, such as
				// 2147483648, fails TryParse and throws instead of wrapping.
				if (!int.TryParse(text.ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out value))
					throw new SyntaxErrorException("Integer literal out of range: " + text, startLine + 1, startColumn + 1);
				return new Token(startLine, startColumn, Symbols.INTEGER_LITERAL, value);
			}

			if (c == '"')
			{
				// The opening quote is dropped from text, and the closing one is consumed by Read
				// without being appended, so the value has no quotes. There are no escapes, and a
				// newline or the end of input before the closing quote throws.
				text.Length = 0;
				while (Peek() >= 0 && Peek() != '"' && Peek() != '\n')
					text.Append(Read());
				if (Peek() != '"')
					throw new SyntaxErrorException("Unterminated string literal", startLine + 1, startColumn + 1);
				Read();
				return new Token(startLine, startColumn, Symbols.STRING_LITERAL, text.ToString());
			}

			if (IsNameChar(c))
			{
				while (IsNameChar(Peek()))
					text.Append(Read());
				string name = text.ToString();
				string lower = name.ToLower(CultureInfo.InvariantCulture);
				// Booleans match in any case, so "TRUE" gives true. Because this test comes before
				// the keyword lookup, a name spelled true can never be an identifier.
				if (lower == "true" || lower == "false")
					return new Token(startLine, startColumn, Symbols.BOOLEAN_LITERAL, lower == "true");
				if (keywords.ContainsKey(name))
					return new Token(startLine, startColumn, (int)keywords[name], name);
				return new Token(startLine, startColumn, Symbols.IDENTIFIER, name);
			}

			// Longest match: ":=" wins over ":", but in "<5" the pair "<5" is not a key, so only
			// "<" is taken, giving LOWER.
			if (Peek() >= 0 && operators.ContainsKey(c.ToString() + (char)Peek()))
				text.Append(Read());
			// Any character that starts no token, such as '#', ends the scan with an error at its
			// position.
			if (!operators.ContainsKey(text.ToString()))
				throw new SyntaxErrorException("Unexpected character '" + c + "'", startLine + 1, startColumn + 1);
			return new Token(startLine, startColumn, (int)operators[text.ToString()], text.ToString());
		}
	}
}
