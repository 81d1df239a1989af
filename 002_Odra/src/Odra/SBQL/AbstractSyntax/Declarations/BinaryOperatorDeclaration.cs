/*
 * Declaration node describing a binary operator signature: its symbol, each operand's type, the
 * type each operand is coerced to, and the result type.
 */
using Odra.Exceptions;

namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class BinaryOperatorDeclaration	: Declaration {

		public string Operator;
		public TypeDenoter LeftArg;
		public TypeDenoter RightArg;
		public TypeDenoter LeftArgCoercion;
		public TypeDenoter RightArgCoercion;
		public TypeDenoter Result;

		/// <summary>
		/// The parameter order differs from the field order, because each operand type is
		/// immediately followed by its coercion type.
		/// </summary>
		public BinaryOperatorDeclaration(string op, TypeDenoter left,
			TypeDenoter leftcoerc, TypeDenoter right,
			TypeDenoter rightcoerc, TypeDenoter result) {

				Operator		= op;
				LeftArg			= left;
				RightArg		= right;
				LeftArgCoercion	= leftcoerc;
				RightArgCoercion= rightcoerc;
				Result			= result;
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}

	}

}
