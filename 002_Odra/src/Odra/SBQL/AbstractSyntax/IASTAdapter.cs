/*
 * Gives every node kind of the abstract syntax tree a Visit overload that takes the node and an
 * untyped attr argument and returns an untyped result. Each overload here does nothing but throw
 * ImplementationException, so the class only becomes useful through a subclass that overrides the
 * overloads for the node kinds its pass handles. Any node kind left without an override fails
 * loudly at runtime as soon as it is visited, rather than being skipped. The overload that runs is
 * picked by C# overload resolution from the static type of the node argument, and an override can
 * then pick the next one.
 */
namespace Odra.SBQL.AbstractSyntax {
    using global::Odra.Exceptions;

    /// <summary>
    /// <c>ASTAdapter</c> is a trivial implementation 
    /// of <c>IASTVisitor</c>, which enables "generated-code-style"
    /// traversals using the visitor design pattern.
    /// </summary>
    public class ASTAdapter : IASTVisitor {

        /// <summary>
        /// The whole-program entry point. A pass normally overrides this first and passes its own
        /// attr value (for example a context or environment object) on to the overloads it calls
        /// for child nodes, since nothing here stores or forwards attr.
        /// </summary>
        public virtual object Visit(Program root, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }
        #region Expressions

        /// <summary>
        /// The Expressions region covers both this empty actual-parameter node and the empty
        /// formal-parameter node from the Declarations namespace below, so the regions group the
        /// overloads loosely and do not follow the node namespaces.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.EmptyActualParameterSequence dec, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// A pass that walks procedure headers usually has to override this as well as the
        /// non-empty FormalParameterSequence overload, or an empty parameter list will throw.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.EmptyFormalParameterSequence dec, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        #endregion
        #region Declarations

        /// <summary>
        /// Overriding only VariableDeclaration or ProcedureDeclaration is not enough to walk a
        /// block of declarations, because reaching the sequence node itself throws until this
        /// overload is overridden too.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.SequentialDeclaration stmt, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.VariableDeclaration stmt, object attr)
		{
			throw new ImplementationException("Unimplemented Visit");
		}

		/// <summary>
		/// Binary and unary operator declarations have separate overloads, so a pass that handles
		/// operator declarations must override both.
		/// </summary>
		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.BinaryOperatorDeclaration stmt, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.UnaryOperatorDeclaration stmt, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.TypeDeclaration stmt, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.ProcedureDeclaration stmt, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// Needed by any pass that looks at procedure result types, since a declaration with no
        /// result type reaches this overload and throws unless it is overridden.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.VoidDenoter expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }
        #endregion
        #region Statements

        /// <summary>
        /// The return value of every overload is object, so a pass that evaluates or type-checks a
        /// return statement has to cast whatever it gets back from visiting child nodes.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Statements.ReturnStatement stmt, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Statements.CreateProcedureStatement stmt, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// Declarations placed among statements go through this wrapper overload, so a pass must
        /// override it before the declaration overloads above are ever reached from a statement
        /// list.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Statements.DeclarationStatement stmt, object attr) 		{
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Statements.SequentialStatement stmt, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Statements.ExpressionStatement expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}
		#endregion
        #region Expressions

        /// <summary>
        /// Handling the empty expression separately lets a pass treat an omitted expression as a
        /// no-op, whereas the default here throws like every other node kind.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.EmptyExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}
        
        /// <summary>
        /// Procedure calls with parameters come in through this overload, and their argument lists
        /// are then passed on to the actual-parameter overloads further down, which also throw
        /// until they are overridden.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.ParamProcCallExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.CreateExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.InsertExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.DeleteExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.AssignmentExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.JoinExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// CompiledBinaryExpression has its own overload apart from BinaryExpression, so a pass
        /// that overrides only BinaryExpression still throws on compiled binary nodes.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.CompiledBinaryExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// Dereference, comma, dot and where nodes each need their own override, since no overload
        /// here falls back to a shared handler.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.DereferenceExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.CommaExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.DotExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }
        
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.WhereExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// This overload and the other conversion overloads below name their node types without a
        /// global:: path, so the type names are resolved through the enclosing namespaces and the
        /// Odra.Exceptions using directive.
        /// </summary>
        public virtual object Visit(ToBagExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// Each target type (bag, double, sequence, single, struct, string, integer, boolean,
        /// binary) has a separate overload, so adding a new conversion means adding a new overload
        /// here and in IASTVisitor.
        /// </summary>
        public virtual object Visit(ToDoubleExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }
        
        public virtual object Visit(ToSequenceExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(ToSingleExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(ToStructExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.FunctionCallExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.BinaryExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.UnaryExpression expr, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// Identifier and literal nodes are leaves, so an override here usually produces a result
        /// from the node alone and does not visit further, unlike the composite expression
        /// overloads above.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.IdentifierExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.IntegerExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.StringExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.DoubleExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.BooleanExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		/// <summary>
		/// The naming operators (as and group as) have separate overloads, so a pass that binds
		/// names must override both.
		/// </summary>
		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.AsExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.GroupAsExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(ToStringExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(ToIntegerExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

		public virtual object Visit(ToBooleanExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.ToBinaryExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
		}
        #endregion
        #region Formal parameters

        /// <summary>
        /// Formal parameter handling is split into the single-parameter node here and the sequence
        /// node below, and a pass that declares parameters needs both, plus the empty-sequence
        /// overload above.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.SingleFormalParameter par, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }
        #endregion
        #region Actual parameters

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.SingleActualParameter par, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.FormalParameterSequence par, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.ActualParameterSequence par, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }

        /// <summary>
        /// Although it sits in the actual-parameters region, this takes a procedure-creation
        /// expression, which is distinct from the CreateProcedureStatement and CreateExpression
        /// overloads above.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.CreateProcedureExpression par, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }
       #endregion
        #region declarations - Procedures

        /// <summary>
        /// A procedure header has its own overload apart from ProcedureDeclaration, so visiting the
        /// header from an overridden declaration handler still throws unless this is overridden
        /// too.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Declarations.ProcedureHeader par, object attr)
        {
            throw new ImplementationException("Unimplemented Visit");
        }
        #endregion

        /// <summary>
        /// The in-expression overload comes after all the regions but behaves like every other
        /// default here, throwing until a subclass supplies handling for membership tests.
        /// </summary>
        public virtual object Visit(global::Odra.SBQL.AbstractSyntax.Expressions.InExpression expr, object attr) {
            throw new ImplementationException("Unimplemented Visit");
        }
    }
}
