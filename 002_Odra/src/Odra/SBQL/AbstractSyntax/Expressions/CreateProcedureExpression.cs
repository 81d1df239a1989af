/*
 * Expression node whose only child is a procedure declaration.
 */
using Odra.SBQL.AbstractSyntax.Declarations;
using Odra.SBQL.AbstractSyntax.Terminals;
using Odra.SBQL.AbstractSyntax.Statements;

namespace Odra.SBQL.AbstractSyntax.Expressions {

	/// <summary>
	/// Creates a procedure declaration.
	/// </summary>
	public class CreateProcedureExpression : Expression {
	
		#region Attributes
		/// <summary>
		/// Procedure declaration
		/// </summary>
		public ProcedureDeclaration D;
		#endregion

		#region Constructors
		/// <summary>
		/// Unlike the other wrapper nodes, this constructor does not set decl's Parent, so a
		/// freshly built declaration keeps a null Parent.
		/// </summary>
		public CreateProcedureExpression(ProcedureDeclaration decl) {
			D = decl;
		}
		#endregion

		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion

	}

}
