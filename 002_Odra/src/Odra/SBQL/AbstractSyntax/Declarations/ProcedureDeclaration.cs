/*
 * Declaration node that pairs a procedure header with its body statement and makes itself the
 * parent of both.
 */
using Odra.SBQL.AbstractSyntax.Statements;

namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class ProcedureDeclaration : Declaration {

		#region Attributes
		/// <summary>
		/// Procedure header
		/// </summary>
		public ProcedureHeader H;

		/// <summary>
		/// Procedure body
		/// </summary>
		public Statement S;
		#endregion

		#region Constructors
		/// <summary>
		/// Neither argument may be null, because each has its Parent set here.
		/// </summary>
		public ProcedureDeclaration(ProcedureHeader header, Statement body) {
			H = header;
			S = body;

			header.Parent = this;
			body.Parent = this;
		}
		#endregion

		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion

	}

}
