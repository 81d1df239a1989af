/*
 * Searches an expression tree for the largest subtree that does not depend on a given range of
 * scope sections, so the rewriter can evaluate it once, outside the operator that opened those
 * sections. Each Visit returns an IndepOutput. Leaves decide dependence, binary nodes merge their
 * children through CheckBinExprIndep, and wrapper nodes pass their child's result through
 * unchanged. A node becomes the candidate subtree only when both of its children are independent.
 * Once one side depends on the range, the first candidate found is carried upward, with E1's
 * preferred over E2's.
 */
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Expressions;

namespace Odra.SBQL.Engine.Optimizer
{
    /// <summary>
    /// Result of visiting one node. It records the candidate found so far and whether the node
    /// depends on the range or contains names.
    /// </summary>
    class IndepOutput
    {
        /// <summary>
        /// Largest independent subtree found below this node, or null. Only CheckBinExprIndep sets
        /// it, so a single independent identifier or literal never becomes a candidate on its own.
        /// </summary>
        public Expression IndepSubtree;
        /// <summary>
        /// True when some part of the node binds inside the scope range or must stay where it is.
        /// </summary>
        public bool FoundDep;
        /// <summary>
        /// True when the node contains any name. The rewriter uses this to skip subtrees built only
        /// from literals.
        /// </summary>
        public bool HasName;

        public IndepOutput(Expression tree, bool isdep, bool hasname)
        {
            this.IndepSubtree = tree;
            this.FoundDep = isdep;
            this.HasName = hasname;
        }
    }

    public class IndepFinder : ASTAdapter
    {
        /// <summary>
        /// Scope range of the operator being examined. Identifiers bound entirely within it depend
        /// on that operator.
        /// </summary>
        private int LowerScope;
        private int UpperScope;

        public IndepFinder(int lower, int upper)
        {
            LowerScope = lower;
            UpperScope = upper;
        }

        /// <summary>
        /// Visits both operands and merges their results. If neither side is dependent, expr itself
        /// is the candidate, and it has a name if either side does. Otherwise E1's candidate wins
        /// over E2's, and with neither the result is dependent and has no candidate. Example: in (x
        /// + 1) + y, with x bound below the range and y inside it, the inner x + 1 is independent
        /// and is passed up by the dependent outer node.
        /// </summary>
        private IndepOutput CheckBinExprIndep(Expression expr, Expression E1, Expression E2, object attr)
        {
            IndepOutput E1res = (IndepOutput)E1.Accept(this, null);
            IndepOutput E2res = (IndepOutput)E2.Accept(this, null);
            if (!E1res.FoundDep && !E2res.FoundDep)
                return new IndepOutput(expr, false, E1res.HasName || E2res.HasName);
            else if (E1res.IndepSubtree != null)
                return new IndepOutput(E1res.IndepSubtree, true, E1res.HasName);
            else if (E2res.IndepSubtree != null)
                return new IndepOutput(E2res.IndepSubtree, true, E2res.HasName);
            else
                return new IndepOutput(null, true, E1res.HasName || E2res.HasName);
        }

        // Expressions 
        public override object Visit(IdentifierExpression expr, object attr)
        {
            // An identifier is independent when its binding range reaches outside the finder's
            // range at either end. Example: with the finder at (3,4), an identifier at (1,1) has 1
            // < 3 and is independent, while one at (3,4) is dependent. Either way, it reports a
            // name and no candidate.
            if (expr.LowerScope < LowerScope || expr.UpperScope > UpperScope)
                return new IndepOutput(null, false, true);
            else
                return new IndepOutput(null, true, true);
        }

        public override object Visit(WhereExpression expr, object attr)
        {
            return CheckBinExprIndep(expr, expr.E1, expr.E2, null);
        }

        public override object Visit(JoinExpression expr, object attr)
        {
            return CheckBinExprIndep(expr, expr.E1, expr.E2, null);
        }

        public override object Visit(DotExpression expr, object attr)
        {
            return CheckBinExprIndep(expr, expr.E1, expr.E2, null);
        }

        public override object Visit(BinaryExpression expr, object attr)
        {
            return CheckBinExprIndep(expr, expr.E1, expr.E2, null);
        }

        public override object Visit(CommaExpression expr, object attr)
        {
            return CheckBinExprIndep(expr, expr.E1, expr.E2, null);
        }

        public override object Visit(IntegerExpression expr, object attr)
        {
            // Literals never depend on a scope and carry no name. A subtree made only of literals
            // is therefore independent but is never hoisted.
            return new IndepOutput(null, false, false);
        }

        public override object Visit(BooleanExpression expr, object attr)
        {
            return new IndepOutput(null, false, false);
        }
        public override object Visit(DoubleExpression expr, object attr)
        {
            return new IndepOutput(null, false, false);
        }
        public override object Visit(StringExpression expr, object attr)
        {
            return new IndepOutput(null, false, false);
        }

        public override object Visit(DereferenceExpression expr, object attr)
        {
            // Wrappers return their operand's result unchanged, so a candidate found beneath them
            // is the inner node and never the wrapper itself.
            return expr.E.Accept(this, null);
        }

        public override object Visit(AsExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(GroupAsExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(ToBagExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(ToSequenceExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(ToSingleExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(ToStructExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(ToIntegerExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(ToStringExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(ToDoubleExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(InExpression expr, object attr)
        {
            return CheckBinExprIndep(expr, expr.E1, expr.E2, null);
        }

        public override object Visit(UnaryExpression expr, object attr)
        {
            return expr.E.Accept(this, null);
        }

        public override object Visit(EmptyExpression expr, object attr)
        {
            // An empty expression is treated like a literal.
            return new IndepOutput(null, false, false);
        }

        // a procedure call is evaluated where it stands: it may use its environment and change the store
        public override object Visit(ParamProcCallExpression expr, object attr)
        {
            return new IndepOutput(null, true, true);
        }

        public override object Visit(CreateProcedureExpression expr, object attr)
        {
            // A procedure definition is reported as dependent and unnamed, so no binary node that
            // contains one can become a candidate.
            return new IndepOutput(null, true, false);
        }
    }
}
