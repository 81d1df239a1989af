/*
 * Prints an indented text dump of a parsed SBQL syntax tree to a caller-supplied writer, one line
 * per visited node. Each Visit override writes the node's own id, its parent's id, the current
 * indent, the node kind and, for expressions, its signature and source position, then passes a
 * longer indent to its children through Accept so that nesting shows as leading spaces. Children
 * are visited left to right after the parent line, so the output is a pre-order walk. The helper
 * methods at the end build the id columns and the signature and source suffixes.
 */
using System;
using System.IO;
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Declarations;
using Odra.SBQL.AbstractSyntax.Expressions;
using Odra.SBQL.AbstractSyntax.Statements;
using Odra.SBQL.Engine.Interpreter;

namespace Odra.Debug.Printers
{
	/// <summary>
	/// Visitor that only writes text and builds nothing; every override shown returns null, so
	/// callers should ignore the result of Accept.
	/// </summary>
	public class AstPrinter : ASTAdapter
	{
		/// <summary>
		/// All output goes to this writer rather than the system console, because the field name
		/// hides System.Console inside the class.
		/// </summary>
		public TextWriter Console;

		public AstPrinter(TextWriter writer)
		{
			this.Console = writer;
		}

		/// <summary>
		/// Root entry point: attr is the starting indent, normally an empty string, and each level
		/// adds one space.
		/// </summary>
		public override object Visit(Program ast, object attr)
		{
			// The root has no parent node, so the parent column is filled with a padded 0 instead
			// of calling GetParentNodeInfo.
			this.Console.WriteLine(GetNodeIDInfo(ast.NodeID) + " " + GetNodeIDInfo(0) + " " + attr + "Program");
			// Statement visits append the space after attr while expression visits prepend it;
			// because attr holds only spaces, both give the same indent one character deeper.
			ast.A.Accept(this, attr + " ");
			return null;
		}

		public override object Visit(CreateProcedureStatement stmt, object attr)
		{
			// Statement visits read Parent.NodeID directly, so they expect the parent link to be
			// set, unlike expression visits, which go through GetParentNodeInfo and print NoP when
			// there is no parent.
			this.Console.WriteLine(GetNodeIDInfo(stmt.NodeID) + " " + GetNodeIDInfo(stmt.Parent.NodeID) + " " + attr + "CreateProcedureStatement");
			stmt.S.Accept(this, attr + " ");
			return null;
		}

		public override object Visit(DeclarationStatement stmt, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(stmt.NodeID) + " " + GetNodeIDInfo(stmt.Parent.NodeID) + " " + attr + "DeclarationStatement");
			stmt.D.Accept(this, attr + " ");
			return null;
		}

		public override object Visit(VariableDeclaration dec, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(dec.NodeID) + " " + GetNodeIDInfo(dec.Parent.NodeID) + " " + attr + "VariableDeclaration");
			return null;
		}

		public override object Visit(SequentialStatement stmt, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(stmt.NodeID) + " " + GetNodeIDInfo(stmt.Parent.NodeID) + " " + attr + "SequentialStatement");
			// S1 is printed fully before S2, so a chain of sequential statements lists in source
			// order.
			stmt.S1.Accept(this, attr + " ");
			stmt.S2.Accept(this, attr + " ");
			return null;
		}

		public override object Visit(CreateExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"CreateExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(ParamProcCallExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"ParamProcCallExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.P1.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(InsertExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"InsertExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(DeleteExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"DeleteExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
	
				public override object Visit(AssignmentExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"AssignmentExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			// Left side before right side, so the assigned target appears directly under the
			// AssignmentExpression line.
			expr.E1.Accept(this, " " + attr);
			expr.E2.Accept(this, " " + attr);
			return null;
		}


		public override object Visit(ToBagExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"ToBagExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(ToSequenceExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"ToSequenceExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(ToSingleExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"ToSingleExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(ToStructExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"ToStructExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(DereferenceExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"DereferenceExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(FunctionCallExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"FunctionCallExpression (" + expr.L.V + ") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(WhereExpression expr, object attr)
		{
			// Where, Join and Dot, like IdentifierExpression, also show their
			// LowerScope-UpperScope pair, so the scope bounds stored on these nodes can be checked
			// against the tree.
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"WhereExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr) +
				" (scopes: " + expr.LowerScope + "-" + expr.UpperScope + ")");
			expr.E1.Accept(this, " " + attr);
			expr.E2.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(CommaExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"CommaExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E1.Accept(this, " " + attr);
			expr.E2.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(JoinExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"JoinExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr) +
				" (scopes: " + expr.LowerScope + "-" + expr.UpperScope + ")");
			expr.E1.Accept(this, " " + attr);
			expr.E2.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(DotExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"DotExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr) +
				" (scopes: " + expr.LowerScope + "-" + expr.UpperScope + ")");
			expr.E1.Accept(this, " " + attr);
			expr.E2.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(BinaryExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"BinaryExpression (" + expr.O.Spell() + ") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E1.Accept(this, " " + attr);
			expr.E2.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(CompiledBinaryExpression expr, object attr)
		{
			// Unlike BinaryExpression, O here is spelled through Instruction.SpellInstruction, so
			// the bracket shows an interpreter instruction name.
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"CompiledBinaryExpression (" + Instruction.SpellInstruction(expr.O) + ") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E1.Accept(this, " " + attr);
			expr.E2.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(UnaryExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"UnaryExpression (" + expr.O.Spell() + ") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
		
		public override object Visit(IdentifierExpression expr, object attr)
		{
			// Identifiers are leaves: the name and scope range are printed and no child is
			// visited.
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"IdentifierExpression (" + expr.L.V + ") " + GetSignatureInfo(expr) + GetSourceInfo(expr) +
				" (scopes: " + expr.LowerScope + "-" + expr.UpperScope + ")");
			return null;
		}
		
		public override object Visit(IntegerExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"IntegerExpression (" + expr.L.V + ") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			return null;
		}

		public override object Visit(DoubleExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"DoubleExpression (" + expr.L.V + ") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			return null;
		}

		public override object Visit(StringExpression expr, object attr)
		{
			// The literal is wrapped in quotes so empty or space-padded strings remain visible in
			// the dump.
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"StringExpression (\"" + expr.L.V + "\") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			return null;
		}

		public override object Visit(BooleanExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"BooleanExpression (\"" + expr.L.V + "\") "	+ GetSignatureInfo(expr) + GetSourceInfo(expr));
			return null;
		}
		
		public override object Visit(AsExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"AsExpression (" + expr.L.V + ") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
				
		public override object Visit(GroupAsExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"GroupAsExpression (\"" + expr.L.V + "\") " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(ExpressionStatement stmt, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(stmt.NodeID) + " " + GetNodeIDInfo(stmt.Parent.NodeID) + " " + attr + "ExpressionStatement");
			stmt.E.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(ToDoubleExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"ToDoubleExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(ToStringExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"ToStringExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E.Accept(this, " " + attr);
			return null;
		}
		

		public override object Visit(InExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"InExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.E1.Accept(this, " " + attr);
			expr.E2.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(CreateProcedureExpression expr, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"CreateProcedureExpression " + GetSignatureInfo(expr) + GetSourceInfo(expr));
			expr.D.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(ProcedureDeclaration decl, object attr)
		{
			// Declarations are not expressions, so there is no signature part; decl.H.I.V gives
			// the procedure name, and only the body S is descended into.
			this.Console.WriteLine(GetNodeIDInfo(decl.NodeID) + " " + GetParentNodeInfo(decl) + " " + attr +
				"ProcedureDeclaration (" + decl.H.I.V + ")" + GetSourceInfo(decl));
			decl.S.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(ReturnStatement stmt, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(stmt.NodeID) + " " + GetParentNodeInfo(stmt) + " " + attr + "ReturnStatement");
			stmt.E.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(EmptyExpression expr, object attr)
		{
			// No source position is appended for this node, only the id, parent and signature
			// columns.
			this.Console.WriteLine(GetNodeIDInfo(expr.NodeID) + " " + GetParentNodeInfo(expr) + " " + attr +
				"EmptyExpression " + GetSignatureInfo(expr));
			return null;
		}

		public override object Visit(SingleActualParameter par, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(par.NodeID) + " " + GetParentNodeInfo(par) + " " + attr + "SingleActualParameter");
			par.E.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(ActualParameterSequence par, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(par.NodeID) + " " + GetParentNodeInfo(par) + " " + attr + "ActualParameterSequence");
			par.P1.Accept(this, " " + attr);
			par.P2.Accept(this, " " + attr);
			return null;
		}

		public override object Visit(EmptyActualParameterSequence par, object attr)
		{
			this.Console.WriteLine(GetNodeIDInfo(par.NodeID) + " " + GetParentNodeInfo(par) + " " + attr + "EmptyActualParameterSequence");
			return null;
		}

		/// <summary>
		/// Builds the bracketed signature text: "(NS)" when no signature has been assigned,
		/// otherwise bag/sequence prefixes followed by the signature's runtime type name details.
		/// </summary>
		private string GetSignatureInfo(Expression expr)
		{
			string info = null;
			if (expr.Signature == null)
				info = "(NS)";
			else
			{
				// Both prefixes are tested independently, so a signature reporting both would
				// print "bag of sequence of ".
				info = "(" + (expr.Signature.IsBag() ? "bag of " : "")
					+ (expr.Signature.IsSequence() ? "sequence of " : "");
				// For a struct signature the runtime type name of each member is appended with a
				// trailing space, e.g. two members give "(struct A B " and then Trim removes the
				// last space before the closing bracket.
				if (expr.Signature is Odra.SBQL.QuerySignature.StructSignature)
				{
					info += "struct ";
					System.Collections.IEnumerator e2 = ((Odra.SBQL.QuerySignature.StructSignature)expr.Signature).GetStructEnumerator();
					while (e2.MoveNext())
						info += e2.Current.GetType().Name + " ";
					info = info.Trim();
				}
				else
					if (expr.Signature is Odra.SBQL.QuerySignature.ValueSignature)
					info += expr.Signature.GetType().Name + "," + ((Odra.SBQL.QuerySignature.ValueSignature)expr.Signature).ValueType.GetType().Name;
				else
					info += expr.Signature.GetType().Name;
				info += ")";
			}
			if (info == null)
				info = "(unknown signature)";
			return info;
		}

		private string GetSourceInfo(AbstractSyntaxTree tree)
		{
			// Always appended with a leading space so it can follow the signature text directly.
			return " (source: " + tree.Line + ", " + tree.Column + ")";
		}

		private string GetParentNodeInfo(AbstractSyntaxTree expr)
		{
			// PadLeft only widens, so id 7 becomes "  7" while 1234 stays "1234" and breaks column
			// alignment.
			return (expr.Parent == null) ? "NoP" : expr.Parent.NodeID.ToString().PadLeft(3, ' ');
		}

		private string GetNodeIDInfo(int id)
		{
			// Pads ids to three characters so ids below 1000 line up in a fixed-width column.
			return id.ToString().PadLeft(3, ' ');
		}
	}
}
