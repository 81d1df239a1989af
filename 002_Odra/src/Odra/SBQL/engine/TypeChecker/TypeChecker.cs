/*
 * Walks an SBQL abstract syntax tree and computes a static signature for each expression. It uses
 * a metadata DataStore and a stack of naming scopes in place of runtime values. Each Visit returns
 * a Signature, or null for statements and declarations, and most expression visits also store it
 * on the node. For dot, join and where, the left operand's signature is opened as new scopes so
 * the right operand can bind names inside it, and those scopes are popped afterwards. Operands of
 * binary and unary operators and procedure arguments are reduced to single values by rewriting the
 * tree with ToSingle, Dereference, ToBag and coercion nodes. Built-in types, operator overloads
 * and user names are all resolved through the same identifier table, and errors in the query raise
 * TypeCheckerException with the node's line and column.
 */
using Odra.Exceptions;
using Odra.Store;
using Odra.SBQL.QuerySignature;
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Expressions;
using Odra.SBQL.AbstractSyntax.Declarations;
using Odra.SBQL.AbstractSyntax.Statements;
using Odra.SBQL.Engine.Stack;
using System.Collections;

namespace Odra.SBQL.Engine.TypeChecker
{
    /// <summary>
    /// Visitor that types one tree per pass. State carried between visits lives only in IdTable, so
    /// every visit that opens a scope must close exactly as many before returning, or later names
    /// bind in the wrong environment.
    /// </summary>
    public class SBQLTypeChecker : ASTAdapter
    {
        /// <summary>
        /// Metadata store; object type ids, basic type codes and procedure declarations for OIDs
        /// found through ReferenceSignatures are read from here.
        /// </summary>
        private DataStore MetaStore;

        /// <summary>
        /// Stack of scopes mapping names to Signatures, TypeDenoters or BinaryOperatorDeclarations;
        /// one name may carry several entries, as the operator overloads show.
        /// </summary>
        private ENVS IdTable = new ENVS();

        #region Constructors

        /// <summary>
        /// Order matters: the store's entry object is nested first, then a fresh scope holding the
        /// standard types and operators is opened on top of it.
        /// </summary>
        public SBQLTypeChecker(DataStore store) : base()
        {
            MetaStore = store;
            // Enters the names reachable from the store's entry object, each as a
            // ReferenceSignature, into the scope that exists before the standard-environment scope
            // is opened.
            Nested(new ReferenceSignature(MetaStore.EntryID));
            // The standard environment gets its own scope, so the store's names sit in the scope
            // beneath it.
            IdTable.OpenScope();
            EstablishStdEnv();
        }

        #endregion

        #region Statements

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

        /// <summary>
        /// The statement node is passed as attr, but the expression visits here do not read attr.
        /// </summary>
        public override object Visit(ExpressionStatement expr, object attr)
        {
            expr.E.Accept(this, expr);
            return null;
        }

        /// <summary>
        /// Checks that a return value matches the enclosing procedure's declared result type; the
        /// value's signature is computed here as a side effect.
        /// </summary>
        public override object Visit(ReturnStatement expr, object attr)
        {
            AbstractSyntaxTree proc;
            // Climbs Parent links until a ProcedureDeclaration or the root; a return nested at any
            // depth inside blocks still finds its procedure.
            for (proc = expr.Parent; !(proc is ProcedureDeclaration) && proc != null; proc = proc.Parent) ;
            if (proc == null)
                throw new ImplementationException("Return statements can only be parts of procedures");

            ProcedureDeclaration procDecl = (ProcedureDeclaration)proc;
            // For a bare return the operand is an EmptyExpression, whose visit yields a Void value
            // signature, so it passes the void check below.
            Signature exprSig = (Signature)expr.E.Accept(this, expr);

            // A reference or collection result, such as an unreduced identifier, is rejected here;
            // no ToSingleValue is applied to return operands.
            if (!(exprSig is ValueSignature))
                throw new ImplementationException("Only simple values currently supported as procedure results");

            TypeDenoter retType = ((ValueSignature)exprSig).ValueType;
            TypeDenoter procRetType = procDecl.H.T; // Should have been determined in ProcedureDeclaration visit

            // Tested before the general equality so that returning a value from a void procedure
            // gets its own message.
            if ((procRetType is VoidDenoter) && !(retType is VoidDenoter))
                throw new Exceptions.TypeCheckerException("Procedure '" + procDecl.H.I.V + "' must not return any values", expr.Line, expr.Column);

            // Exact type equality is required; no coercion is inserted for return values, unlike
            // operator operands.
            if (!retType.EqualsType(procRetType))
                throw new Exceptions.TypeCheckerException("Return value should be of type " + procRetType.Spell() + ", not " + retType.Spell(), expr.Line, expr.Column);

            return null;
        }
        #endregion

        #region Declarations

        public override object Visit(VariableDeclaration decl, object attr)
        {
            return null;
        }

        public override object Visit(ActualParameterSequence decl, object attr)
        {
            decl.P1.Accept(this, null);
            decl.P2.Accept(this, null);
            return null;
        }

        /// <summary>
        /// Types one call argument and stores the reduced signature on the parameter node, where
        /// ParamProcCallExpression later reads it to match formal types.
        /// </summary>
        public override object Visit(SingleActualParameter decl, object attr)
        {
            // Visiting E first gives its raw signature; ToSingleValue then may replace E under
            // this node with ToSingle and Dereference wrappers.
            decl.Signature = (Signature)decl.E.Accept(this, null);

            // An argument is passed by value, like an operand
            decl.Signature = ToSingleValue(decl, decl.E, decl.Signature);
            return decl.Signature;
        }

        public override object Visit(EmptyActualParameterSequence decl, object attr)
        {
            return null;
        }

        public override object Visit(FormalParameterSequence decl, object attr)
        {
            decl.P1.Accept(this, null);
            decl.P2.Accept(this, null);
            return null;
        }

        public override object Visit(EmptyFormalParameterSequence decl, object attr)
        {
            return null;
        }

        /// <summary>
        /// Resolves the declared type name I2 to a TypeDenoter and enters the parameter name I1 as
        /// a value of that type into the procedure's scope.
        /// </summary>
        public override object Visit(SingleFormalParameter decl, object attr)
        {
            // Bind argument type:

            BindingResult typeBinding = IdTable.Bind(decl.I2.V);
            if (typeBinding.Count > 1) // Should not happend, Enter() disallows overloading types
                throw new ImplementationException("Type binding error");
            // A name that binds to something other than a TypeDenoter, such as a variable or
            // operator, is reported as an unknown type.
            if (typeBinding.Count == 0 || !(typeBinding[0] is TypeDenoter))
                throw new Exceptions.TypeCheckerException("Unknown procedure argument type " + decl.I2.V, decl.Line, decl.Column);
            decl.T = (TypeDenoter)typeBinding[0];
            // Entered into the scope opened by the ProcedureDeclaration visit, so the name is
            // visible only while that procedure's body is checked.
            IdTable.Enter(decl.I1.V, new ValueSignature(decl.T));

            return null;
        }

        /// <summary>
        /// Fixes the result type on the header, then checks the body in a scope that holds the
        /// parameters; ReturnStatement depends on H.T having been set here first.
        /// </summary>
        public override object Visit(ProcedureDeclaration decl, object attr)
        {
            // Bind result type, if any

            if (decl.H.R != null)
            {
                BindingResult typeBinding = IdTable.Bind(decl.H.R.V);
                if (typeBinding.Count > 1) // Should not happend, Enter() disallows overloading types
                    throw new ImplementationException("Type binding error");
                if (typeBinding.Count == 0 || !(typeBinding[0] is TypeDenoter))
                    throw new Exceptions.TypeCheckerException("Unknown procedure result type " + decl.H.R.V, decl.Line, decl.Column);
                // When no result type is named, H.T is left as it was before this visit.
                decl.H.T = (TypeDenoter)typeBinding[0];
            }

            // Pushing the formal parameters on the env stack will effectively put them in the procedure's scope
            IdTable.OpenScope();
            // Parameters are entered before the body is visited, so identifiers in the body bind
            // to them; a procedure without parameters has P null.
            if (decl.H.P != null)
                decl.H.P.Accept(this, null);

            // Check statement:

            decl.S.Accept(this, null);
            // Drops the parameter scope so parameter names do not leak into code checked after the
            // declaration.
            IdTable.CloseScope();

            return null;
        }

        #endregion

        #region Expressions

        public override object Visit(CreateProcedureExpression expr, object attr)
        {
            expr.D.Accept(this, null);
            return null;
        }

        /// <summary>
        /// The result is the left side's signature; E2 is still visited so its subtree gets
        /// signatures and rewrites.
        /// </summary>
        public override object Visit(AssignmentExpression expr, object attr)
        {
            Signature e1ret = (Signature)expr.E1.Accept(this, null);
            Signature querySig = (Signature)expr.E2.Accept(this, null);
            return e1ret;
        }

        public override object Visit(InsertExpression expr, object attr)
        {
            Signature exprSig = (Signature)expr.E.Accept(this, null);
            return exprSig;
        }

        public override object Visit(DeleteExpression expr, object attr)
        {
            Signature exprSig = (Signature)expr.E.Accept(this, null);
            return exprSig;
        }

        public override object Visit(CreateExpression expr, object attr)
        {
            Signature exprSig = (Signature)expr.E.Accept(this, null);
            return exprSig;
        }

        /// <summary>
        /// Wraps the operand's signature in a binder named by the label, so a later NestedM1 enters
        /// that label into a scope.
        /// </summary>
        public override object Visit(AsExpression expr, object attr)
        {
            Signature exprSig = (Signature) expr.E.Accept(this, null);
            Signature asSig = new BinderSignature(expr.L.V, exprSig);
            // The binder inherits bag and sequence flags from the operand, so a bag of values
            // stays a bag of named values.
            asSig.SetBag(exprSig.IsBag());
            asSig.SetSequence(exprSig.IsSequence());
            expr.Signature = asSig;
            return asSig;
        }

        /// <summary>
        /// Same binder wrapping as the as operator, but the operand's bag and sequence flags are
        /// not copied onto the binder.
        /// </summary>
        public override object Visit(GroupAsExpression expr, object attr)
        {
            Signature sExpr = (Signature)expr.E.Accept(this, null);
            expr.Signature = new BinderSignature(expr.L.V, sExpr);
            return expr.Signature;
        }

        /// <summary>
        /// Non-algebraic join: E2 is checked in an environment extended with E1's contents, and the
        /// result pairs both signatures in a struct.
        /// </summary>
        public override object Visit(JoinExpression expr, object attr)
        {
            Signature lop = (Signature)expr.E1.Accept(this, null);
            IdTable.OpenScope();
            // Marks the scope opened just above; NestedM1 may open further scopes on top of it for
            // each $super link it follows.
            expr.LowerScope = IdTable.Scope;
            // Enters binders, complex-object children or a reference's target from the left
            // signature, then follows any $super chain.
            NestedM1(lop);

            // The gap between the two marks counts the scopes NestedM1 opened beyond the first
            // one.
            expr.UpperScope = IdTable.Scope;
            Signature rop = (Signature)expr.E2.Accept(this, null);

            int i;
            // Closes UpperScope minus LowerScope plus one scopes; for example with LowerScope 3
            // and UpperScope 4 the loop runs for i 0 and 1, removing the scope opened here and one
            // added for $super.
            for (i = 0; i <= expr.UpperScope - expr.LowerScope; i++)
            {
                IdTable.CloseScope();
            }

            // Result struct holds the left and right operand signatures in that order.
            StructSignature ret = new StructSignature();
            ret.AddValue(lop);
            ret.AddValue(rop);
                
            // A sequence cannot be combined with a bag, because the order of the result could not
            // be kept.
            if ((lop.IsSequence() && rop.IsBag()) || (lop.IsBag() && rop.IsSequence()))
                throw new Exceptions.TypeCheckerException("Final sequence of values cannot be set properly.", expr.Line, expr.Column);

            // Cardinality of the result: any bag gives a bag, otherwise any sequence gives a
            // sequence, otherwise a single value; for example bag with single yields bag.
            if (lop.IsBag() || rop.IsBag()) ret.SetBag(true);
            else if (lop.IsSequence() || rop.IsSequence()) ret.SetSequence(true);
            else ret.ToSingle();

            expr.Signature = ret;
            return ret;
        }

        /// <summary>
        /// Cartesian product without scoping: both operands are checked in the current environment,
        /// with the same struct and cardinality rules as join.
        /// </summary>
        public override object Visit(CommaExpression expr, object attr)
        {
            Signature lop = (Signature)expr.E1.Accept(this, null);
            Signature rop = (Signature)expr.E2.Accept(this, null);

            StructSignature ret = new StructSignature();
            ret.AddValue(lop);
            ret.AddValue(rop);

            if ((lop.IsSequence() && rop.IsBag()) || (lop.IsBag() && rop.IsSequence()))
                throw new Exceptions.TypeCheckerException("Final sequence of values cannot be set properly", expr.Line, expr.Column);

            if (lop.IsBag() || rop.IsBag()) ret.SetBag(true);
            else if (lop.IsSequence() || rop.IsSequence()) ret.SetSequence(true);
            else ret.ToSingle();

            expr.Signature = ret;
            // Both marks equal the current scope because no scope is opened for a comma.
            expr.LowerScope = expr.UpperScope = IdTable.Scope;
            return ret;
        }

        /// <summary>
        /// Navigation: E2 is checked inside E1's contents and its signature, adjusted for E1's
        /// cardinality, becomes the result.
        /// </summary>
        public override object Visit(DotExpression expr, object attr)
        {
            Signature lop = (Signature)expr.E1.Accept(this, null);

            IdTable.OpenScope();
            expr.LowerScope = IdTable.Scope;
            NestedM1(lop);

            expr.UpperScope = IdTable.Scope;
            Signature rop = (Signature)expr.E2.Accept(this, null);

            int i;
            for (i = 0; i <= expr.UpperScope - expr.LowerScope; i++)
            {
                IdTable.CloseScope();
            }

            if ((lop.IsSequence() && rop.IsBag()) || (lop.IsBag() && rop.IsSequence()))
                throw new Exceptions.TypeCheckerException("Final sequence of values cannot be set properly", expr.Line, expr.Column);

            // Sets the flags on the very object E2 returned rather than on a copy; a bag on the
            // left turns a single right-hand result into a bag.
            if (lop.IsBag() || rop.IsBag()) rop.SetBag(true);
            else if (lop.IsSequence() || rop.IsSequence()) rop.SetSequence(true);
            else rop.ToSingle();

            // The left operand's signature is not part of the result; only the navigated-to part
            // is kept.
            expr.Signature = rop;
            return expr.Signature;
        }

        /// <summary>
        /// Marks whatever signature the operand returned as a bag in place and reuses that object
        /// for this node.
        /// </summary>
        public override object Visit(ToBagExpression expr, object attr)
        {
            expr.Signature = (Signature) expr.E.Accept(this, null);
            expr.Signature.SetBag(true);
            return expr.Signature;
        }

        /// <summary>
        /// Membership test: both sides are forced to bags and the result is always Boolean,
        /// whatever the element types.
        /// </summary>
        public override object Visit(InExpression expr, object attr)
        {
            // The operands are wrapped before they are visited, so the ToBagExpression visits run
            // and the evaluator sees explicit bag conversions.
            expr.ReplaceChild(expr.E1, new ToBagExpression(expr.E1));
            expr.ReplaceChild(expr.E2, new ToBagExpression(expr.E2));

            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);

            // Element types of the two sides are not compared; only the Boolean result type is
            // fixed.
            expr.Signature = new ValueSignature(StdEnvironment.BooleanType);
            return expr.Signature;
        }

        /// <summary>
        /// Selection: E2 is checked with E1's contents in scope and must be a Boolean value; the
        /// result keeps E1's signature and cardinality.
        /// </summary>
        public override object Visit(WhereExpression expr, object attr)
        {
            Signature lop = (Signature)expr.E1.Accept(this, null);

            IdTable.OpenScope();
            expr.LowerScope = IdTable.Scope;
            NestedM1(lop);

            expr.UpperScope = IdTable.Scope;
            Signature rop = (Signature)expr.E2.Accept(this, null);

            int i;
            for (i = 0; i <= expr.UpperScope - expr.LowerScope; i++)
            {
                IdTable.CloseScope();
            }

            // rop must be a Boolean ValueSignature as returned; no ToSingleValue is applied here,
            // so a bag or reference condition is rejected.
            if (!(rop is ValueSignature) || !(((ValueSignature)rop).ValueType is BooleanTypeDenoter))
                throw new Exceptions.TypeCheckerException("Right operand of operator 'where' is not a boolean value", expr.Line, expr.Column);

            // Filtering does not change what the elements are, so the left signature passes
            // through unchanged.
            expr.Signature = lop;
            return expr.Signature;
        }

        // BinaryExpr returns; lst:Signature
        public override object Visit(BinaryExpression expr, object attr)
        {
            Signature leftSig = (Signature)expr.E1.Accept(this, null);
            Signature rightSig = (Signature)expr.E2.Accept(this, null);

            // Union is handled before any reduction to single values, since it combines whole
            // collections of possibly different types.
            if (expr.O.V == AbstractSyntax.Terminals.Operator.UNION)
            {
                // A variant of both operand signatures, marked as a bag because union merges two
                // result collections.
                VariantSignature union = new VariantSignature(leftSig);
                union.AddValue(rightSig);
                union.SetBag(true);
                expr.Signature = union;
                return union;
            }

            // Unpack binder
            for (; leftSig is BinderSignature; leftSig = ((BinderSignature)leftSig).Value) ;
            // Nested binders are peeled off repeatedly, so a value named twice with as still
            // reaches the inner signature.
            for (; rightSig is BinderSignature; rightSig = ((BinderSignature)rightSig).Value) ;

            // ToSingle transform and dereference
            leftSig = ToSingleValue(expr, expr.E1, leftSig);
            rightSig = ToSingleValue(expr, expr.E2, rightSig);

            // Sprawdzenie czy sa wartosci referencyjne i zlozone
            if (leftSig is ComplexObjRefSignature || rightSig is ComplexObjRefSignature)
                throw new Exceptions.TypeCheckerException("Operator '" + expr.O.Spell() + "' cannot be applied to structures", expr.Line, expr.Column);

            // Struct operands, for example from a comma or join, are rejected before overload
            // lookup.
            if (leftSig is StructSignature || rightSig is StructSignature)
                throw new Exceptions.TypeCheckerException("Operator '" + expr.O.Spell() + "' cannot be applied to structures", expr.Line, expr.Column);

            if (leftSig is ReferenceObjRefSignature || rightSig is ReferenceObjRefSignature)
                throw new Exceptions.TypeCheckerException("Operator '" + expr.O.Spell() + "' cannot be applied to references", expr.Line, expr.Column);

            // After ToSingleValue and the checks above, anything left that is not a ValueSignature
            // is an internal inconsistency.
            if (!(leftSig is ValueSignature) || !(rightSig is ValueSignature))
                throw new ImplementationException("Cannot apply binary operators to non-value expressions");

            // bind meta operator
            BindingResult opBinding = IdTable.Bind(expr.O.Spell());
            // Operators are looked up by their spelled symbol, so EstablishStdEnv must have
            // entered that symbol.
            if (opBinding.Count == 0)
                throw new Exceptions.TypeCheckerException("Uknown operator '" + expr.O.Spell() + "'.", expr.Line, expr.Column);

            BinaryOperatorDeclaration opDecl = null;
            TypeDenoter leftType = ((ValueSignature)leftSig).ValueType;
            TypeDenoter rightType = ((ValueSignature)rightSig).ValueType;
            // Bindings are tried in the order IdTable returns them and the first declaration whose
            // argument types both match exactly wins; entries that are not operator declarations
            // are skipped.
            foreach (object x in opBinding)
            {
                if (!(x is BinaryOperatorDeclaration)) continue; // Tylko deklaracje operatorów są interesujące
                BinaryOperatorDeclaration currOpDecl = (BinaryOperatorDeclaration)x;

                if (currOpDecl.LeftArg.EqualsType(leftType) && currOpDecl.RightArg.EqualsType(rightType))
                {
                    opDecl = currOpDecl;
                    break;
                }
            }
            if (opDecl == null)
                throw new Exceptions.TypeCheckerException("Operator '" + expr.O.Spell() + "' cannot be applied to operands of type '" +
                leftType.Spell() + "' and '" + rightType.Spell() + "'", expr.Line, expr.Column);

            int line; int column;
            // The chosen overload may declare a coercion for an argument; the operand is then
            // replaced by the coercion's AST and retyped so the evaluator converts it explicitly.
            if (opDecl.LeftArgCoercion != null)
            {
                // The position is saved before ReplaceChild because E1 then names the new coercion
                // node, which gets the original line and column.
                line = expr.E1.Line; column = expr.E1.Column;
                expr.ReplaceChild(expr.E1, opDecl.LeftArgCoercion.GetCoercionAST(expr.E1));
                expr.E1.Signature = new ValueSignature(opDecl.LeftArgCoercion);
                expr.E1.SetPos(line, column);
            }

            if (opDecl.RightArgCoercion != null)
            {
                line = expr.E2.Line; column = expr.E2.Column;
                expr.ReplaceChild(expr.E2, opDecl.RightArgCoercion.GetCoercionAST(expr.E2));
                expr.E2.Signature = new ValueSignature(opDecl.RightArgCoercion);
                expr.E2.SetPos(line, column);
            }

            // The result type comes from the chosen overload, not from the operands; comparison
            // overloads can thus yield Boolean from numbers.
            expr.Signature = new ValueSignature(opDecl.Result);
            return expr.Signature;
        }

        /// <summary>
        /// Numeric unary operator: the operand is reduced to one value and must be Integer or Real,
        /// and the result has the same type.
        /// </summary>
        public override object Visit(UnaryExpression expr, object attr)
        {
            Signature sig = (Signature)expr.E.Accept(this, null);
            // Binders are unwrapped first so a named value like x as n is still accepted.
            for (; sig is BinderSignature; sig = ((BinderSignature)sig).Value) ;

            sig = ToSingleValue(expr, expr.E, sig);

            if (!(sig is ValueSignature) || !(((ValueSignature)sig).ValueType is IntegerTypeDenoter || ((ValueSignature)sig).ValueType is RealTypeDenoter))
                throw new Exceptions.TypeCheckerException("Operator '" + expr.O.Spell() + "' cannot be applied to a non-numeric operand", expr.Line, expr.Column);

            // A fresh signature is built so later flag changes on this node do not touch the
            // operand's signature.
            expr.Signature = new ValueSignature(((ValueSignature)sig).ValueType);
            return expr.Signature;
        }

        // returns ParamProcCallExpr.Sig: Signature; ParamProcCallExpr.Res = oid to found FormalParameter
        public override object Visit(ParamProcCallExpression expr, object attr)
        {
            ProcedureDeclaration calledProc = null;

            // retrieve procedure identifier name
            string procIdent = expr.I.V;

            // Visiting the actual parameters computes and stores each argument's reduced signature
            // before matching begins.
            expr.P1.Accept(this, null);
            ArrayList actualPars = new ArrayList(); // ActualParameter ()
            // Flattens the argument tree left to right into a list of SingleActualParameter nodes
            // in call order.
            FetchActualParameters(actualPars, expr.P1);

            // bind ident
            BindingResult identBinding = IdTable.Bind(procIdent);
            // Every binding of the name is a candidate; non-references and references to
            // non-procedure meta objects are skipped.
            for (int i = 0; i < identBinding.Count; ++i)
            {
                if (!(identBinding[i] is ReferenceSignature))
                    continue; // to niekoniecznie jest procedura

                // The meta object's type id decides whether this reference names a procedure
                // declaration.
                OID foundOID = ((ReferenceSignature)identBinding[i]).Value;
                int foundObjType = MetaStore.RetrieveObjectTypeId(foundOID);
                if (foundObjType != MetaObjectTypeIds.TYPE_PROCEDUREDECLARATION)
                    continue;

                // sprawdzic czy typy parametrow sie zgadzaja
                calledProc = (ProcedureDeclaration)foundOID.Store.RetrieveProcedureObjectValue(foundOID);

                ArrayList formalPars = new ArrayList(); //FormalParameter ()
                // Formal parameters are flattened in the same left-to-right order as the actual
                // ones so they can be compared position by position.
                FetchFormalParameters(formalPars, calledProc.H.P);

                // A count mismatch discards this candidate; calledProc was already assigned above,
                // so it must be reset to null here and on each type mismatch.
                if (actualPars.Count != formalPars.Count)
                    calledProc = null;
                else
                {
                    for (int k = 0; k < actualPars.Count; ++k)
                    {
                        SingleActualParameter act = (SingleActualParameter)actualPars[k];
                        SingleFormalParameter frm = (SingleFormalParameter)formalPars[k];

                        // An argument that did not reduce to a single value, such as a struct,
                        // cannot match any formal type.
                        if (!(act.Signature is ValueSignature))
                        {
                            calledProc = null;
                            break;
                        }

                        TypeDenoter actType = ((ValueSignature)act.Signature).ValueType;
                        TypeDenoter frmType = (TypeDenoter)frm.T;

                        if (!actType.EqualsType(frmType))
                        {
                            calledProc = null;
                            break;
                        }
                    }
                    if (calledProc != null) break; // Wystarczy znalezc pierwsza procedure o zgodnej sygnaturze
                }
            }
                // No candidate matched; the message lists actual argument types in order, so
                // arguments of types A and B give "Cannot find procedure p(A; B)".
                if (calledProc == null)
                {
                    string actualTypes = "";
                    for (int i = 0; i < actualPars.Count; ++i)
                    {
                        SingleActualParameter sap = (SingleActualParameter)actualPars[i];
                        // A value argument is spelled by its type; other signatures are shown by
                        // class name, prefixed with "bag of " when flagged as a bag.
                        string actualType = sap.Signature is ValueSignature ? ((ValueSignature)sap.Signature).ValueType.Spell() : (sap.Signature.IsBag() ? "bag of " : "") + sap.Signature.GetType().Name;
                        if (i > 0) actualTypes = actualTypes + "; " + actualType;
                        else actualTypes += actualType;
                    }

                    throw new Exceptions.TypeCheckerException("Cannot find procedure " + procIdent + "(" + actualTypes + ")", expr.Line, expr.Column);
                }

                // retrieve pointed procedure body and signature
                expr.Signature = new ValueSignature(calledProc.H.T);
                // The matched procedure's formal parameters are attached to the call node for use
                // during evaluation.
                expr.P2 = calledProc.H.P; // for evaluation
                // Returns a separate signature object from the one stored on the node, so callers
                // that change flags on the result leave expr.Signature untouched.
                return new ValueSignature(calledProc.H.T);
        }

        // IdExpr returns; lst:Signature
        public override object Visit(IdentifierExpression expr, object attr)
        {
            // Names resolve through IdTable, so a name inside a dot, join or where right operand
            // finds entries pushed by NestedM1 for the left operand.
            BindingResult namebind = IdTable.Bind(expr.L.V);
            if (namebind.Count == 0)
              throw new Exceptions.TypeCheckerException("Unknown identifier " + expr.L.V, expr.Line, expr.Column);
            // Only the first binding is tested; names of types or operators are reported as
            // non-values.
            if (!(namebind[0] is Signature))
              throw new Exceptions.TypeCheckerException(expr.L.V + " is not a value", expr.Line, expr.Column);

            Signature sign = (Signature)namebind[0];
            // Several bindings of one name, for example several objects with that name, are
            // combined into a variant holding every match.
            if (namebind.Count > 1)
            {
                sign = new VariantSignature();
                foreach (Signature asig in namebind)
                    ((VariantSignature)sign).AddValue(asig);
            }

            sign.SetBag(true); // All names evaluate to a collection of results

            expr.Signature = sign;
            // Records the scope where the name was found and the current scope, for use by later
            // stages.
            expr.LowerScope = namebind.BindingSection;
            expr.UpperScope = IdTable.Scope;
            return expr.Signature;
        }

        // IntExpr returns; lst:Signature
        public override object Visit(IntegerExpression expr, object attr)
        {
            // A new signature object per literal, so flag changes made on one node never affect
            // another.
            expr.Signature = new ValueSignature(new IntegerTypeDenoter());
            return expr.Signature;
        }

        // RealExpr returns; lst:Signature
        public override object Visit(DoubleExpression expr, object attr)
        {
            expr.Signature = new ValueSignature(new RealTypeDenoter());
            return expr.Signature;
        }

        // TextExpr returns; lst:Signature
        public override object Visit(StringExpression expr, object attr)
        {
            expr.Signature = new ValueSignature(new StringTypeDenoter());
            return expr.Signature;
        }

        // BoolExpr returns; lst:Signature
        public override object Visit(BooleanExpression expr, object attr)
        {
            expr.Signature = new ValueSignature(new BooleanTypeDenoter());
            return expr.Signature;
        }

        /// <summary>
        /// The Void signature is returned without being stored on the node.
        /// </summary>
        public override object Visit(EmptyExpression expr, object attr)
        {
            return new ValueSignature(StdEnvironment.Void);
        }

        #endregion

        #region Tools for Param Call Expression Typechecking

        /// <summary>
        /// Appends each SingleFormalParameter of the binary sequence tree to pars, left branch
        /// before right, so the list follows declaration order; empty sequences add nothing.
        /// </summary>
        private void FetchFormalParameters(ArrayList pars, FormalParameter p)
        {
            // A null parameter tree matches none of the branches and ends in the exception below.
            if (p is FormalParameterSequence)
            {
                FetchFormalParameters(pars, ((FormalParameterSequence)p).P1);
                FetchFormalParameters(pars, ((FormalParameterSequence)p).P2);
            }
            else if (p is SingleFormalParameter) pars.Add(p);
            else if (p is EmptyFormalParameterSequence)
            {
                // do nothing
            }
            else throw new ImplementationException("Formal parameter object not of a proper class");
        }

        /// <summary>
        /// Same in-order flattening for call arguments, so the two lists line up index by index in
        /// ParamProcCallExpression.
        /// </summary>
        private void FetchActualParameters(ArrayList pars, ActualParameter p)
        {
            if (p is ActualParameterSequence)
            {
                FetchActualParameters(pars, ((ActualParameterSequence)p).P1);
                FetchActualParameters(pars, ((ActualParameterSequence)p).P2);
            }
            else if (p is SingleActualParameter) pars.Add(p);
            else if (p is EmptyActualParameterSequence)
            {
                // do nothing
            }
            else throw new ImplementationException("Formal parameter object not of a proper class");
        }


        #endregion

        #region Internal Type Checker methods

        /// <summary>
        /// Nests res into the top scope, then for each $super found on that top scope opens a new
        /// scope and nests the super object there; returns how many extra scopes were opened, e.g.
        /// 2 for a two-level chain.
        /// </summary>
        private int NestedM1(Signature res)
        {
            int ret = 0;

            Nested(res);

            // Only the top scope is searched, so a $super entered for an outer object does not
            // trigger another level here.
            BindingResult superBinding = IdTable.BindOnTop("$super");
            if (superBinding.Count > 1)
                throw new ImplementationException("Multiple '$super' values");

            if (superBinding.Count == 1)
            {
                if (!(superBinding[0] is ReferenceSignature))
                    throw new ImplementationException("Identifier '$super' not a ReferenceSignature");

                ReferenceSignature superRef = (ReferenceSignature)superBinding[0];
                // $super is a meta reference object; its stored value is the OID of the super
                // object, which is nested next.
                OID superOID = superRef.Value.Store.RetrieveReferenceObjectValue(superRef.Value);
                ReferenceSignature superSig = new ReferenceSignature(superOID);

                // The super's names go into their own scope above the subclass's, and the
                // recursion continues up the chain.
                IdTable.OpenScope();
                ret += NestedM1(superSig) + 1;
            }

            return ret;
        }

        /// <summary>
        /// Enters into the top scope the names that a signature exposes: a binder's label, the
        /// children of a complex object or the target of a reference; value and variant signatures
        /// expose nothing.
        /// </summary>
        private void Nested(Signature res)
        {
            if (res is BinderSignature)
            {
                BinderSignature binder = (BinderSignature)res;
                // The binder's label is bound to its inner signature, not to the binder itself.
                IdTable.Enter(binder.Name, binder.Value);
            }
            else if (res is ReferenceSignature)
            {
                OID refOID = ((ReferenceSignature)res).Value;
                int refType = refOID.Store.RetrieveObjectTypeId(refOID);
                string refName = refOID.Store.RetrieveObjectName(refOID); // debug

                switch (refType)
                {
                    // Each child of a complex meta object becomes visible under its own name as a
                    // reference to that child.
                    case MetaObjectTypeIds.TYPE_COMPLEX:
                        OID[] children = refOID.Store.RetrieveSpiderObjectValue(refOID);
                        foreach (OID item in children)
                        {
                            string itemName = item.Store.RetrieveObjectName(item);
                            IdTable.Enter(itemName, new ReferenceSignature(item));
                        }
                        break;
                    // A reference meta object exposes the object it points to, under that object's
                    // name.
                    case MetaObjectTypeIds.TYPE_REFERENCE:
                        OID referencee = refOID.Store.RetrieveReferenceObjectValue(refOID);
                        string refereeName = referencee.Store.RetrieveObjectName(referencee);
                        IdTable.Enter(refereeName, new ReferenceSignature(referencee));
                        break;
                    default:
                        // no others
                        break;
                }
            }
            else if (res is StructSignature)
            {
                IEnumerator seq = ((StructSignature)res).GetStructEnumerator();
                while (seq.MoveNext()) Nested((Signature)seq.Current);
            }
        }

        /// <summary>
        /// Fills the top scope with built-in type names and every binary operator overload;
        /// BinaryExpression scans the several entries under one symbol and takes the first exact
        /// match.
        /// </summary>
        public void EstablishStdEnv()
        {
            // Type names map to TypeDenoters, which SingleFormalParameter and ProcedureDeclaration
            // expect when binding parameter and result types.
            IdTable.Enter("Boolean", StdEnvironment.BooleanType);
            IdTable.Enter("Integer", StdEnvironment.IntegerType);
            IdTable.Enter("String", StdEnvironment.StringType);
            IdTable.Enter("Real", StdEnvironment.RealType);
            IdTable.Enter("Binary", StdEnvironment.BinaryType);

            // Logical operators have only a Boolean-Boolean form.
            IdTable.Enter("or", StdEnvironment.OrBoolBoolDecl);
            IdTable.Enter("and", StdEnvironment.AndBoolBoolDecl);

            // Arithmetic and comparison symbols carry mixed Integer and Real forms so mixed
            // operands find an overload instead of failing.
            IdTable.Enter("%", StdEnvironment.ModuloIntIntDecl);
            IdTable.Enter("%", StdEnvironment.ModuloRealRealDecl);
            IdTable.Enter("%", StdEnvironment.ModuloIntRealDecl);
            IdTable.Enter("%", StdEnvironment.ModuloRealIntDecl);

            IdTable.Enter("/", StdEnvironment.DivideIntIntDecl);
            IdTable.Enter("/", StdEnvironment.DivideRealRealDecl);
            IdTable.Enter("/", StdEnvironment.DivideIntRealDecl);
            IdTable.Enter("/", StdEnvironment.DivideRealIntDecl);

            IdTable.Enter("*", StdEnvironment.TimesIntIntDecl);
            IdTable.Enter("*", StdEnvironment.TimesRealRealDecl);
            IdTable.Enter("*", StdEnvironment.TimesIntRealDecl);
            IdTable.Enter("*", StdEnvironment.TimesRealIntDecl);

            IdTable.Enter("-", StdEnvironment.MinusIntIntDecl);
            IdTable.Enter("-", StdEnvironment.MinusRealRealDecl);
            IdTable.Enter("-", StdEnvironment.MinusIntRealDecl);
            IdTable.Enter("-", StdEnvironment.MinusRealIntDecl);

            IdTable.Enter("+", StdEnvironment.PlusIntIntDecl);
            IdTable.Enter("+", StdEnvironment.PlusStrStrDecl);
            IdTable.Enter("+", StdEnvironment.PlusRealRealDecl);
            IdTable.Enter("+", StdEnvironment.PlusIntRealDecl);
            IdTable.Enter("+", StdEnvironment.PlusRealIntDecl);
            IdTable.Enter("+", StdEnvironment.PlusIntStrDecl);
            IdTable.Enter("+", StdEnvironment.PlusStrIntDecl);
            IdTable.Enter("+", StdEnvironment.PlusRealStrDecl);
            IdTable.Enter("+", StdEnvironment.PlusStrRealDecl);
            IdTable.Enter("+", StdEnvironment.PlusBoolStrDecl);
            IdTable.Enter("+", StdEnvironment.PlusStrBoolDecl);

            IdTable.Enter("<", StdEnvironment.LowerIntIntDecl);
            IdTable.Enter("<", StdEnvironment.LowerRealRealDecl);
            IdTable.Enter("<", StdEnvironment.LowerIntRealDecl);
            IdTable.Enter("<", StdEnvironment.LowerRealIntDecl);

            IdTable.Enter(">", StdEnvironment.GreaterIntIntDecl);
            IdTable.Enter(">", StdEnvironment.GreaterRealRealDecl);
            IdTable.Enter(">", StdEnvironment.GreaterIntRealDecl);
            IdTable.Enter(">", StdEnvironment.GreaterRealIntDecl);

            IdTable.Enter("<=", StdEnvironment.LowerEqualsIntIntDecl);
            IdTable.Enter("<=", StdEnvironment.LowerEqualsRealRealDecl);
            IdTable.Enter("<=", StdEnvironment.LowerEqualsIntRealDecl);
            IdTable.Enter("<=", StdEnvironment.LowerEqualsRealIntDecl);

            IdTable.Enter(">=", StdEnvironment.GreaterEqualsIntIntDecl);
            IdTable.Enter(">=", StdEnvironment.GreaterEqualsRealRealDecl);
            IdTable.Enter(">=", StdEnvironment.GreaterEqualsIntRealDecl);
            IdTable.Enter(">=", StdEnvironment.GreaterEqualsRealIntDecl);

            IdTable.Enter("=", StdEnvironment.EqualsIntIntDecl);
            IdTable.Enter("=", StdEnvironment.EqualsRealRealDecl);
            IdTable.Enter("=", StdEnvironment.EqualsStrStrDecl);
            IdTable.Enter("=", StdEnvironment.EqualsBoolBoolDecl);
            IdTable.Enter("=", StdEnvironment.EqualsIntRealDecl);
            IdTable.Enter("=", StdEnvironment.EqualsRealIntDecl);

            IdTable.Enter("<>", StdEnvironment.NotEqualsIntIntDecl);
            IdTable.Enter("<>", StdEnvironment.NotEqualsRealRealDecl);
            IdTable.Enter("<>", StdEnvironment.NotEqualsStrStrDecl);
            IdTable.Enter("<>", StdEnvironment.NotEqualsBoolBoolDecl);
            IdTable.Enter("<>", StdEnvironment.NotEqualsIntRealDecl);
            IdTable.Enter("<>", StdEnvironment.NotEqualsRealIntDecl);

        }

        // An operand or argument of signature sig becomes one value: a collection is made single and a reference
        // dereferenced, each by a node put between parent and e; returns the value's signature
        private Signature ToSingleValue(AbstractSyntaxTree parent, Expression e, Signature sig)
        {
            // Position is captured first because e is replaced in the tree and the new wrapper
            // nodes need the original line and column.
            int line = e.Line; int column = e.Column;
            // Collection first, reference second: a bag of references becomes a ToSingle node,
            // then a Dereference over that node, giving parent, Dereference, ToSingle, original.
            if (sig.IsCollection())
            {
                Expression single = new ToSingleExpression(e);
                parent.ReplaceChild(e, single);
                // Works on a clone so the operand node's own signature keeps its collection flag.
                single.Signature = (Signature)sig.Clone();
                single.Signature.ToSingle();
                single.SetPos(line, column);
                e = single;
                sig = single.Signature;
            }
            // Checks the reduced signature; after the collection step e names the ToSingle node,
            // so the dereference wraps it rather than the original.
            if (sig is ReferenceSignature)
            {
                Expression dereference = new DereferenceExpression(e);
                parent.ReplaceChild(e, dereference);
                // The dereferenced type comes from the meta object the reference points to, not
                // from the reference signature itself.
                dereference.Signature = InferDereferencedSignature(((ReferenceSignature)sig).Value);
                dereference.SetPos(line, column);
                sig = dereference.Signature;
            }
            return sig;
        }

        /// <summary>
        /// Maps a meta object OID to the signature of its value: basic objects give their primitive
        /// type, parameterless procedures their result type, and references or complex objects
        /// marker signatures.
        /// </summary>
        private Signature InferDereferencedSignature(OID oid)
        {
            Signature ret;
            switch (MetaStore.RetrieveObjectTypeId(oid))
            {
                // A basic meta object stores an integer type code, which the inner switch maps to
                // a fresh type denoter.
                case MetaObjectTypeIds.TYPE_BASIC:
                    // this may be an environment-based value or a metabase element
                    switch (MetaStore.RetrieveIntegerObjectValue(oid))
                    {
                        case TypeDenoterEncoding.TYPE_STRING:
                            ret = new ValueSignature(new StringTypeDenoter());
                            break;
                        case TypeDenoterEncoding.TYPE_INTEGER:
                            ret = new ValueSignature(new IntegerTypeDenoter());
                            break;
                        case TypeDenoterEncoding.TYPE_REAL:
                            ret = new ValueSignature(new RealTypeDenoter());
                            break;
                        case TypeDenoterEncoding.TYPE_BOOLEAN:
                            ret = new ValueSignature(new BooleanTypeDenoter());
                            break;
                        case TypeDenoterEncoding.TYPE_BINARY:
                            ret = new ValueSignature(new BinaryTypeDenoter());
                            break;
                        default:
                            throw new ImplementationException("Unsupported metabase value type.");
                    }
                    break;
                // A procedure reached by name alone acts as a call with no arguments, so only an
                // empty parameter list is accepted.
                case MetaObjectTypeIds.TYPE_PROCEDUREDECLARATION:
                    ProcedureDeclaration decl = (ProcedureDeclaration)oid.Store.RetrieveProcedureObjectValue(oid);
                    // A procedure that takes parameters cannot be dereferenced without arguments.
                    if (!(decl.H.P is EmptyFormalParameterSequence))
                        throw new Exceptions.TypeCheckerException("Cannot find procedure ?()", 1, 2); // For simplicity
                    ret = new ValueSignature(decl.H.T);
                    break;
                // Marker results that BinaryExpression rejects with its reference and structure
                // messages.
                case MetaObjectTypeIds.TYPE_REFERENCE:
                    ret = new ReferenceObjRefSignature();
                    break;
                case MetaObjectTypeIds.TYPE_COMPLEX:
                    ret = new ComplexObjRefSignature();
                    break;
                default:
                    throw new ImplementationException("Unsupported object type in type checker.");
            }

            return ret;
        }

        /// <summary>
        /// Marker signature with no data for a dereferenced complex object; only its runtime type
        /// is tested.
        /// </summary>
        class ComplexObjRefSignature : Signature
        {
            public override object Clone()
            {
                return new ComplexObjRefSignature();
            }
        }

        /// <summary>
        /// Marker signature with no data for a dereferenced reference object; Clone returns a new
        /// empty marker.
        /// </summary>
        class ReferenceObjRefSignature : Signature
        {
            public override object Clone()
            {
                return new ReferenceObjRefSignature();
            }
        }
        #endregion
    }
}
