/*
 * Walks a syntax tree as a visitor, passing a null attribute to each child and returning null from
 * each visit shown. Most visits only recurse. The binary expression visit picks a typed
 * instruction code from its operands' value types and operator, then swaps the node in its parent
 * for a compiled binary node. Children are handled before their parent acts, so nested binary
 * operands are compiled bottom-up. Every node this pass compiles must already carry a Signature.
 */
using System;
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Declarations;
using Odra.SBQL.AbstractSyntax.Expressions;
using Odra.SBQL.AbstractSyntax.Statements;
using Odra.SBQL.QuerySignature;
using Odra.SBQL.Engine.Interpreter;
using Odra.Exceptions;
using Terminals = Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.Engine.CodeGenerator
{
	/// <summary>
	/// Summary description for SBQLCodeGenerator.
	/// </summary>
	public class SBQLCodeGenerator : ASTAdapter
	{
		#region Programs, statements and declarations

		/// <summary>
		/// Entry point of the pass: the program body is reached through A, and the incoming attr is
		/// never used here or below.
		/// </summary>
		public override object Visit(Program prg, Object attr)
		{
			prg.A.Accept(this,null);
			return null;
		}

		/// <summary>
		/// S1's subtree is fully rewritten before S2 is entered.
		/// </summary>
		public override object Visit(SequentialStatement stmt, Object attr)
		{
			stmt.S1.Accept(this,null);
			stmt.S2.Accept(this,null);
			return null;
		}

		/// <summary>
		/// Both sides are walked so that binary expressions inside either side get compiled; the
		/// assignment node itself is kept.
		/// </summary>
		public override object Visit(AssignmentExpression expr, Object attr)
		{
			expr.E1.Accept(this,null);
			expr.E2.Accept(this,null);
			return null;
		}

		public override object Visit(InsertExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(DeleteExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(CreateExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(CommaExpression expr, Object attr)
		{
			expr.E1.Accept(this,null);
			expr.E2.Accept(this,null);
			return null;
		}

		/// <summary>
		/// The conversion node stays as it is; only its operand subtree can be rewritten.
		/// </summary>
		public override object Visit(ToBagExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(InExpression expr, Object attr)
		{
			expr.E1.Accept(this,null);
			expr.E2.Accept(this,null);
			return null;
		}

		public override object Visit(JoinExpression expr, Object attr)
		{
			expr.E1.Accept(this,null);
			expr.E2.Accept(this,null);
			return null;
		}

		public override object Visit(WhereExpression expr, Object attr)
		{
			expr.E1.Accept(this,null);
			expr.E2.Accept(this,null);
			return null;
		}

		public override object Visit(DotExpression expr, Object attr)
		{
			expr.E1.Accept(this,null);
			expr.E2.Accept(this,null);
			return null;
		}

		public override object Visit(ReturnStatement stmt, Object attr)
		{
			stmt.E.Accept(this,null);
			return null;
		}

		public override object Visit(SingleActualParameter expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(ActualParameterSequence expr, Object attr)
		{
			expr.P1.Accept(this,null);
			expr.P2.Accept(this,null);
			return null;
		}

		/// <summary>
		/// Only P1 is walked, so binary expressions in the actual parameters get compiled.
		/// </summary>
		public override object Visit(ParamProcCallExpression expr, Object attr)
		{
			expr.P1.Accept(this,null);
			return null;
		}

		public override object Visit(CreateProcedureExpression expr, Object attr)
		{
			expr.D.S.Accept(this,null);
			return null;
		}


		public override object Visit(EmptyActualParameterSequence par, Object attr)
		{
			return null;
		}

		/// <summary>
		/// Operands are visited first, so any binary expression nested in E1 or E2 has already
		/// replaced itself in this node through ReplaceChild before this node is compiled.
		/// </summary>
		public override object Visit(BinaryExpression expr, Object attr)
		{
			expr.E1.Accept(this, null);
			expr.E2.Accept(this, null);
			// A union keeps its plain BinaryExpression form with no instruction code, though its
			// operands were still compiled above.
			if (expr.O.V == Terminals.Operator.UNION)
				return null;
			// Signatures must already be set and must reduce to a ValueSignature; a null or other
			// kind fails at the cast or the ValueType read below.
			Signature sig1 = expr.E1.Signature;
			Signature sig2 = expr.E2.Signature;
			// Binders may nest, so unwrapping repeats: a binder wrapping a binder wrapping an
			// integer value ends at the integer ValueSignature.
			while (sig1 is BinderSignature)
				sig1 = ((BinderSignature)sig1).Value;
			while (sig2 is BinderSignature)
				sig2 = ((BinderSignature)sig2).Value;
			TypeDenoter valueType1 = ((ValueSignature)sig1).ValueType;
			TypeDenoter valueType2 = ((ValueSignature)sig2).ValueType;
			int type = 0;
			// Both operands must share one value type; integer plus integer picks AddI, while
			// integer plus real matches no branch and throws CodeGeneratorException below.
			if (valueType1 is IntegerTypeDenoter && valueType2 is IntegerTypeDenoter) 
			{
				switch(expr.O.V) 
				{
					case Terminals.Operator.PLUS: type = Instruction.AddI;
						break;
					case Terminals.Operator.MINUS: type = Instruction.SubI;
						break;
					case Terminals.Operator.TIMES: type = Instruction.MulI;
						break;
					case Terminals.Operator.DIVIDE: type = Instruction.DivI;
						break;
					case Terminals.Operator.GREATER: type = Instruction.GrI;
						break;
					case Terminals.Operator.LOWER: type = Instruction.LoI;
						break;
					case Terminals.Operator.GREATEREQUALS: type = Instruction.GreI;
						break;
					case Terminals.Operator.LOWEREQUALS: type = Instruction.LoeI;
						break;
					case Terminals.Operator.EQUALS: type = Instruction.EqI;
						break;
					case Terminals.Operator.NOTEQUALS: type = Instruction.NeI;
						break;
					case Terminals.Operator.MODULO: type = Instruction.ModI;
						break;
					// Integer operators with no case here, such as AND or OR, raise
					// ImplementationException rather than CodeGeneratorException.
					default: throw new ImplementationException("Unsupported operation on integer values.");
				}
			}
			else if(valueType1 is RealTypeDenoter && valueType2 is RealTypeDenoter) 
			{
				// Reals accept the same eleven arithmetic and comparison operators as integers,
				// mapped to the D variants.
				switch(expr.O.V) 
				{
					case Terminals.Operator.PLUS: type = Instruction.AddD;
						break;
					case Terminals.Operator.MINUS: type = Instruction.SubD;
						break;
					case Terminals.Operator.GREATER: type = Instruction.GrD;
						break;
					case Terminals.Operator.LOWER: type = Instruction.LoD;
						break;
					case Terminals.Operator.GREATEREQUALS: type = Instruction.GreD;
						break;
					case Terminals.Operator.LOWEREQUALS: type = Instruction.LoeD;
						break;
					case Terminals.Operator.EQUALS: type = Instruction.EqD;
						break;
					case Terminals.Operator.NOTEQUALS: type = Instruction.NeD;
						break;
					case Terminals.Operator.MODULO: type = Instruction.ModD;
						break;
					case Terminals.Operator.TIMES: type = Instruction.MulD;
						break;
					case Terminals.Operator.DIVIDE: type = Instruction.DivD;
						break;
					default: throw new ImplementationException("Unsupported operation on real values.");
				}
			}
			else if(valueType1 is StringTypeDenoter && valueType2 is StringTypeDenoter) 
			{
				// Strings allow only concatenation through PLUS and the two equality tests.
				switch(expr.O.V) 
				{
					case Terminals.Operator.PLUS: type = Instruction.AddS;
						break;
					case Terminals.Operator.EQUALS: type = Instruction.EqS;
						break;
					case Terminals.Operator.NOTEQUALS: type = Instruction.NeS;
						break;
					default: throw new CodeGeneratorException("Unsupported operation on string values.");
				}
			}
			else if (valueType1 is BooleanTypeDenoter && valueType2 is BooleanTypeDenoter) 
			{
				// Booleans allow equality, inequality, AND and OR; any other operator throws
				// CodeGeneratorException.
				switch(expr.O.V) 
				{
					case Terminals.Operator.EQUALS: type = Instruction.EqB;
						break;
					case Terminals.Operator.NOTEQUALS: type = Instruction.NeB;
						break;
					case Terminals.Operator.AND: type = Instruction.AndB;
						break;
					case Terminals.Operator.OR: type = Instruction.OrB;
						break;
					default: throw new CodeGeneratorException("Unsupported operation on boolean values.");
				}
			}
			else throw new CodeGeneratorException("Unsupported value type(s).");
			// The compiled node reuses the visited operands and copies position and signature, so
			// later readers of the tree see the same location and type.
			CompiledBinaryExpression comp = new CompiledBinaryExpression(expr.E1, expr.E2, type);
			comp.SetPos(expr.Line,expr.Column);
			comp.Signature=expr.Signature;
			// The swap goes through Parent, which must be non-null; the parent's own visit has
			// already called Accept on this node and carries on with its next child.
			expr.Parent.ReplaceChild(expr,comp);
			return null;
		}

		/// <summary>
		/// Unary operators get no compiled form here; only their operand is walked.
		/// </summary>
		public override object Visit(UnaryExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(EmptyExpression expr, Object attr)
		{
			return null;
		}

		/// <summary>
		/// Identifier and literal expressions are leaves with nothing to compile, so these visits
		/// return at once.
		/// </summary>
		public override object Visit(IdentifierExpression expr, Object attr)
		{
			return null;
		}

		public override object Visit(IntegerExpression expr, Object attr)
		{
			return null;
		}

		public override object Visit(DoubleExpression expr, Object attr)
		{
			return null;
		}

		public override object Visit(StringExpression expr, Object attr)
		{
			return null;
		}
		public override object Visit(BooleanExpression expr, Object attr)
		{
			return null;
		}

		public override object Visit(DereferenceExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(AsExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(GroupAsExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(FunctionCallExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(ExpressionStatement expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		/// <summary>
		/// Conversion nodes from here to the end only pass the walk through to their single operand
		/// E.
		/// </summary>
		public override object Visit(ToSequenceExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(ToSingleExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(ToStructExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(ToIntegerExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}
		public override object Visit(ToStringExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}

		public override object Visit(ToDoubleExpression expr, Object attr)
		{
			expr.E.Accept(this,null);
			return null;
		}
		#endregion Programs, statements and declarations
	}
}
