/*
 * Identifies a stored object by its store and slot index, and turns it into a query result.
 */
using System;
using Odra.SBQL.QueryResult;

namespace Odra.Store
{
	[Serializable]
	public class OID
	{
		public int ID;
		public DataStore Store;

		public OID(DataStore store, int id)
		{
			this.Store = store;
			ID = id;
		}

		/// <summary>
		/// Two OIDs are equal when they share the slot index and the very same DataStore instance.
		/// </summary>
		public bool Equals(OID oid)
		{
			return (oid.ID == this.ID && oid.Store == this.Store);
		}

		// lists of children and references find an OID by its store and id, as Equals(OID) compares
		public override bool Equals(object obj)
		{
			return obj is OID && Equals((OID)obj);
		}

		/// <summary>
		/// Hashes by ID only, which stays consistent with Equals because equal OIDs share the ID.
		/// </summary>
		public override int GetHashCode()
		{
			return ID;
		}

		/// <summary>
		/// Simple values come back as value results, and a reference object comes back as a result
		/// for its target. Spider, binary and procedure objects fall to the default case and yield
		/// a reference to this OID itself.
		/// </summary>
		public Result DereferenceToResult()
		{ 
			switch(this.Store.RetrieveObjectTypeId(this))
			{
				case DataStore.BOOLEAN_OBJECT:
					return new BooleanResult(this.Store.RetrieveBooleanObjectValue(this));
				case DataStore.DOUBLE_OBJECT:
					return new DoubleResult(this.Store.RetrieveDoubleObjectValue(this));
				case DataStore.INTEGER_OBJECT:
					return new IntegerResult(this.Store.RetrieveIntegerObjectValue(this));
				case DataStore.REFERENCE_OBJECT:
					return new ReferenceResult(this.Store.RetrieveReferenceObjectValue(this));
				case DataStore.STRING_OBJECT:
					return new StringResult(this.Store.RetrieveStringObjectValue(this));
				default:
					return new ReferenceResult(this);
			}
		}
	}
}
