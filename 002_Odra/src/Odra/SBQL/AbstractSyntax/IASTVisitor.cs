/*
 * Declares the contract for a visitor over the SBQL abstract syntax tree. Each node type has its
 * own Visit overload, which takes the node plus an untyped attr argument and returns an untyped
 * object. One implementing class can pass context down through attr and pass results back up
 * through the return value.
 */
using Odra.SBQL.AbstractSyntax.Declarations;
using Odra.SBQL.AbstractSyntax.Expressions;
using Odra.SBQL.AbstractSyntax.Statements;

namespace Odra.SBQL.AbstractSyntax
{
    /// <summary>
    /// A class implementing this interface must supply every overload, so adding a node type here
    /// forces each existing visitor to handle it before the code compiles.
    /// </summary>
    public interface IASTVisitor
    {
        /// <summary>
        /// C# picks among these overloads by the argument's compile-time type, not its runtime
        /// type.
        /// </summary>
        object Visit(Program root, object attr);
        
        object Visit(ReturnStatement stmt, object attr);
        object Visit(ParamProcCallExpression expr, object attr);
        
        /// <summary>
        /// Empty and void nodes have their own overloads, so a visitor must still provide a method
        /// for them even when there is nothing to process.
        /// </summary>
        object Visit(EmptyFormalParameterSequence par, object attr);
        object Visit(VoidDenoter dec, object attr);
        object Visit(EmptyActualParameterSequence par, object attr);

        object Visit(CreateProcedureStatement stmt, object attr);
        object Visit(DeclarationStatement stmt, object attr);
        object Visit(BinaryOperatorDeclaration stmt, object attr);
        object Visit(SequentialDeclaration stmt, object attr);
        object Visit(UnaryOperatorDeclaration stmt, object attr);
        object Visit(TypeDeclaration stmt, object attr);
        object Visit(VariableDeclaration stmt, object attr);

        object Visit(SequentialStatement stmt, object attr);

        object Visit(CreateExpression expr, object attr);
        object Visit(InsertExpression expr, object attr);
        object Visit(DeleteExpression expr, object attr);

        /// <summary>
        /// The return type is object, so a caller must cast the result to whatever the implementing
        /// visitor actually returns.
        /// </summary>
        object Visit(AssignmentExpression expr, object attr);
        object Visit(JoinExpression expr, object attr);
        object Visit(CommaExpression expr, object attr);
        object Visit(WhereExpression expr, object attr);
        object Visit(DotExpression expr, object attr);
        object Visit(BinaryExpression expr, object attr);
        /// <summary>
        /// CompiledBinaryExpression has an overload separate from BinaryExpression's, so a visitor
        /// handles the two node types independently.
        /// </summary>
        object Visit(CompiledBinaryExpression expr, object attr);
        object Visit(UnaryExpression expr, object attr);
        object Visit(IdentifierExpression expr, object attr);
        object Visit(IntegerExpression expr, object attr);
        object Visit(BooleanExpression expr, object attr);
        object Visit(StringExpression expr, object attr);
        object Visit(DoubleExpression expr, object attr);
        object Visit(DereferenceExpression expr, object attr);
        object Visit(AsExpression expr, object attr);
        object Visit(GroupAsExpression expr, object attr);
        object Visit(FunctionCallExpression expr, object attr);

        object Visit(ExpressionStatement expr, object attr);

        object Visit(ToBagExpression expr, object attr);
        object Visit(ToSequenceExpression expr, object attr);
        object Visit(ToSingleExpression expr, object attr);
        object Visit(ToStructExpression expr, object attr);

        object Visit(ToIntegerExpression expr, object attr);
        object Visit(ToStringExpression expr, object attr);
        object Visit(ToDoubleExpression expr, object attr);
        object Visit(ToBinaryExpression expr, object attr);
        object Visit(ToBooleanExpression expr, object attr);

        /// <summary>
        /// These procedure-related overloads name their parameter expr or par whatever the node
        /// kind; only the declared type decides which overload applies.
        /// </summary>
        object Visit(ProcedureDeclaration expr, object attr);
        object Visit(SingleFormalParameter par, object attr);
        object Visit(SingleActualParameter par, object attr);
        object Visit(FormalParameterSequence par, object attr);
        object Visit(ActualParameterSequence par, object attr);
        object Visit(CreateProcedureExpression par, object attr);
        object Visit(ProcedureHeader par, object attr);

        object Visit(EmptyExpression expr, object attr);
        object Visit(InExpression expr, object attr);
    }
}
