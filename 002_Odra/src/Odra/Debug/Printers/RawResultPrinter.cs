/*
 * Writes the raw shape of a result to a TextWriter without consulting the store. Bags become "bag
 * { ... }", other collections "sequence { ... }", structs "struct { ... }" and binders "binder {
 * ... } as name". Each nested level is indented one more space, starting from no indentation.
 * References print only their OID's ID, and atomic values print as themselves.
 */
using System;
using System.IO;
using System.Collections;

using Odra.SBQL.QueryResult;

namespace Odra.Debug.Printers {

	/// <summary>
	/// Result formatting plugin. Prints the raw
	/// structure of a result.
	/// </summary>
	public class RawResultPrinter {

		public TextWriter Console;

		public RawResultPrinter(TextWriter writer) {
			Console = writer;
		}

		public void Print(Result res) {
			Print(res, "");
		}

		private void Print(Result res, string indent) {

			if (res is CollectionResult) {
				// BagResult is tested first, so every other CollectionResult is labelled a
				// sequence.
				if (res is BagResult)
					Console.WriteLine(indent + "bag {");
				else
					Console.WriteLine(indent + "sequence {");
				
				foreach (Result r in (CollectionResult)res)
					Print(r, indent + " ");

				Console.WriteLine(indent + "}");
			} else
			if (res is StringResult)
				Console.WriteLine(indent + ((StringResult)res).Value);
			else
			if (res is IntegerResult)
				Console.WriteLine(indent + ((IntegerResult)res).Value);
			else
			if (res is DoubleResult)
				Console.WriteLine(indent + ((DoubleResult)res).Value);
			else
			if (res is BooleanResult)
				Console.WriteLine(indent + ((BooleanResult)res).Value);
			else
			if (res is BinderResult) {
				BinderResult b = (BinderResult)res;
				Console.WriteLine(indent + "binder {");
				Print(b.Value, indent + " ");
				// The name follows the closing brace. For example, a top-level binder x holding 5
				// prints "binder {", " 5", "} as x".
				Console.WriteLine(indent + "} as " + b.Name);
			} else
			if (res is ReferenceResult) {
				// Only the ID is printed, so no store lookup happens and any object type prints
				// without error.
				Console.WriteLine(indent + "-> " + ((ReferenceResult)res).Value.ID);

			} else
			if (res is StructResult) {
				Console.WriteLine(indent + "struct {");

				IEnumerator enumerator =
					((StructResult)res).GetStructValues();

				while (enumerator.MoveNext())
					Print((Result)enumerator.Current, indent + " ");

				
				Console.WriteLine(indent + "}");

			} else
				Console.WriteLine("Unknown result");

		}

	}

}
