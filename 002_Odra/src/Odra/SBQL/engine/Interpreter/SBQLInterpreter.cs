/*
 * Evaluates a parsed SBQL program by walking its syntax tree and passing values between visits on
 * a result stack (Qres), while names are looked up through an environment stack (IdTable). Most
 * expression visits evaluate their operands left to right, pop the operand results from Qres and
 * push one result of their own, so a parent can count on its children's values lying on top in
 * that order. Where, dot and join evaluate their right operand once per left element. Before each
 * such evaluation they open a scope, enter the element's inner names through NestedM1 and Nested,
 * and afterwards close every scope that was opened. Objects are created, read and deleted through
 * the object store, and procedure declarations are also written to the meta store. Statement
 * visits push nothing themselves and leave any values produced by their expressions on Qres for
 * the caller.
 */
using System;
using System.Collections;
using Odra.Exceptions;
using Odra.Store;
using Odra.SBQL;
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Expressions;
using Odra.SBQL.AbstractSyntax.Statements;
using Odra.SBQL.AbstractSyntax.Declarations;
using Odra.SBQL.Engine.Stack;
using Odra.SBQL.QueryResult;

namespace Odra.SBQL.Engine.Interpreter
{
    /// <summary>
    /// Every Visit override returns null and ignores its attr argument, so the only channels
    /// between visits are Qres and IdTable.
    /// </summary>
    public class SBQLInterpreter: Odra.SBQL.AbstractSyntax.ASTAdapter
    {
        /// <summary>
        /// Holds the data objects that queries read, create and delete; its EntryID object is the
        /// root whose contents form the base environment.
        /// </summary>
        private DataStore ObjectStore;
        /// <summary>
        /// Receives a copy of each created procedure declaration; apart from that, nothing in this
        /// class reads it.
        /// </summary>
        private DataStore MetaStore;
        /// <summary>
        /// Environment stack used for name binding; scopes are opened and closed around procedure
        /// bodies and around each element processed by where, dot and join.
        /// </summary>
        private ENVS IdTable = new ENVS();

        /// <summary>
        /// Public so the caller can pop the final value after a program has been visited.
        /// </summary>
        public QRES Qres = new QRES();

        public SBQLInterpreter(DataStore datastore, DataStore metastore)
        {
            ObjectStore = datastore;
            MetaStore = metastore;
            // Fills the base scope from the root object: if the root is a spider object, each
            // child is entered under its own name, so top-level identifiers bind to references to
            // the root's children.
            Nested(new ReferenceResult(ObjectStore.EntryID));
        }

        public override object Visit(Program ast, object attr)
        {
            ast.A.Accept(this, null);
            return null;
        }

        public override object Visit(CreateProcedureStatement stmt, object attr)
        {
            stmt.S.Accept(this, null);
            return null;
        }

        public override object Visit(DeclarationStatement stmt, object attr)
        {
            stmt.D.Accept(this, null);
            return null;
        }

        /// <summary>
        /// The initializer is evaluated first, and its single result is popped and bound to the
        /// variable name in the current scope.
        /// </summary>
        public override object Visit(VariableDeclaration dec, object attr)
        {
            dec.E.Accept(this, null);
            Result res = Qres.Pop();

            IdTable.Enter(dec.I.V, res);

            return null;
        }

        public override object Visit(SequentialStatement stmt, object attr)
        {
            stmt.S1.Accept(this, null);
            stmt.S2.Accept(this, null);
            return null;
        }

        /// <summary>
        /// The value of E is left on Qres for whoever called this statement, for example the
        /// procedure-call visit.
        /// </summary>
        public override object Visit(ReturnStatement stmt, object attr)
        {
            stmt.E.Accept(this, null);
            return null;
        }

        public override object Visit(EmptyExpression expr, object attr) { return null; }

        public override object Visit(EmptyActualParameterSequence expr, object attr) { return null; }

        /// <summary>
        /// Resolves an overloaded procedure call. P1 holds the actual argument expressions, which
        /// push their values onto Qres. P2 supplies the call's formal parameter list, which is used
        /// only as a signature to match against candidates.
        /// </summary>
        public override object Visit(ParamProcCallExpression expr, object attr)
        {
            ProcedureDeclaration proc = null;
            string macro_name = expr.I.V;

            expr.P1.Accept(this, null);

            ArrayList callfpars = new ArrayList();
            FetchFormalParameters(callfpars, expr.P2);

            // All bindings of the name are tried in order; bindings that are not references, or
            // that point to something other than a procedure object, are skipped.
            BindingResult macros = IdTable.Bind(macro_name);
            ArrayList deffpars = null;	// the formal parameters of the procedure found
            for (int i = 0; i < macros.Count; i++)
            {
                if (!(macros[i] is ReferenceResult)) continue;
                OID oid = ((ReferenceResult)macros[i]).Value;
                int type = ObjectStore.RetrieveObjectTypeId(oid);
                if (type != DataStore.PROCEDURE_OBJECT) continue;
                proc = (ProcedureDeclaration)oid.Store.RetrieveProcedureObjectValue(oid);

                deffpars = new ArrayList();
                FetchFormalParameters(deffpars, proc.H.P);
                // A candidate whose parameter count differs is dropped, and the loop moves on to
                // the next binding.
                if (callfpars.Count != deffpars.Count) proc = null;
                else
                {
                    for (int j = 0; j < callfpars.Count; j++)
                    {
                        SingleFormalParameter callfpar = (SingleFormalParameter)callfpars[j];
                        SingleFormalParameter deffpar = (SingleFormalParameter)deffpars[j];
                        // Types are compared pairwise by position. If a name is bound to
                        // procedures taking (integer) and (string) and the call signature is
                        // (string), the first candidate fails here and the second is kept.
                        if (!callfpar.T.EqualsType(deffpar.T)) { proc = null;  break; }
                    }
                    // The search stops at the first candidate whose count and every parameter type
                    // match; a partial match has already reset proc to null.
                    if (proc != null) break;                        
                }
            }

            // Thrown both when the name has no binding at all and when no bound procedure has a
            // matching signature.
            if (proc == null) throw new InterpreterException("Cannot run procedure " + expr.I.V, expr.Line, expr.Column);

            // bind the arguments, evaluated by P1 in order, to the names of the procedure's own formal parameters
            IdTable.OpenScope();
            // Qres is last in, first out, so arguments are popped from the last parameter
            // backwards: for arguments a then b, the first pop yields b and binds it to the second
            // formal parameter's name.
            for (int i = callfpars.Count - 1; i >= 0; i--)
                IdTable.Enter(((SingleFormalParameter)deffpars[i]).I1.V, Qres.Pop());
            // The body runs inside the new scope so that its parameter names are visible; any
            // value it returns stays on Qres as the call's result.
            proc.S.Accept(this, null);
            IdTable.CloseScope();

            return null;
        }

        public override object Visit(AssignmentExpression expr, object attr)
        {
            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);

            // The expression's own result is an empty bag.
            Qres.Push(new BagResult());

            return null;
        }

        public override object Visit(InsertExpression expr, object attr)
        {
            expr.E.Accept(this, null);

            // The expression's own result is an empty bag.
            Qres.Push(new BagResult());

            return null;
        }

        /// <summary>
        /// Deletes every object referenced by the operand and yields a bag of references to the
        /// deleted objects. The foreach cast requires every element to be a ReferenceResult.
        /// </summary>
        public override object Visit(DeleteExpression expr, object attr)
        {
            BagResult res = new BagResult();

            expr.E.Accept(this, null);
            Result opres = Qres.Pop();

            // An element that is not a ReferenceResult makes the cast throw InvalidCastException
            // before it is processed.
            foreach (ReferenceResult element in opres)
            {
                ObjectStore.DeleteObject(element.Value);
                res.AddValue(new ReferenceResult(element.Value));
            }

            Qres.Push(res);

            return null;
        }

        public override object Visit(SingleActualParameter expr, object attr)
        {
            expr.E.Accept(this, null);
            return null;
        }

        public override object Visit(ActualParameterSequence expr, object attr)
        {
            expr.P1.Accept(this, null);
            expr.P2.Accept(this, null);
            return null;
        }

        public override object Visit(UnaryExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            return null;
        }

        public override object Visit(BinaryExpression expr, object attr)
        {
            // union: the only operator left uncompiled, as it works on collections
            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);
            // E2's result is on top, so it is popped first. The union keeps E1's values followed
            // by E2's, so bag{1,2} union 3 gives bag{1,2,3}.
            Result opres2 = Qres.Pop();
            BagResult res = Qres.Pop().ToBagResult();
            foreach (Result res2 in opres2.ToBagResult())
                res.AddValue(res2);
            Qres.Push(res);
            return null;
        }

        public override object Visit(CreateProcedureExpression expr, object attr)
        {
            // The declaration is stored under its header name as a child of the entry object in
            // both stores, but only the object-store reference is pushed as the result.
            OID proc_oid = ObjectStore.CreateProcedureObject(expr.D.H.I.V, expr.D, ObjectStore.EntryID, Odra.Store.DataModel.RelationsType.OneToMany);
            MetaStore.CreateProcedureObject(expr.D.H.I.V, expr.D, MetaStore.EntryID, Odra.Store.DataModel.RelationsType.OneToMany);
            Qres.Push(new ReferenceResult(proc_oid));
            return null;
        }

        /// <summary>
        /// The operand must produce binders, each giving the new object's name and its value; one
        /// object per binder is created under the entry object.
        /// </summary>
        public override object Visit(CreateExpression expr, object attr)
        {
            BagResult res = new BagResult();

            expr.E.Accept(this, null);
            Result op_create = Qres.Pop();

            // Only integer and string values can be stored; any other value type raises the
            // exception below.
            foreach(BinderResult binder in op_create)
            {
                OID oid;
                if (binder.Value is IntegerResult)
                    oid = ObjectStore.CreateIntegerObject(binder.Name, ((IntegerResult)binder.Value).Value, ObjectStore.EntryID, Odra.Store.DataModel.RelationsType.OneToMany);
                else if (binder.Value is StringResult)
                    oid = ObjectStore.CreateStringObject(binder.Name, ((StringResult)binder.Value).Value, ObjectStore.EntryID, Odra.Store.DataModel.RelationsType.OneToMany);
                else
                    throw new InterpreterException("Cannot create an object without its name.", expr.Line, expr.Column);
                // The result is a bag holding a reference to each newly created object, in binder
                // order.
                res.AddValue(new ReferenceResult(oid));
            }

            Qres.Push(res);

            return null;
        }

        public override object Visit(AsExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            Result op_as = Qres.Pop();

            // A collection gets each element wrapped in place, so bag{1,2} as x becomes bag{x(1),
            // x(2)}; a single value becomes one binder.
            if (op_as is CollectionResult)
            {
                CollectionResult resBag = (CollectionResult)op_as;
                for (int i = 0; i < resBag.CountValues(); i++)
                    resBag.ReplaceValueAt(i, new BinderResult(expr.L.V, resBag.GetValueAt(i)));
            }
            else op_as = new BinderResult(expr.L.V, op_as);

            Qres.Push(op_as);

            return null;
        }

        public override object Visit(GroupAsExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            Result op_group_as = Qres.Pop();
            // Unlike as, the whole result is named at once: bag{1,2} group as x becomes
            // x(bag{1,2}).
            Qres.Push(new BinderResult(expr.L.V, op_group_as));

            return null;
        }

        /// <summary>
        /// Tests whether every element of the left operand equals some element of the right
        /// operand, using Result.Equals. An empty left operand gives true.
        /// </summary>
        public override object Visit(InExpression expr, object attr)
        {
            bool result = true;

            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);

            Result right_op = Qres.Pop();
            Result left_op = Qres.Pop();

            IEnumerator iterator = left_op.GetEnumerator();
            // The outer loop stops at the first left element that has no match: {1,4} in {1,2,3}
            // stops at 4 with false.
            while (iterator.MoveNext() && result != false)
            {
                Result res1 = (Result)iterator.Current;

                bool subresult = false;
                IEnumerator subiterator = right_op.GetEnumerator();
                while (subiterator.MoveNext())
                {
                    Result res2 = (Result)subiterator.Current;

                    if (res1.Equals(res2))
                    {
                        subresult = true;
                        break;
                    }
                 }

                 result = result && subresult;
             }

             Qres.Push(new BooleanResult(result));
             return null;
         }

        /// <summary>
        /// Dependent join: for each element of E1, E2 is evaluated in an environment opened by that
        /// element, and each pair of values is combined into one struct.
        /// </summary>
        public override object Visit(JoinExpression expr, object attr)
        {
            expr.E1.Accept(this, null);
            Result opres1 = Qres.Pop();

            BagResult res = new BagResult();

            foreach (Result res1 in opres1)
            {
                IdTable.OpenScope();
                // The scope number is read after OpenScope. NestedM1 opens one more scope for each
                // $super link it follows, so the difference counts only those extra scopes.
                int prescopenumber = IdTable.Scope;
                NestedM1(res1);
                int postscopenumber = IdTable.Scope;

                expr.E2.Accept(this, null);
                Result opres2 = Qres.Pop();

                // The loop closes post minus pre plus one scopes, which covers the extra scopes
                // and the one opened before pre. With pre = 5 and post = 6, j runs over 0 and 1
                // and closes two scopes.
                for (int j = 0; j <= postscopenumber - prescopenumber; j++)
                    IdTable.CloseScope();

                foreach (Result res2 in opres2)
                {
                    StructResult struct_ = new StructResult();

                    // Struct operands are flattened rather than nested, so joining struct(a,b)
                    // with c gives struct(a,b,c).
                    if (res1 is StructResult)
                    {
                        IEnumerator struct_iterator = ((StructResult)res1).GetStructValues();
                        while (struct_iterator.MoveNext()) struct_.AddValue((Result)struct_iterator.Current);
                    }
                    else struct_.AddValue(res1);

                    if (res2 is StructResult)
                    {
                        IEnumerator struct_iterator = ((StructResult)res2).GetStructValues();
                        while (struct_iterator.MoveNext()) struct_.AddValue((Result)struct_iterator.Current);
                    }
                    else struct_.AddValue(res2);

                    res.AddValue(struct_);
                }
            }

            // A result with one element is unwrapped to that element; zero or several elements
            // stay a bag.
            Qres.Push(res.CountValues() == 1 ? res.GetValueAt(0) : res);

            return null;
        }

        /// <summary>
        /// Cartesian product of the two operands, evaluated independently without opening any
        /// scope. For example, bag{1,2} , 3 gives bag{struct(1,3), struct(2,3)}.
        /// </summary>
        public override object Visit(CommaExpression expr, object attr)
        {
            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);
            // E2's result is on top, so it is popped first.
            Result opres2 = Qres.Pop();
            Result opres1 = Qres.Pop();

            BagResult res = new BagResult();

            foreach (Result res1 in opres1)
            {
                foreach (Result res2 in opres2)
                {
                    StructResult struct_ = new StructResult();

                    if (res1 is StructResult)
                    {
                        IEnumerator struct_iterator = ((StructResult)res1).GetStructValues();
                        while (struct_iterator.MoveNext()) struct_.AddValue((Result)struct_iterator.Current);
                    }
                    else struct_.AddValue(res1);

                    if (res2 is StructResult)
                    {
                        IEnumerator struct_iterator = ((StructResult)res2).GetStructValues();
                        while (struct_iterator.MoveNext()) struct_.AddValue((Result)struct_iterator.Current);
                    }
                    else struct_.AddValue(res2);

                    res.AddValue(struct_);
                }
            }

            Qres.Push(res.CountValues() == 1 ? res.GetValueAt(0) : res);

            return null;
        }

        public override object Visit(ToBagExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            Qres.Push(Qres.Pop().ToBagResult());
            return null;
        }

        public override object Visit(ToSequenceExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            Qres.Push(Qres.Pop().ToSequenceResult());
            return null;
        }

        /// <summary>
        /// Turns a one-element collection into its element; a non-collection passes through
        /// unchanged, and an empty or multi-element collection throws.
        /// </summary>
        public override object Visit(ToSingleExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            Result opres = Qres.Pop();

            if (opres is CollectionResult)
            {
                int size = ((CollectionResult)opres).CountValues();
                if (size == 1) opres = opres.ToSingleResult();
                else if (size == 0) throw new InterpreterException("Cannot convert an empty collection to a single element", expr.Line, expr.Column);
                else if (size > 1) throw new InterpreterException("Cannot convert a multivalued collection to a single element", expr.Line, expr.Column);
                else throw new ImplementationException("Unsupported collection size");
            }

            Qres.Push(opres);

            return null;
        }

        /// <summary>
        /// The opcode was chosen earlier from the operand types, and each case casts its operands
        /// directly to the matching result class. A wrong type therefore throws
        /// InvalidCastException.
        /// </summary>
        public override object Visit(CompiledBinaryExpression expr, object attr)
        {
            expr.E1.Accept(this, null);
            expr.E2.Accept(this, null);

            // Both operands must be single results. Binders are then unwrapped repeatedly, so
            // x(y(5)) is treated as 5.
            Result op2 = (SingleResult)Qres.Pop();
            Result op1 = (SingleResult)Qres.Pop();

            while (op1 is BinderResult) op1 = ((BinderResult)op1).Value;
            while (op2 is BinderResult) op2 = ((BinderResult)op2).Value;

            switch (expr.O)
            {
                case Instruction.OrB:
                    Qres.Push(new BooleanResult(((BooleanResult)op1).Value || ((BooleanResult)op2).Value));
                    return null;
                case Instruction.AndB:
                    Qres.Push(new BooleanResult(((BooleanResult)op1).Value && ((BooleanResult)op2).Value));
                    return null;
                case Instruction.AddI:
                    Qres.Push(new IntegerResult(((IntegerResult)op1).Value + ((IntegerResult)op2).Value));
                    return null;
                case Instruction.AddS:
                    Qres.Push(new StringResult(((StringResult)op1).Value + ((StringResult)op2).Value));
                    return null;
                case Instruction.AddD:
                    Qres.Push(new DoubleResult(((DoubleResult)op1).Value + ((DoubleResult)op2).Value));
                    return null;
                case Instruction.SubI:
                    Qres.Push(new IntegerResult(((IntegerResult)op1).Value - ((IntegerResult)op2).Value));
                    return null;
                case Instruction.SubD:
                    Qres.Push(new DoubleResult(((DoubleResult)op1).Value - ((DoubleResult)op2).Value));
                    return null;
                case Instruction.GrI:
                    Qres.Push(new BooleanResult(((IntegerResult)op1).Value > ((IntegerResult)op2).Value));
                    return null;
                case Instruction.GrD:
                    Qres.Push(new BooleanResult(((DoubleResult)op1).Value > ((DoubleResult)op2).Value));
                    return null;
                case Instruction.LoI:
                    Qres.Push(new BooleanResult(((IntegerResult)op1).Value < ((IntegerResult)op2).Value));
                    return null;
                case Instruction.LoD:
                    Qres.Push(new BooleanResult(((DoubleResult)op1).Value < ((DoubleResult)op2).Value));
                    return null;
                case Instruction.GreI:
                    Qres.Push(new BooleanResult(((IntegerResult)op1).Value >= ((IntegerResult)op2).Value));
                    return null;
                case Instruction.GreD:
                    Qres.Push(new BooleanResult(((DoubleResult)op1).Value >= ((DoubleResult)op2).Value));
                    return null;
                case Instruction.LoeI:
                    Qres.Push(new BooleanResult(((IntegerResult)op1).Value <= ((IntegerResult)op2).Value));
                    return null;
                case Instruction.LoeD:
                    Qres.Push(new BooleanResult(((DoubleResult)op1).Value <= ((DoubleResult)op2).Value));
                    return null;
                case Instruction.EqI:
                    Qres.Push(new BooleanResult(((IntegerResult)op1).Value == ((IntegerResult)op2).Value));
                    return null;
                case Instruction.EqD:
                    Qres.Push(new BooleanResult(((DoubleResult)op1).Value == ((DoubleResult)op2).Value));
                    return null;
                case Instruction.EqB:
                    Qres.Push(new BooleanResult(((BooleanResult)op1).Value == ((BooleanResult)op2).Value));
                    return null;
                case Instruction.EqS:
                    Qres.Push(new BooleanResult(((StringResult)op1).Value.Equals(((StringResult)op2).Value)));
                    return null;
                case Instruction.NeS:
                    Qres.Push(new BooleanResult(!((StringResult)op1).Value.Equals(((StringResult)op2).Value)));
                    return null;
                case Instruction.NeD:
                    Qres.Push(new BooleanResult(((DoubleResult)op1).Value != ((DoubleResult)op2).Value));
                    return null;
                case Instruction.NeB:
                    Qres.Push(new BooleanResult(((BooleanResult)op1).Value != ((BooleanResult)op2).Value));
                    return null;
                case Instruction.NeI:
                    Qres.Push(new BooleanResult(((IntegerResult)op1).Value != ((IntegerResult)op2).Value));
                    return null;
                // Integer division converts both operands to double first, so 7 / 2 yields 3.5
                // rather than 3.
                case Instruction.DivI:
                    Qres.Push(new DoubleResult((double)((IntegerResult)op1).Value / (double)((IntegerResult)op2).Value));
                    return null;
                case Instruction.DivD:
                    Qres.Push(new DoubleResult(((DoubleResult)op1).Value / ((DoubleResult)op2).Value));
                    return null;
                case Instruction.MulI:
                    Qres.Push(new IntegerResult(((IntegerResult)op1).Value * ((IntegerResult)op2).Value));
                    return null;
                case Instruction.MulD:
                    Qres.Push(new DoubleResult(((DoubleResult)op1).Value * ((DoubleResult)op2).Value));
                    return null;
                // Integer modulo stays integral: 7 % 2 yields 1.
                case Instruction.ModI:
                    Qres.Push(new IntegerResult(((IntegerResult)op1).Value % ((IntegerResult)op2).Value));
                    return null;
                case Instruction.ModD:
                    Qres.Push(new DoubleResult(((DoubleResult)op1).Value % ((DoubleResult)op2).Value));
                    return null;
                default:
                    throw new InterpreterException("Unknown VM instruction.", expr.Line, expr.Column);
            }
        }

        /// <summary>
        /// The operand must be a single ReferenceResult. Primitive objects are read into the
        /// matching typed result.
        /// </summary>
        public override object Visit(DereferenceExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            ReferenceResult opres = (ReferenceResult)Qres.Pop();
            int tid = ObjectStore.RetrieveObjectTypeId(opres.Value);
            Result res = null;
            switch (tid)
            {
                case DataStore.STRING_OBJECT:
                    res = new StringResult(ObjectStore.RetrieveStringObjectValue(opres.Value));
                    break;
                case DataStore.INTEGER_OBJECT:
                    res = new IntegerResult(ObjectStore.RetrieveIntegerObjectValue(opres.Value));
                    break;
                case DataStore.DOUBLE_OBJECT:
                    res = new DoubleResult(ObjectStore.RetrieveDoubleObjectValue(opres.Value));
                    break;
                case DataStore.BOOLEAN_OBJECT:
                    res = new BooleanResult(ObjectStore.RetrieveBooleanObjectValue(opres.Value));
                    break;
                case DataStore.BINARY_OBJECT:
                    throw new ImplementationException("Under construction.");
                case DataStore.REFERENCE_OBJECT:
                    throw new ImplementationException("Under construction.");
                case DataStore.SPIDER_OBJECT:
                    throw new ImplementationException("Under construction.");
                // For a procedure object the body is evaluated instead; res stays null, so
                // whatever the body leaves on Qres is the result.
                case DataStore.PROCEDURE_OBJECT:
                    ProcedureDeclaration proc = (ProcedureDeclaration)ObjectStore.RetrieveProcedureObjectValue(opres.Value);
                    proc.S.Accept(this, null);
                    break;
                default:
                    throw new ImplementationException("Unknown object type.");
            }

            if (res != null) Qres.Push(res);

            return null;
        }

        /// <summary>
        /// Collects every value bound to the name. One binding is pushed as itself, none yields an
        /// empty bag, and several yield a bag.
        /// </summary>
        public override object Visit(IdentifierExpression expr, object attr)
        {
            BagResult res = new BagResult();
            BindingResult binding = IdTable.Bind(expr.L.V);
            foreach (Result res2 in binding)
                res.AddValue(res2);
            Qres.Push(res.CountValues() == 1 ? res.GetValueAt(0) : res);
            return null;
        }

        public override object Visit(IntegerExpression expr, object attr)
        {
            Qres.Push(new IntegerResult(expr.L.V));
            return null;
        }

        public override object Visit(DoubleExpression expr, object attr)
        {
            Qres.Push(new DoubleResult(expr.L.V));
            return null;
        }

        public override object Visit(StringExpression expr, object attr)
        {
            Qres.Push(new StringResult(expr.L.V));
            return null;
        }

        public override object Visit(BooleanExpression expr, object attr)
        {
            Qres.Push(new BooleanResult(expr.L.V));
            return null;
        }

        public override object Visit(ToStringExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            // The operand must be a single result; conversion is delegated to the result class.
            Qres.Push(((SingleResult)Qres.Pop()).ToStringResult());
            return null;
        }

        public override object Visit(ToIntegerExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            Qres.Push(((SingleResult)Qres.Pop()).ToIntegerResult());
            return null;
        }

        public override object Visit(ToDoubleExpression expr, object attr)
        {
            expr.E.Accept(this, null);
            Qres.Push(((SingleResult)Qres.Pop()).ToDoubleResult());
            return null;
        }

        /// <summary>
        /// Filters E1: each element opens its own environment, E2 must evaluate to a BooleanResult
        /// there, and elements that yield true are kept in their original order.
        /// </summary>
        public override object Visit(WhereExpression expr, object attr)
        {
            BagResult res = new BagResult();

            expr.E1.Accept(this, null);
            Result opres = Qres.Pop();

            foreach (SingleResult res1 in opres)
            {
                IdTable.OpenScope();
                int prescopenumber = IdTable.Scope;
                NestedM1(res1);
                int postscopenumber = IdTable.Scope;

                expr.E2.Accept(this, null);
                BooleanResult opres1 = (BooleanResult)Qres.Pop();

                if (opres1.Value) res.AddValue(res1);

                // This closes the same number of scopes as in the join visit: the initial scope
                // plus one for each $super level that NestedM1 followed.
                for (int j = 0; j <= postscopenumber - prescopenumber; j++)
                    IdTable.CloseScope();
            }

            Qres.Push(res.CountValues() == 1 ? res.GetValueAt(0) : res);

            return null;
        }

        /// <summary>
        /// Navigation: E2 is evaluated once for each element of E1 within that element's
        /// environment, and each value it yields is added to the result bag.
        /// </summary>
        public override object Visit(DotExpression expr, object attr)
        {
            BagResult res = new BagResult();

            expr.E1.Accept(this, null);
            Result opres = Qres.Pop();

            foreach (SingleResult res1 in opres)
            {
                IdTable.OpenScope();
                int prescopenumber = IdTable.Scope;
                NestedM1(res1);
                int postscopenumber = IdTable.Scope;

                expr.E2.Accept(this, null);
                Result opres1 = Qres.Pop();

                res.AddValue(opres1);

                for (int j = 0; j <= postscopenumber - prescopenumber; j++)
                    IdTable.CloseScope();
            }

            Qres.Push(res.CountValues() == 1 ? res.GetValueAt(0) : res);

            return null;
        }

        public override object Visit(ExpressionStatement expr, object attr)
        {
            expr.E.Accept(this, null);
            return null;
        }

        /// <summary>
        /// Flattens a formal parameter tree depth first, from left to right, so parameter order is
        /// kept; an empty sequence adds nothing.
        /// </summary>
        private void FetchFormalParameters(ArrayList pars, FormalParameter p)
        {
            if (p is FormalParameterSequence)
            {
                FetchFormalParameters(pars, ((FormalParameterSequence)p).P1);
                FetchFormalParameters(pars, ((FormalParameterSequence)p).P2);
                return;
            }
            else if (p is SingleFormalParameter)
            {
                pars.Add(p);
                return;
            }
            else if (p is EmptyFormalParameterSequence) return;
            else throw new ImplementationException("Formal parameter object not of a proper class");
        }

        /// <summary>
        /// Enters the names inside res and then follows the inheritance chain. Only the top scope
        /// is searched for $super. If one $super binding is found, it must be a reference, and the
        /// object its reference object points to is opened in a new scope, recursively.
        /// </summary>
        private int NestedM1(Result res)
        {
            int nested = 0;
            Nested(res);

            BindingResult bind = IdTable.BindOnTop("$super");
            // More than one $super binding in the same scope is treated as an implementation
            // error.
            if (bind.Count > 1) throw new ImplementationException("Multiple '$super' values");

            if (bind.Count == 1)
            {

                if (!(bind[0] is ReferenceResult)) throw new ImplementationException("Identifier '$super' is not a reference");
                ReferenceResult superres = (ReferenceResult)bind[0];

                // The $super binding points to a reference object, and the object stored in that
                // reference is the parent whose names are opened next.
                OID oid = superres.Value.Store.RetrieveReferenceObjectValue(superres.Value);

                ReferenceResult refres = new ReferenceResult(oid);

                IdTable.OpenScope();
                // Returns how many extra scopes were opened. For A whose $super leads to B, and B
                // whose $super leads to C, the result is 2.
                nested = NestedM1(refres) + 1;
            }

            return nested;
        }

        /// <summary>
        /// Enters the names that a result exposes into the current scope. A binder enters its own
        /// name and value. A spider object enters each child under the child's stored name, and a
        /// reference object enters its target under the target's name. A struct recurses into each
        /// of its fields.
        /// </summary>
        private void Nested(Result res)
        {
            if (res is BinderResult)
            {
                BinderResult bind = (BinderResult)res;
                IdTable.Enter(bind.Name, bind.Value);
            }
            else if (res is ReferenceResult)
            {
                OID oid = ((ReferenceResult)res).Value;
                switch (oid.Store.RetrieveObjectTypeId(oid))
                {
                    case DataStore.SPIDER_OBJECT:
                        OID[] spider = oid.Store.RetrieveSpiderObjectValue(oid);
                        foreach (OID sub in spider)
                        {
                            string subname = sub.Store.RetrieveObjectName(sub);
                            IdTable.Enter(subname, new ReferenceResult(sub));
                        }
                        break;
                    case DataStore.REFERENCE_OBJECT:
                        OID suboid = oid.Store.RetrieveReferenceObjectValue(oid);
                        string refname = suboid.Store.RetrieveObjectName(suboid);
                        IdTable.Enter(refname, new ReferenceResult(suboid));
                        break;
                }
            }
            else if (res is StructResult)
            {
                IEnumerator iterator = ((StructResult)res).GetStructValues();
                while (iterator.MoveNext()) Nested((Result)iterator.Current);
            }
        }
    }
}
