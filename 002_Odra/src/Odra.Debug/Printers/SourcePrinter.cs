using System;

using Odra.Exceptions;
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Statements;
using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.Debug.Printers {
	public class SourcePrinter  : Odra.SBQL.AbstractSyntax.ASTAdapter {
	
		// Program

		public override Object Visit(Program stmt, Object attr) {
			return stmt.A.Accept(this, null);
		}

		public override Object Visit(ExpressionStatement expr, Object attr) {
			return expr.E.Accept(this, null) + ";\n";
		}
		
		public override Object Visit(ToSingleExpression expr, Object attr) {
			return expr.E.Accept(this, null);
		}


		public override Object Visit(DereferenceExpression expr, Object attr) {
			return expr.E.Accept(this, null);
		}

		public override Object Visit(WhereExpression expr, Object attr) {
			string str1 = (string) expr.E1.Accept(this, null);
			string str2 = (string) expr.E2.Accept(this, null);
			return InsertBrackets(expr.E1, str1)
				+ " where "
				+ InsertBrackets(expr.E2, str2);
		}

		public override Object Visit(CommaExpression expr, Object attr) {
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
			return str1 + " " + expr.O.Spell() + " " + str2;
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
		
		private string InsertBrackets(Expression e, string estr) {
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
