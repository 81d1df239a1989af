/*
 * Writes a query result to a TextWriter as indented text wrapped in a result element, recursing
 * through collections, structs and binders. Binders print as opening and closing tags around their
 * value. References are resolved through the object's own store: its type id picks how the stored
 * value is read, and its name can become a tag. The names flag is set to true only when recursing
 * into the elements of a spider object, so only those elements get name tags. A "$super" reference
 * passes the flag on unchanged. The public Print writes the outer tags and starts the private
 * recursion at one space of indentation.
 */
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

		/// <summary>
		/// Every Print call writes to whatever writer this holds at that moment; it is public and
		/// can be swapped between calls.
		/// </summary>
		public TextWriter Console;

		public PrettyResultPrinter(TextWriter writer) {
			Console = writer;
		}

		public void Print(Result res) {
			Console.WriteLine("<result>");
			Print(res, " ", false);
			Console.WriteLine("</result>");
		}

		/// <summary>
		/// Indentation grows by one space only inside a binder, because collection, struct and
		/// spider members are passed indent + "", which adds nothing. Example: a binder x holding 5
		/// at the top level prints " &lt;x&gt;", "  5", " &lt;/x&gt;".
		/// </summary>
		private void Print(Result res, string indent, bool names) {

			if (res is CollectionResult) {
				foreach (Result r in (CollectionResult)res)
					Print(r, indent + "", false);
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
				Console.WriteLine(indent + "<" + b.Name + ">");
				Print(b.Value, indent + " ", false);
				Console.WriteLine(indent + "</" + b.Name + ">");
			} else
			if (res is ReferenceResult) {
				// The type id chooses the switch branch below, and the name supplies the tags and
				// the "$super" test.
				OID id = ((ReferenceResult)res).Value;
				int type = id.Store.RetrieveObjectTypeId(id);
				string name = id.Store.RetrieveObjectName(id);

				string pre = "<" + name + ">";
				string post = "</" + name + ">";

				// With names false the tags are blanked, so only the bare value is printed.
				if (!names) {
					pre = "";
					post = "";
				}

				switch (type) {
					case DataStore.STRING_OBJECT : {
						Console.WriteLine(indent + pre + id.Store.RetrieveStringObjectValue(id) + post);
						break;
					}
					case DataStore.INTEGER_OBJECT : {
						Console.WriteLine(indent + pre + id.Store.RetrieveIntegerObjectValue(id) + post);
						break;
					}
					case DataStore.DOUBLE_OBJECT : {
						Console.WriteLine(indent + pre + id.Store.RetrieveDoubleObjectValue(id) + post);
						break;
					}
					// Procedures have no printable value, so "?" stands in its place.
					case DataStore.PROCEDURE_OBJECT : {
						Console.WriteLine(indent + pre + "?" + post);
						break;
					}
					case DataStore.BOOLEAN_OBJECT : {
						Console.WriteLine(indent + pre + id.Store.RetrieveBooleanObjectValue(id) + post);
						break;
					}
					case DataStore.BINARY_OBJECT : {
						// A binary object stops the whole print with an exception, and lines
						// already written stay in the writer.
						throw new OCLIException("Cannot print binary values.");
					}
					case DataStore.REFERENCE_OBJECT : {
						// A reference named "$super" is followed, and its target is printed in
						// place with the same indent and names flag. Any other reference object
						// prints "?".
						if (name.Equals("$super"))
							Print(new ReferenceResult(id.Store
								.RetrieveReferenceObjectValue(id)), indent, names);
						else
							Console.WriteLine(indent + pre + "?" + post);
						break;
					}
					case DataStore.SPIDER_OBJECT : {
						// Each element is printed as a reference with names true, so children a=1
						// and b=2 print as "<a>1</a>" and "<b>2</b>" at the container's indent.
						OID[] values = id.Store.RetrieveSpiderObjectValue(id);
						name = id.Store.RetrieveObjectName(id);
						
						foreach (OID el in values)
							Print(new ReferenceResult(el), indent + "", true);
						break;
					}
					// Any type id not listed above throws instead of printing.
					default : {
						throw new ImplementationException
							("Unknown object type");
					}
				}

			} else
			if (res is StructResult) {

				// Struct fields are printed in enumerator order at the same indent, without name
				// tags.
				IEnumerator enumerator =
					((StructResult)res).GetStructValues();

				while (enumerator.MoveNext())
					Print((Result)enumerator.Current, indent + "", false);

			} else
				Console.WriteLine("Unknown result");

		}

	}

}
