/*
 * Header node for a procedure, holding its name, an optional return type name, formal parameters
 * and a type denoter. Four constructors cover the cases with or without parameters and with or
 * without a return type, and missing parameters become an EmptyFormalParameterSequence. None of
 * them set Parent on their children.
 */
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class ProcedureHeader : AbstractSyntaxTree {

		#region Attributes
		/// <summary>
		/// Procedure name
		/// </summary>
		public Identifier I;

		/// <summary>
		/// Return type name
		/// </summary>
		public Identifier R;

		/// <summary>
		/// Formal parameters
		/// </summary>
		public FormalParameter P;

		/// <summary>
		/// The constructors without a return name set this to VoidDenoter and leave R null; the two
		/// that take a return name leave this null and store the name in R.
		/// </summary>
		public TypeDenoter T;
		#endregion

		#region Constructors
		public ProcedureHeader(Identifier name, FormalParameter pardec,
				Identifier returns) {
			I = name;
			R = returns;
			P = pardec;
		}

		public ProcedureHeader(Identifier name, Identifier returns) {
			I = name;
			R = returns;
			P = new EmptyFormalParameterSequence();
		}

		public ProcedureHeader(Identifier name, FormalParameter pardec) {
			I = name;
			T = new VoidDenoter();
			P = pardec;
		}

		public ProcedureHeader(Identifier name) {
			I = name;
			T = new VoidDenoter();
			P = new EmptyFormalParameterSequence();
		}
		#endregion

		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion

	}

}
