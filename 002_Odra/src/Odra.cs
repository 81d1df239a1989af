/*
 * Sets up a small in-memory object store with sample data and a matching schema store, then runs
 * SBQL query text through a fixed pipeline: lexing, parsing, type checking against the schema,
 * optimization, code generation and interpretation against both stores. Each stage after parsing
 * is a visitor applied to the same syntax tree, so later stages see what earlier ones did to it.
 * All output, including results and error reports, goes to an in-memory text buffer rather than
 * the process console, and FlushConsole hands back and clears that buffer. ExecuteQuery prints and
 * can stop after any stage, while MTExecuteQuery runs every stage and returns the result object.
 */
using System;
using System.IO;

using Odra.Debug.Printers;
using Odra.Exceptions;
using Odra.SBQL.AbstractSyntax;
using Odra.SBQL.AbstractSyntax.Declarations;
using Odra.SBQL.AbstractSyntax.Expressions;
using Odra.SBQL.AbstractSyntax.Statements;
using Odra.SBQL.Engine.CodeGenerator;
using Odra.SBQL.Engine.Interpreter;
using Odra.SBQL.Engine.Optimizer;
using Odra.SBQL.Engine.TypeChecker;
using Odra.SBQL.QueryResult;
using Odra.SBQL.SyntacticAnalyzer;
using Odra.Store;

namespace Odra
{
    /// <summary>
    /// Owns the two stores for its whole lifetime; every query run on an instance reads the same
    /// data and schema built in the constructor.
    /// </summary>
    public class Odra
    {
        /// <summary>
        /// Stage selectors for the mode argument of ExecuteQuery. Only values 1 to 4 stop early, so
        /// 0 or any other value runs the query to the end.
        /// </summary>
        public const int BREAK_AFTER_EXECUTION = 0;
        public const int BREAK_AFTER_PARSING = 1;
        public const int BREAK_AFTER_TYPECHECKING = 2;
        public const int BREAK_AFTER_OPTIMIZATION = 3;
        public const int BREAK_AFTER_COMPILATION = 4;

        public DataStore datastore;
        public DataStore metastore;

        /// <summary>
        /// This field hides System.Console inside the class, so every Console.WriteLine here writes
        /// into the string buffer, not to standard output.
        /// </summary>
        public TextWriter Console;

        /// <summary>
        /// These printers are created around the current buffer and must be rebuilt whenever the
        /// buffer is replaced, or they would keep writing into the old one.
        /// </summary>
        private AstPrinter TreePrinter;
        private PrettyResultPrinter ResultPrinter;
        private DataStorePrinter StorePrinter;
        private SourcePrinter SourcePrinter;

        public Odra()
        {
            CreateDatabase();
            InitConsole();
        }

        /// <summary>
        /// Returns everything written since the last flush and starts an empty buffer, so repeated
        /// calls never return the same text twice.
        /// </summary>
        public string FlushConsole()
        {
            string buffer = Console.ToString();
            InitConsole();
            return buffer;
        }

        /// <summary>
        /// Recreates the buffer and the printers that hold it together. SourcePrinter takes no
        /// writer; its text is returned from Accept and written by the caller.
        /// </summary>
        private void InitConsole()
        {
            Console = new StringWriter();
            TreePrinter = new AstPrinter(Console);
            ResultPrinter = new PrettyResultPrinter(Console);
            StorePrinter = new DataStorePrinter(Console);
            SourcePrinter = new SourcePrinter();
        }

        /// <summary>
        /// Fills datastore with objects and metastore with their declarations. The two must stay
        /// consistent, because queries are type checked against metastore and then evaluated
        /// against datastore.
        /// </summary>
        private void CreateDatabase()
        {
            // dane

            datastore = new DataStore(100);
            // Complex objects are created under the store's entry object, and their fields are
            // then created under the returned OID, so the parent must exist before its children.
            OID dep = datastore.CreateSpiderObject(
                    "Department", datastore.EntryID, DataStore.CREATE_UNDER);

            datastore.CreateStringObject("Name", "Sales", dep, DataStore.CREATE_UNDER);
            datastore.CreateStringObject("City", "Warsaw", dep, DataStore.CREATE_UNDER);
            datastore.CreateIntegerObject("Established", 2004, dep, DataStore.CREATE_UNDER);

            OID e1 = datastore.CreateSpiderObject(
                    "Person", datastore.EntryID, DataStore.CREATE_UNDER);
            datastore.CreateStringObject("Name", "Kowalski", e1, DataStore.CREATE_UNDER);
            datastore.CreateIntegerObject("Age", 23, e1, DataStore.CREATE_UNDER);

            OID e2 = datastore.CreateSpiderObject(
                    "Person", datastore.EntryID, DataStore.CREATE_UNDER);
            datastore.CreateStringObject("Name", "Nowak", e2, DataStore.CREATE_UNDER);
            datastore.CreateIntegerObject("Age", 53, e2, DataStore.CREATE_UNDER);

            OID e3 = datastore.CreateSpiderObject(
                    "Employee", datastore.EntryID, DataStore.CREATE_UNDER);
            // Each Employee holds a $super reference to an already created Person, so e1 and e2
            // must be built before e3 and e4. WorksIn points both employees at the single
            // department.
            datastore.CreateReferenceObject("$super", e1, e3, DataStore.CREATE_UNDER);
            datastore.CreateIntegerObject("Salary", 100, e3, DataStore.CREATE_UNDER);
            datastore.CreateReferenceObject("WorksIn", dep, e3, DataStore.CREATE_UNDER);

            OID e4 = datastore.CreateSpiderObject(
                    "Employee", datastore.EntryID, DataStore.CREATE_UNDER);
            datastore.CreateReferenceObject("$super", e2, e4, DataStore.CREATE_UNDER);
            datastore.CreateIntegerObject("Salary", 200, e4, DataStore.CREATE_UNDER);
            datastore.CreateReferenceObject("WorksIn", dep, e4, DataStore.CREATE_UNDER);

            // bank danych

            metastore = new DataStore(50);

            // Schema entries use the same object calls as the data, but an integer object's value
            // here is a type code such as DataStore.STRING_TYPE rather than a stored value.
            OID Dep = metastore.CreateSpiderObject(
                "Department", metastore.EntryID, DataStore.CREATE_UNDER);

            // Every declaration is followed at once by a $min and $max pair created under the same
            // parent as that declaration. New members should keep this declaration-then-pair
            // order.
            metastore.CreateIntegerObject("$min", 0, metastore.EntryID, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", -1, metastore.EntryID, DataStore.CREATE_UNDER);

            metastore.CreateIntegerObject("Name", DataStore.STRING_TYPE, Dep, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 1, Dep, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Dep, DataStore.CREATE_UNDER);

            metastore.CreateIntegerObject("City", DataStore.STRING_TYPE, Dep, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 1, Dep, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Dep, DataStore.CREATE_UNDER);

            metastore.CreateIntegerObject("Established", DataStore.INTEGER_TYPE, Dep, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 1, Dep, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Dep, DataStore.CREATE_UNDER);

            OID Person = metastore.CreateSpiderObject(
                "Person", metastore.EntryID, DataStore.CREATE_UNDER);

            metastore.CreateIntegerObject("$min", 0, metastore.EntryID, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", -1, metastore.EntryID, DataStore.CREATE_UNDER);

            metastore.CreateIntegerObject("Name", DataStore.STRING_TYPE, Person, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 1, Person, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Person, DataStore.CREATE_UNDER);

            metastore.CreateIntegerObject("Age", DataStore.INTEGER_TYPE, Person, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 1, Person, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Person, DataStore.CREATE_UNDER);

            OID Employee = metastore.CreateSpiderObject(
                "Employee", metastore.EntryID, DataStore.CREATE_UNDER);

            metastore.CreateIntegerObject("$min", 0, metastore.EntryID, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", -1, metastore.EntryID, DataStore.CREATE_UNDER);

            // In the schema the $super reference links the Employee declaration to the Person
            // declaration, and its pair gives it bounds of 1 and 1.
            metastore.CreateReferenceObject("$super", Person, Employee, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 1, Employee, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Employee, DataStore.CREATE_UNDER);

            metastore.CreateIntegerObject("Salary", DataStore.INTEGER_TYPE, Employee, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 0, Employee, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Employee, DataStore.CREATE_UNDER);

            metastore.CreateReferenceObject("WorksIn", Dep, Employee, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 0, Employee, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Employee, DataStore.CREATE_UNDER);

            // Employs is declared on Department with a minimum of 0, while the data only fills in
            // the opposite WorksIn references.
            metastore.CreateReferenceObject("Employs", Employee, Dep, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$min", 0, Dep, DataStore.CREATE_UNDER);
            metastore.CreateIntegerObject("$max", 1, Dep, DataStore.CREATE_UNDER);
        }

        /// <summary>
        /// These four printing methods write into the buffer; nothing appears until FlushConsole is
        /// called.
        /// </summary>
        public void PrintDatabase()
        {
            StorePrinter.PrintDatabase(datastore, datastore.EntryID);
        }

        public void PrintSchema()
        {
            StorePrinter.PrintMetabase(metastore, metastore.EntryID);
        }

        public void DumpDatabase()
        {
            StorePrinter.Dump(datastore);
        }

        public void DumpSchema()
        {
            StorePrinter.Dump(metastore);
        }

        /// <summary>
        /// Runs the pipeline in order and returns early after the stage chosen by mode, printing
        /// the tree at that point. With ppm true the result is printed in the pretty format,
        /// otherwise in the raw format. Only the four caught exception types are reported; any
        /// other exception leaves the method.
        /// </summary>
        public void ExecuteQuery(string query, int mode, bool ppm)
        {
            try
            {
                Lexer lexer = new Lexer(new StringReader(query));
                Parser parser = new Parser(lexer);

                // parse returns a wrapper whose Value holds the root node, so the cast is required
                // before any visitor can be applied.
                AbstractSyntaxTree ast = (AbstractSyntaxTree)parser.parse().Value;

                if (mode == Odra.BREAK_AFTER_PARSING)
                {
                    ast.Accept(TreePrinter, null);
                    return;
                }

                // The type checker needs metastore to resolve names, and it must run before the
                // optimizer and code generator, which work on the tree as it leaves.
                ast.Accept(new SBQLTypeChecker(metastore), null);
                if (mode == Odra.BREAK_AFTER_TYPECHECKING)
                {
                    ast.Accept(TreePrinter, null);
                    return;
                }

                ast.Accept(new SBQLOptimizer(), null);
                if (mode == Odra.BREAK_AFTER_OPTIMIZATION)
                {
                    // After optimization the tree is printed twice: first as source text returned
                    // by SourcePrinter, then as a tree.
                    Console.WriteLine("Optimized program:");
                    Console.WriteLine(ast.Accept(SourcePrinter, null));
                    ast.Accept(TreePrinter, null);
                    return;
                }

                ast.Accept(new SBQLCodeGenerator(), null);
                if (mode == Odra.BREAK_AFTER_COMPILATION)
                {
                    ast.Accept(TreePrinter, null);
                    return;
                }

                // A new interpreter is built for each query, so its result stack starts empty and
                // the final result is the value left on top.
                SBQLInterpreter interpreter = new SBQLInterpreter(datastore, metastore);
                ast.Accept(interpreter, null);

                Result result = interpreter.Qres.Pop();
                if (ppm)
                    new PrettyResultPrinter(Console).Print(result);
                else
                    new RawResultPrinter(Console).Print(result);
            }
            catch (SyntaxErrorException ex)
            {
                // Each of the three positioned error types prints a header, the message and the
                // offending source line with a caret under the column.
                Console.WriteLine("Syntax error at line {0}, column {1}", ex.Line, ex.Column);
                Console.WriteLine(ex.Message);
                Console.WriteLine(GetSourceFragment(query, ex.Line, ex.Column));
            }
            catch (InterpreterException ex)
            {
                Console.WriteLine("Runtime error at line {0}, column {1}", ex.Line, ex.Column);
                Console.WriteLine(ex.Message);
                Console.WriteLine(GetSourceFragment(query, ex.Line, ex.Column));
            }
            catch (TypeCheckerException ex)
            {
                Console.WriteLine("Semantic error at line {0}, column {1}:", ex.Line, ex.Column);
                Console.WriteLine(ex.Message);
                Console.WriteLine(GetSourceFragment(query, ex.Line, ex.Column));
            }
            catch (ImplementationException ex)
            {
                // Internal errors have no source position, so the stack trace is printed instead
                // of a source fragment.
                Console.WriteLine("Internal error:");
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same stages as a full ExecuteQuery run, but mode and ppm are not read and nothing is
        /// printed on success. On a handled error the report still goes to the buffer and null is
        /// returned, so callers must check for null.
        /// </summary>
        public Result MTExecuteQuery(string query, int mode, bool ppm)
        {
            try
            {
                Lexer lexer = new Lexer(new StringReader(query));
                Parser parser = new Parser(lexer);
                AbstractSyntaxTree ast = (AbstractSyntaxTree)parser.parse().Value;
                ast.Accept(new SBQLTypeChecker(metastore), null);
                ast.Accept(new SBQLOptimizer(), null);
                ast.Accept(new SBQLCodeGenerator(), null);
                SBQLInterpreter interpreter = new SBQLInterpreter(datastore, metastore);
                ast.Accept(interpreter, null);
                Result result = interpreter.Qres.Pop();
                return result;
            }
            catch (SyntaxErrorException ex)
            {
                Console.WriteLine("Syntax error at line {0}, column {1}", ex.Line, ex.Column);
                Console.WriteLine(ex.Message);
                Console.WriteLine(GetSourceFragment(query, ex.Line, ex.Column));
                return null;
            }
            catch (InterpreterException ex)
            {
                Console.WriteLine("Runtime error at line {0}, column {1}", ex.Line, ex.Column);
                Console.WriteLine(ex.Message);
                Console.WriteLine(GetSourceFragment(query, ex.Line, ex.Column));
                return null;
            }
            catch (TypeCheckerException ex)
            {
                Console.WriteLine("Semantic error at line {0}, column {1}:", ex.Line, ex.Column);
                Console.WriteLine(ex.Message);
                Console.WriteLine(GetSourceFragment(query, ex.Line, ex.Column));
                return null;
            }
            catch (ImplementationException ex)
            {
                Console.WriteLine("Internal error:");
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns the 1-based line of query named by line, followed by a caret line. A line of 0
        /// selects the first line, and a line beyond the end selects the last. A negative position
        /// throws ImplementationException; raised inside a catch block above, it is not caught by
        /// the sibling handlers and leaves the query method.
        /// </summary>
        private string GetSourceFragment(string query, int line, int column)
        {
            // The appended newline ensures every line, including the last, ends with one, so the
            // IndexOf call after the loop always finds a terminator.
            query += "\n";
            if (line < 0 || column < 0)
                throw new ImplementationException("Unexpected source position");

            // Steps past line - 1 newlines. It stops early when the newline found is the appended
            // final one, so start never moves past the end of the text.
            int start = 0;
            for (int i = 1; i < line; i++)
            {
                int next = query.IndexOf("\n", start);
                if (next < 0 || next + 1 >= query.Length)
                    break;
                start = next + 1;
            }
            int end = query.IndexOf("\n", start);

            string ret = query.Substring(start, end - start);
            ret += "\n" + "^".PadLeft(column, ' ');

            return ret;
        }
    }
}
