/*
 * Pulls independent subqueries out of where, join and dot operators in each expression statement.
 * SBQLOptimizer walks the statement sequence and, for each expression statement, reruns
 * SBQLQueryRewriter over the expression until a full pass changes nothing. At each of those three
 * operators, the rewriter asks IndepFinder whether its right operand holds a named subtree that is
 * independent of the operator's scope range. If it does, the rewriter evaluates that subtree once
 * under a fresh sysN name ahead of the operator, leaves an identifier in its place, and corrects
 * scope numbers with ScopeInfoChanger. The tree is changed in place and relies on the parent links
 * and scope fields already set on each node.
 */
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Expressions;
using Odra.SBQL.AbstractSyntax.Statements;
using Odra.SBQL.QuerySignature;
using Terminals = Odra.SBQL.AbstractSyntax.Terminals;


namespace Odra.SBQL.Engine.Optimizer
{
    public class SBQLOptimizer : ASTAdapter
    {
        /// <summary>
        /// One rewriter serves every statement, so its sysN counter keeps auxiliary names distinct
        /// across the whole program.
        /// </summary>
        private SBQLQueryRewriter Rewriter = new SBQLQueryRewriter();

        public override object Visit(Program prg, object attr)
        {
            prg.A.Accept(this, null);
            return null;
        }

        public override object Visit(SequentialStatement stmt, object attr)
        {
            stmt.S1.Accept(this, null);
            stmt.S2.Accept(this, null);
            return null;
        }

        public override object Visit(ExpressionStatement expr, object attr)
        {
            // Rewritten is cleared before each pass and set by any rewrite, so the loop stops
            // after the first pass that hoists nothing. A rewrite does not descend into the node
            // it just replaced, so another pass is needed to examine the rearranged tree.
            do
            {
                Rewriter.Rewritten = false;
                expr.E.Accept(Rewriter, null);
            }
            while (Rewriter.Rewritten);
            return null;
        }
    }

    public class SBQLQueryRewriter : ASTAdapter
    {
        /// <summary>
        /// Set by RewriteExpression whenever it hoists a subtree. It is read and reset only by
        /// SBQLOptimizer's loop.
        /// </summary>
        public bool Rewritten = false;
        /// <summary>
        /// Counter for auxiliary names. It only increases for the life of this rewriter.
        /// </summary>
        private int SysBinderID = 0;

        /// <summary>
        /// The first call returns sys0, the next sys1, and so on.
        /// </summary>
        private string GetNewAuxName()
        {
            return "sys" + SysBinderID++;
        }

        /// <summary>
        /// Hoists one independent subtree out of E2, or, when there is none, recurses into both
        /// operands. The finder uses expr's own scope range, so a subtree qualifies only if none of
        /// its names bind within that range. Only E2 is searched here; E1 is reached through
        /// recursion.
        /// </summary>
        private void RewriteExpression(Expression expr, Expression E1, Expression E2)
        {
            IndepFinder IndepFinder = new IndepFinder(expr.LowerScope, expr.UpperScope);
            IndepOutput indepres = (IndepOutput)E2.Accept(IndepFinder, null);

            // Both tests are needed. A null subtree means there is nothing to hoist, and a subtree
            // without names, such as 2 + 3, is left where it is.
            if (indepres.IndepSubtree != null && indepres.HasName)
            {
                string auxname = GetNewAuxName();

                Expression indep_subtree = indepres.IndepSubtree;
                AbstractSyntaxTree indep_parent = indep_subtree.Parent;
                AbstractSyntaxTree expr_parent = expr.Parent;
                int expr_lwsc, expr_upsc, indep_lwsc, indep_upsc;

                // Scope fields are read here, before ScopeInfoChanger below shifts the fields of
                // expr and the subtree in place.
                expr_lwsc = expr.LowerScope;
                expr_upsc = expr.UpperScope;
                indep_lwsc = indep_subtree.LowerScope;
                indep_upsc = indep_subtree.UpperScope;

                // The operator becomes (subtree group as sysN) . expr, so the subtree is evaluated
                // once and bound to sysN while expr runs.
                DotExpression de = new DotExpression(
                    new GroupAsExpression(
                        indep_subtree,
                        new Terminals.Identifier(auxname)),
                    expr);

                IdentifierExpression id = new IdentifierExpression(
                    new Terminals.Identifier(auxname));
                id.Signature = indep_subtree.Signature;
                // The identifier gets a binder signature named sysN over the subtree's signature,
                // matching what group as yields.
                id.Signature = new BinderSignature(auxname, indep_subtree.Signature);

                // expr is swapped out of its parent first. The subtree still sits inside expr,
                // possibly with expr itself as its parent, so its parent link remains usable for
                // the second replacement.
                expr_parent.ReplaceChild(expr, de);
                indep_parent.ReplaceChild(indep_subtree, id);

                // The hoisted part shifts by expr_lwsc - indep_lwsc. Example: with expr at (3,4)
                // and the subtree at (5,6), the shift is -2, so its nested where, join and dot
                // nodes and its identifiers above section 2 move down by 2.
                de.E1.Accept(new ScopeInfoChanger(), expr_lwsc - indep_lwsc);
                // expr now runs inside the section opened by the new dot, so everything within it
                // moves up by one.
                de.E2.Accept(new ScopeInfoChanger(), 1);

                // These are set after the shift, so id ends with exactly expr's original range
                // whatever the changer did to it. The new dot node gets the same range.
                id.LowerScope = expr_lwsc;
                id.UpperScope = expr_upsc;

                de.LowerScope = expr_lwsc;
                de.UpperScope = expr_upsc;

                Rewritten = true;
            }
            else
            {
                // With no candidate at this operator, the search continues deeper on each side.
                E1.Accept(this, null);
                E2.Accept(this, null);
            }
        }

        public override object Visit(JoinExpression expr, object attr)
        {
            RewriteExpression(expr, expr.E1, expr.E2);
            return null;
        }

        public override object Visit(WhereExpression expr, object attr)
        {
            RewriteExpression(expr, expr.E1, expr.E2);
            return null;
        }

        public override object Visit(DotExpression expr, object attr)
        {
            RewriteExpression(expr, expr.E1, expr.E2);
            return null;
        }

        /// <summary>
        /// Arithmetic, in and comma nodes are never rewritten themselves; only operators nested in
        /// their operands can be.
        /// </summary>
        public override object Visit(BinaryExpression expr, object attr)
        {
            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);
            return null;
        }

        public override object Visit(InExpression expr, object attr)
        {
            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);
            return null;
        }

        public override object Visit(CommaExpression expr, object attr)
        {
            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);
            return null;
        }

        public override object Visit(UnaryExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        /// <summary>
        /// Procedure calls are not entered, so operators inside their arguments are never
        /// rewritten.
        /// </summary>
        public override object Visit(ParamProcCallExpression stmt, object attr)
        {
            return null;
        }
        public override object Visit(IdentifierExpression expr, object attr)
        {
            return null;
        }
        public override object Visit(BooleanExpression expr, object attr)
        {
            return null;
        }

        public override object Visit(IntegerExpression expr, object attr)
        {
            return null;
        }
        public override object Visit(DoubleExpression expr, object attr)
        {
            return null;
        }
        public override object Visit(StringExpression expr, object attr)
        {
            return null;
        }
        /// <summary>
        /// Wrappers are transparent: the search continues in their operand.
        /// </summary>
        public override object Visit(DereferenceExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(AsExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }
        public override object Visit(GroupAsExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToBagExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToSequenceExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToSingleExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToStructExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToIntegerExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToStringExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToDoubleExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        /// <summary>
        /// Procedure definitions are not entered.
        /// </summary>
        public override object Visit(CreateProcedureExpression expr, object attr)
        {
            return null;
        }
    }

    /// <summary>
    /// Shifts scope fields in a subtree by the amount passed as attr, which must be a boxed int.
    /// Where, join and dot nodes and identifiers change their own fields; the other node types only
    /// forward the shift to their operands.
    /// </summary>
    public class ScopeInfoChanger : ASTAdapter
    {
        public override object Visit(Program prg, object attr)
        {
            prg.A.Accept(this, attr);
            return null;
        }

        public override object Visit(CommaExpression expr, object attr)
        {
            expr.E1.Accept(this, attr);
            expr.E2.Accept(this, attr);
            return null;
        }

        public override object Visit(JoinExpression expr, object attr)
        {
            expr.LowerScope += (int)attr;
            expr.UpperScope += (int)attr;
            expr.E1.Accept(this, attr);
            expr.E2.Accept(this, attr);
            return null;
        }

        public override object Visit(WhereExpression expr, object attr)
        {
            expr.LowerScope += (int)attr;
            expr.UpperScope += (int)attr;
            expr.E1.Accept(this, attr);
            expr.E2.Accept(this, attr);
            return null;
        }

        public override object Visit(DotExpression expr, object attr)
        {
            expr.LowerScope += (int)attr;
            expr.UpperScope += (int)attr;
            expr.E1.Accept(this, attr);
            expr.E2.Accept(this, attr);
            return null;
        }

        /// <summary>
        /// Unlike where, join and dot nodes, a binary node keeps its own scope fields; only its
        /// operands are shifted.
        /// </summary>
        public override object Visit(BinaryExpression expr, object attr)
        {
            expr.E1.Accept(this, attr);
            expr.E2.Accept(this, attr);
            return null;
        }

        public override object Visit(UnaryExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        /// <summary>
        /// Example: with attr 1, an identifier at (3,4) becomes (4,5), while one at (2,2) stays
        /// unchanged.
        /// </summary>
        public override object Visit(IdentifierExpression expr, object attr)
        {
            if (expr.LowerScope > 2) // nie zmieniamy zasiêgu builtinów
            {
                expr.LowerScope += (int)attr;
                expr.UpperScope += (int)attr;
            }
            return null;
        }

        public override object Visit(IntegerExpression expr, object attr)
        {
            return null;
        }

        public override object Visit(StringExpression expr, object attr)
        {
            return null;
        }

        public override object Visit(DoubleExpression expr, object attr)
        {
            return null;
        }

        public override object Visit(BooleanExpression expr, object attr)
        {
            return null;
        }

        public override object Visit(InExpression expr, object attr)
        {
            expr.E1.Accept(this, attr);
            expr.E2.Accept(this, attr);
            return null;
        }

        /// <summary>
        /// Only the argument list is shifted; the call node's own fields stay unchanged.
        /// </summary>
        public override object Visit(ParamProcCallExpression expr, object attr)
        {
            expr.P1.Accept(this, attr);
            return null;
        }

        public override object Visit(SingleActualParameter expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ActualParameterSequence expr, object attr)
        {
            expr.P1.Accept(this, attr);
            expr.P2.Accept(this, attr);
            return null;
        }

        public override object Visit(EmptyActualParameterSequence expr, object attr)
        {
            return null;
        }

        public override object Visit(DereferenceExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(AsExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }
        public override object Visit(GroupAsExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        /// <summary>
        /// Function calls are not entered, so nothing inside them is shifted.
        /// </summary>
        public override object Visit(FunctionCallExpression expr, object attr)
        {
            return null;
        }

        public override object Visit(ToBagExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToSequenceExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToSingleExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToStructExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToIntegerExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToStringExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }

        public override object Visit(ToDoubleExpression expr, object attr)
        {
            expr.E.Accept(this, attr);
            return null;
        }
    }
}
