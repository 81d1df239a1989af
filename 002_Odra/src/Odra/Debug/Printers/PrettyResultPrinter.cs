using System;
using System.IO;
using System.Collections;

using Odra.Exceptions;
using Odra.SBQL.QueryResult;
using Odra.Store;

namespace Odra.Debug.Printers {

	/// <summary>
	/// Result formatting plugin. Prints results with
	/// object names as XML-like labels.
	/// </summary>
	public class PrettyResultPrinter {

		public TextWriter Console;

		public PrettyResultPrinter(TextWriter writer) {
			Console = writer;
		}

		public void Print(Result res) {
			Console.WriteLine("<result>");
			Print(res, " ", false);
			Console.WriteLine("</result>");
		}

		private void Print(Result res, string indend, bool names) {

			if (res is CollectionResult) {
				foreach (Result r in (CollectionResult)res)
					Print(r, indend + "", false);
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
				Console.WriteLine(indend + "<" + b.Name + ">");
				Print(b.Value, indend + " ", false);
				Console.WriteLine(indend + "</" + b.Name + ">");
			} else
			if (res is ReferenceResult) {
				OID id = ((ReferenceResult)res).Value;
				int type = id.Store.RetrieveObjectTypeId(id);
				string name = id.Store.RetrieveObjectName(id);

				string pre = "<" + name + ">";
				string post = "</" + name + ">";

				if (!names) {
					pre = "";
					post = "";
				}

				switch (type) {
					case 3 : {
						Console.WriteLine(indend + pre + id.Store.RetrieveStringObjectValue(id) + post);
						break;
					}
					case 1 : {
						Console.WriteLine(indend + pre + id.Store.RetrieveIntegerObjectValue(id) + post);
						break;
					}
					case 2 : {
						Console.WriteLine(indend + pre + id.Store.RetrieveDoubleObjectValue(id) + post);
						break;
					}
					case 8 : {
						Console.WriteLine(indend + pre + "?" + post);
						break;
					}
					case 7 : {
						Console.WriteLine(indend + pre + id.Store.RetrieveBooleanObjectValue(id) + post);
						break;
					}
					case 6 : {
						throw new OCLIException("Cannot print binary values.");
					}
					case 5 : {
						if (name.Equals("$super"))
							Print(new ReferenceResult(id.Store
								.RetrieveReferenceObjectValue(id)), indend, names);
						else
							Console.WriteLine(indend + pre + "?" + post);
						break;
					}
					case 4 : {
						OID[] values = id.Store.RetrieveSpiderObjectValue(id);
						name = id.Store.RetrieveObjectName(id);
						
						foreach (OID el in values)
							Print(new ReferenceResult(el), indend + "", true);
						break;
					}
					default : {
						throw new ImplementationException
							("Unknown object type");
					}
				}

			} else
			if (res is StructResult) {

				IEnumerator enumerator =
					((StructResult)res).GetStructValues();

				while (enumerator.MoveNext())
					Print((Result)enumerator.Current, indend + "", false);

			} else
				Console.WriteLine("Unknown result");

		}

	}

}
