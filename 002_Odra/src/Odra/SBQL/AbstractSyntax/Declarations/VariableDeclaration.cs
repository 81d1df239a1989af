/*
 * Declaration node that holds a variable's identifier, type denoter and default-value expression.
 */
using Odra.SBQL.AbstractSyntax.Terminals;

namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class VariableDeclaration : Declaration {

		#region Attributes
		/// <summary>
		/// Variable name
		/// </summary>
		public Identifier I;

		/// <summary>
		/// Variable type
		/// </summary>
		public TypeDenoter T;

		/// <summary>
		/// Default value
		/// </summary>
		public Expressions.Expression E;
		#endregion

		#region Constructors
		/// <summary>
		/// No Parent links are set, so the default expression keeps whatever Parent it already had.
		/// </summary>
		public VariableDeclaration(Identifier varname, TypeDenoter type,
				Expressions.Expression defvalue) {
			I = varname;
			T = type;
			E = defvalue;
		}
		#endregion

		#region Accept
		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}
		#endregion

	}

}
