/*
 * Writes the contents of a DataStore as text, either as a flat list of every slot or as an
 * indented tree walked from a starting OID. PrintDatabase and PrintMetabase set the shared Data
 * and MetabaseMode fields before starting the recursive Print, so Print must only be reached
 * through one of them. In metabase mode the OID column is dropped, integer values are shown as
 * type names, and leaf lines are left open so that $min and $max entries can complete them with a
 * "[min..max]" range.
 */
using System;
using System.IO;
using Odra.Store;
using Odra.Store.StoredObjects;

namespace Odra.Debug.Printers
{
	public class DataStorePrinter
	{
		private StoredObject[] Data;
		private bool MetabaseMode;

		TextWriter Console;
		

		public DataStorePrinter(TextWriter writer)
		{
			this.Console = writer;
		}
		
		public void Dump(DataStore store)
		{
			this.Data = store.Data;
			int length = Data.Length;
			for (int id = 0; id < length; id++)
			{
				// Width of the zero-padded id column is floor(log10(length)) + 1; for 250 slots
				// this gives 3, so slot 7 prints as "007".
				int padding = (int)Math.Log(length, 10) + 1;
				string oid = id.ToString().PadLeft(padding, '0');
				// Empty slots still produce a line holding only the id, so every index of the
				// store appears once.
				if (this.Data[id] != null)
					Console.WriteLine(oid + " " + this.Data[id].Name + " (" + this.Data[id] + ")");
				else
					Console.WriteLine(oid );
			}
		}
		
		public void PrintDatabase(DataStore store, OID start)
		{
			this.Data = store.Data;
			this.MetabaseMode = false;
			Print(start, "");
		}
				
		public void PrintMetabase(DataStore store, OID start)
		{
			this.Data = store.Data;
			this.MetabaseMode = true;
			Print(start, "");
			// Leaf lines in metabase mode are written without a line break, so this final
			// WriteLine ends the last open line.
			Console.WriteLine("");
		}

		private void Print(OID curr, string indent)
		{
			// curr.ID indexes the store array directly, so the OID must belong to the same store
			// that was passed in.
			StoredObject obj = Data[curr.ID];

			int padding = (int) Math.Log(Data.Length, 10) + 1;
			string s_id = curr.ID.ToString().PadLeft(padding, '0') + " ";
			// In metabase mode the id column is dropped entirely.
			if (MetabaseMode) s_id = "";

			string value;
			if (obj is IntegerObject)
			{
				int val = ((IntegerObject)obj).Value;
				if (MetabaseMode)
					switch (val)
					{
						case DataStore.BINARY_TYPE: value = "Binary"; break;
						case DataStore.BOOLEAN_TYPE: value = "Boolean"; break;
						case DataStore.INTEGER_TYPE: value = "Integer"; break;
						case DataStore.REAL_TYPE: value = "Real"; break;
						case DataStore.STRING_TYPE: value = "String"; break;
						default: value = "Unknown type"; break;
					}
				else
					value = ((IntegerObject)obj).Value.ToString();

				// $min opens a cardinality bracket on the current line and $max closes it with a
				// line break, with -1 shown as "*", for example " [1..*]".
				if (obj.Name.Equals("$min")) Console.Write(" [" + val + "..");
				else if (obj.Name.Equals("$max")) Console.WriteLine((val == -1 ? "*" : "" + val) + "]");
				else
				{
					Console.Write(s_id + indent + obj.Name + " = " + value);
					if (!MetabaseMode) Console.WriteLine("");
				}
			}
			else if (obj is StringObject)
			{
				Console.Write(s_id + indent + obj.Name + " = " + ((StringObject)obj).Value);
				if (!MetabaseMode) Console.WriteLine("");
			}
			else if (obj is DoubleObject)
			{
				Console.Write(s_id + indent + obj.Name + " = " + ((DoubleObject)obj).Value);
				if (!MetabaseMode) Console.WriteLine("");
			}
			else if (obj is BinaryObject)
			{
				Console.Write(s_id + indent + obj.Name + " = " + ((BinaryObject)obj).Value);
				if (!MetabaseMode) Console.WriteLine("");
			}
			else if (obj is ReferenceObject)
			{
				OID maybe_oid = ((ReferenceObject)obj).Value;
				// The referenced object's name is looked up through the store held by that OID,
				// not through Data.
				string maybe_name = maybe_oid.Store.RetrieveObjectName(maybe_oid);
				if (MetabaseMode)
					Console.Write(s_id + indent + obj.Name + " = ref " + maybe_name);
				else
					Console.Write(s_id + indent + obj.Name + " = -> " + maybe_oid.ID);
				if (!MetabaseMode) Console.WriteLine("");
			}
			else if (obj is SpiderObject)
			{
				// Children are printed one indent space deeper, each recursing through Print.
				OID[] children = ((SpiderObject)obj).GetChildren();
				Console.WriteLine(s_id + indent + obj.Name + " = {");
				for (int i = 0; i < children.Length; i++)
					Print(children[i], indent + " ");
				if (MetabaseMode)
					Console.Write(indent + "}");
				else
					Console.WriteLine("".PadRight(padding) + indent + " }");
			}
		}
	}
}
