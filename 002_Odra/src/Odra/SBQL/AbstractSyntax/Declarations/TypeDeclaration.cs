/*
 * Declaration node that binds a name string to a type denoter; no Parent is set, because
 * TypeDenoter is not an AST node.
 */
namespace Odra.SBQL.AbstractSyntax.Declarations {

	public class TypeDeclaration : Declaration {

		public string Name;
		public TypeDenoter Denoter;

		public TypeDeclaration(string name, TypeDenoter denoter) {
			Name = name;
			Denoter = denoter;
		}

		public override object Accept(IASTVisitor visitor, object attr) {
			return visitor.Visit(this, attr);
		}

	}

}
