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

		private void Print(Result res, string indend) {

			if (res is CollectionResult) {
				if (res is BagResult)
					Console.WriteLine(indend + "bag {");
				else
					Console.WriteLine(indend + "sequence {");
				
				foreach (Result r in (CollectionResult)res)
					Print(r, indend + " ");

				Console.WriteLine(indend + "}");
			} else
			if (res is StringResult)
				Console.WriteLine(indend + ((StringResult)res).Value);
			else
			if (res is IntegerResult)
				Console.WriteLine(indend + ((IntegerResult)res).Value);
			else
			if (res is DoubleResult)
				Console.WriteLine(indend + ((DoubleResult)res).Value);
			else
			if (res is BooleanResult)
				Console.WriteLine(indend + ((BooleanResult)res).Value);
			else
			if (res is BinderResult) {
				BinderResult b = (BinderResult)res;
				Console.WriteLine(indend + "binder {");
				Print(b.Value, indend + " ");
				Console.WriteLine(indend + "} as " + b.Name);
			} else
			if (res is ReferenceResult) {
				Console.WriteLine(indend + "-> " + ((ReferenceResult)res).Value.ID);

			} else
			if (res is StructResult) {
				Console.WriteLine(indend + "struct {");

				IEnumerator enumerator =
					((StructResult)res).GetStructValues();

				while (enumerator.MoveNext())
					Print((Result)enumerator.Current, indend + " ");

				
				Console.WriteLine(indend + "}");

			} else
				Console.WriteLine("Unknown result");

		}

	}

}
