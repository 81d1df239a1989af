/*
 * Turns an SBQL syntax tree back into query text by visiting each node and returning a string
 * built from its children's strings. Conversion nodes (to-single, dereference, to-bag, to-double,
 * to-string) return their operand's text unchanged, so coercions added to the tree leave no trace
 * in the output. Operands of infix and prefix nodes go through InsertBrackets, which wraps
 * compound operands in parentheses and leaves literals and identifiers bare. Statements end with
 * ";\n", and procedure bodies are flattened onto one line.
 */
using System;

using Odra.Exceptions;
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Statements;
using Odra.SBQL.AbstractSyntax.Expressions;
using Odra.SBQL.AbstractSyntax.Declarations;

namespace Odra.Debug.Printers {
	public class SourcePrinter  : Odra.SBQL.AbstractSyntax.ASTAdapter {
	
		// Program

		public override Object Visit(Program stmt, Object attr) {
			// A program prints as the text of its single child A.
			return stmt.A.Accept(this, null);
		}

		public override Object Visit(ExpressionStatement expr, Object attr) {
			// Each expression statement gets its own terminator and newline, e.g. "x;\n".
			return expr.E.Accept(this, null) + ";\n";
		}
		
		public override Object Visit(ToSingleExpression expr, Object attr) {
			return expr.E.Accept(this, null);
		}


		public override Object Visit(DereferenceExpression expr, Object attr) {
			return expr.E.Accept(this, null);
		}

		/// <summary>
		/// Example: E1 is identifier emp and E2 is binary sal &gt; 10, giving "emp where (sal &gt;
		/// 10)".
		/// </summary>
		public override Object Visit(WhereExpression expr, Object attr) {
			string str1 = (string) expr.E1.Accept(this, null);
			string str2 = (string) expr.E2.Accept(this, null);
			return InsertBrackets(expr.E1, str1)
				+ " where "
				+ InsertBrackets(expr.E2, str2);
		}

		public override Object Visit(CommaExpression expr, Object attr) {
			// The attr passed down becomes " " when attr is null, since null concatenates as empty
			// text. None of the visits here read attr, so it does not change the output.
			string str1 = (string) expr.E1.Accept(this, " " + attr);
			string str2 = (string) expr.E2.Accept(this, " " + attr);
			return InsertBrackets(expr.E1, str1)
				+ ", "
				+ InsertBrackets(expr.E2, str2);
		}

		public override Object Visit(JoinExpression expr, Object attr) {
			string str1 = (string) expr.E1.Accept(this, null);
			string str2 = (string) expr.E2.Accept(this, null);
			return InsertBrackets(expr.E1, str1)
				+ " join "
				+ InsertBrackets(expr.E2, str2);
		}

		public override Object Visit(DotExpression expr, Object attr) {
			string str1 = (string) expr.E1.Accept(this, null);
			string str2 = (string) expr.E2.Accept(this, null);
			return InsertBrackets(expr.E1, str1)
				+ "."
				+ InsertBrackets(expr.E2, str2);
		}
		
		public override Object Visit(BinaryExpression expr, Object attr) {
			string str1 = (string) expr.E1.Accept(this, null);
			string str2 = (string) expr.E2.Accept(this, null);
			// The operator is spelled by its own Spell method and surrounded by single spaces.
			return InsertBrackets(expr.E1, str1) + " " + expr.O.Spell() + " " + InsertBrackets(expr.E2, str2);
		}

		public override Object Visit(InExpression expr, Object attr) {
			string str1 = (string) expr.E1.Accept(this, null);
			string str2 = (string) expr.E2.Accept(this, null);
			return InsertBrackets(expr.E1, str1) + " in " + InsertBrackets(expr.E2, str2);
		}

		public override Object Visit(UnaryExpression expr, Object attr) {
			string str = (string) expr.E.Accept(this, null);
			// The operator is prefixed with no space, and a compound operand is bracketed, e.g.
			// "-(a + b)".
			return expr.O.Spell() + InsertBrackets(expr.E, str);
		}

		public override Object Visit(ToBagExpression expr, Object attr) {
			return expr.E.Accept(this, null);
		}

		public override Object Visit(ToDoubleExpression expr, Object attr) {
			return expr.E.Accept(this, null);
		}

		public override Object Visit(ToStringExpression expr, Object attr) {
			return expr.E.Accept(this, null);
		}

		public override Object Visit(SequentialStatement stmt, Object attr) {
			// The parts are simply concatenated, because each child statement already ends with
			// its own newline.
			return (string) stmt.S1.Accept(this, null) + stmt.S2.Accept(this, null);
		}

		public override Object Visit(ReturnStatement stmt, Object attr) {
			string str = (string) stmt.E.Accept(this, null);
			// An empty return expression yields "", giving "return;\n"; otherwise the result is
			// "return x;\n".
			return "return" + (str.Length > 0 ? " " + str : "") + ";\n";
		}

		public override Object Visit(EmptyExpression expr, Object attr) {
			return "";
		}

		public override Object Visit(ParamProcCallExpression expr, Object attr) {
			// Actual parameters are not bracketed, and sequences join with "; ", e.g. "f(a; b)".
			return expr.I.V + "(" + expr.P1.Accept(this, null) + ")";
		}

		public override Object Visit(SingleActualParameter par, Object attr) {
			return par.E.Accept(this, null);
		}

		public override Object Visit(ActualParameterSequence par, Object attr) {
			return par.P1.Accept(this, null) + "; " + par.P2.Accept(this, null);
		}

		public override Object Visit(EmptyActualParameterSequence par, Object attr) {
			return "";
		}

		public override Object Visit(CreateProcedureExpression expr, Object attr) {
			ProcedureHeader h = expr.D.H;
			// The parameter list and result type appear only when present. Body newlines become
			// spaces, so a body of "return x;\n" gives "create procedure p(x : int) : int { return
			// x; }".
			return "create procedure " + h.I.V + "(" + (h.P != null ? h.P.Accept(this, null) : "") + ")"
				+ (h.R != null ? " : " + h.R.V : "") + " { " + ((string) expr.D.S.Accept(this, null)).Replace("\n", " ") + "}";
		}

		public override Object Visit(SingleFormalParameter par, Object attr) {
			return par.I1.V + " : " + par.I2.V;
		}

		public override Object Visit(FormalParameterSequence par, Object attr) {
			return par.P1.Accept(this, null) + "; " + par.P2.Accept(this, null);
		}

		public override Object Visit(EmptyFormalParameterSequence par, Object attr) {
			return "";
		}
		
		public override Object Visit(IdentifierExpression expr, Object attr) {
			return expr.L.V;
		}
		
		public override Object Visit(IntegerExpression expr, Object attr) {
			return "" + expr.L.V;
		}

		public override Object Visit(DoubleExpression expr, Object attr) {
			return "" + expr.L.V;
		}
		
		public override Object Visit(StringExpression expr, Object attr) {
			// The literal text is placed between double quotes as it is.
			return "\"" + expr.L.V + "\"";
		}
												
		public override Object Visit(BooleanExpression expr, Object attr) {
			return "" + expr.L.V;
		}

		public override Object Visit(AsExpression expr, Object attr) {
			string str = (string) expr.E.Accept(this, null);
			return InsertBrackets(expr.E, str) + " as " + expr.L.V;
		}

		public override Object Visit(GroupAsExpression expr, Object attr) {
			string str = (string) expr.E.Accept(this, null);
			return InsertBrackets(expr.E, str) + " group as " + expr.L.V;
		}
		
		/// <summary>
		/// Conversion wrappers are stripped recursively first, so the bracket decision depends on
		/// the real operand. For example, to-double around literal 3 stays "3", while to-single
		/// around a dot expression becomes "(a.b)".
		/// </summary>
		private string InsertBrackets(Expression e, string estr) {
			// conversions the type checker inserted print as their operand
			if (e is ToSingleExpression) return InsertBrackets(((ToSingleExpression) e).E, estr);
			if (e is DereferenceExpression) return InsertBrackets(((DereferenceExpression) e).E, estr);
			if (e is ToBagExpression) return InsertBrackets(((ToBagExpression) e).E, estr);
			if (e is ToDoubleExpression) return InsertBrackets(((ToDoubleExpression) e).E, estr);
			if (e is ToStringExpression) return InsertBrackets(((ToStringExpression) e).E, estr);
			// Everything other than a literal or identifier is bracketed, even where no ambiguity
			// exists, e.g. a dot nested on the right prints "a.(b.c)".
			if ((e is IntegerExpression)
				|| (e is DoubleExpression)
				|| (e is StringExpression)
				|| (e is BooleanExpression)
				|| (e is IdentifierExpression))
				return estr;
			else
				return "(" + estr + ")";
		}
		
	}

}
