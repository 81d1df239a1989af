using System.Collections;
using Odra.Store;
using Odra.SBQL.QueryResult;

namespace com.mt.AbstractDatabase2.OdraWrapper
{
	public partial class OdraWrapper
	{
		/// <summary>
		/// Adds to ids the unique id of every object that an SBQL result refers to, each once.
		/// A reference to a link (a path ending on the association's name) stands for the object it points at.
		/// </summary>
		public void parseResult(IList ids, Result result)
		{
			// Seeding with the ids already in the list keeps them from being added twice.
			Hashtable found = new Hashtable();
			foreach (AdUniqueID id in ids)
				found[id] = id;
			parseResult(ids, result, found);
		}

		private void parseResult(IList ids, Result result, Hashtable found)
		{
			if (result is ReferenceResult)
			{
				OID oid = ((ReferenceResult)result).Value;
				// A reference object is followed one step to the object it points at.
				if (oid.Store.RetrieveObjectTypeId(oid) == DataStore.REFERENCE_OBJECT)
					oid = oid.Store.RetrieveReferenceObjectValue(oid);
				// Anything but a SPIDER_OBJECT is skipped; result types not handled below add
				// nothing.
				if (oid.Store.RetrieveObjectTypeId(oid) != DataStore.SPIDER_OBJECT)
					return;
				AdUniqueID id = new AdOdraUniqueID(database.GetObjectUniqueIDValue(oid));
				if (!found.ContainsKey(id))
				{
					found[id] = id;
					ids.Add(id);
				}
			}
			else if (result is BinderResult)
				parseResult(ids, ((BinderResult)result).Value, found);
			else if (result is StructResult)
			{
				IEnumerator values = ((StructResult)result).GetStructValues();
				while (values.MoveNext())
					parseResult(ids, (Result)values.Current, found);
			}
			else if (result is CollectionResult)
				foreach (Result element in (CollectionResult)result)
					parseResult(ids, element, found);
		}
	}
}
