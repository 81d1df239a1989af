/*
 * Defines the classes held in DataStore slots: an abstract base carrying a name, a parent OID and
 * the list of reference objects that point at it, plus one concrete class per type code.
 * SpiderObject is the container kind; it keeps an ordered list of child OIDs that DataStore edits
 * when objects are created, inserted or deleted. Lookups in these lists go through OID.Equals, so
 * any OID with the same store and index finds an entry.
 */
using System;
using System.Collections;

namespace Odra.Store.StoredObjects
{
	[Serializable]
	public abstract class StoredObject
	{
		public string Name;
		public OID Parent;
		public object Attribute;
		/// <summary>
		/// OIDs of reference objects whose Value is this object; DataStore adds and removes them.
		/// </summary>
		private ArrayList References = new ArrayList();

		public StoredObject(string name, OID parent)
		{
			this.Name = name;
			this.Parent = parent;
		}

		public abstract int GetObjectType();

		public void RegisterReference(OID id)
		{
			References.Add(id);
		}

		public void UnregisterReference(OID id)
		{
			// ArrayList.Remove drops only the first equal OID and does nothing if none matches.
			References.Remove(id);
		}

		public OID[] GetReferences()
		{
			// Returns a copy, so callers may change the list while iterating over the result.
			OID[] ret = new OID[this.References.Count];
			this.References.CopyTo(ret);
			return ret;
		}
	}

	[Serializable]
	public abstract class SimpleObject : StoredObject
	{
		public SimpleObject(string name, OID parent) : base(name, parent)
		{
		}
	}

	[Serializable]
	public class BinaryObject : SimpleObject
	{
		public byte[] Value;

		public BinaryObject(string name, byte[] val, OID parent) : base(name, parent)
		{
			this.Value = val;
		}

		public override int GetObjectType()
		{
			return DataStore.BINARY_OBJECT;
		}
	}

	[Serializable]
	public class BooleanObject : SimpleObject
	{
		public bool Value;

		public BooleanObject(string name, bool val, OID parent) : base(name, parent)
		{
			this.Value = val;
		}

		public override int GetObjectType()
		{
			return DataStore.BOOLEAN_OBJECT;
		}
	}

	[Serializable]
	public abstract class ComplexObject : StoredObject
	{
		public ComplexObject(string name, OID parent) : base(name, parent)
		{
		}
	}

	[Serializable]
	public class DoubleObject : SimpleObject
	{
		public double Value;

		public DoubleObject(string name, double val, OID parent) : base(name, parent)
		{
			this.Value = val;
		}

		public override int GetObjectType()
		{
			return DataStore.DOUBLE_OBJECT;
		}
	}


	[Serializable]
	public class IntegerObject : SimpleObject
	{
		public int Value;

		public IntegerObject(string name, int val, OID parent) : base(name, parent)
		{
			this.Value = val;
		}

		public override int GetObjectType()
		{
			return DataStore.INTEGER_OBJECT;
		}
	}

	[Serializable]
	public class ProcedureObject : SimpleObject
	{
		public object Value;

		public ProcedureObject(string name, object val, OID parent) : base(name, parent)
		{
			this.Value = val;
		}

		public override int GetObjectType()
		{
			return DataStore.PROCEDURE_OBJECT;
		}
	}

	[Serializable]
	public class ReferenceObject : StoredObject
	{
		public OID Value;

		public ReferenceObject(string name, OID val, OID parent) : base(name, parent)
		{
			this.Value = val;
		}

		public override int GetObjectType()
		{
			return DataStore.REFERENCE_OBJECT;
		}
	}

	[Serializable]
	public class SpiderObject : ComplexObject
	{
		/// <summary>
		/// Ordered child OIDs; this order gives the positions used by GetChildAt, InsertChildAt and
		/// FindChild.
		/// </summary>
		private ArrayList Value = new ArrayList();

		public SpiderObject(string name, OID parent) : base(name, parent)
		{
		}

		public OID[] GetChildren()
		{
			OID[] ret = new OID[this.Value.Count];
			this.Value.CopyTo(ret);
			return ret;
		}

		public int CountChildren()
		{
			return this.Value.Count;
		}

		public OID GetChildAt(int at)
		{
			// Valid indexes run from 0 to Count-1, so an empty spider rejects every index.
			if (at < 0 || at > Value.Count - 1)
				throw new global::Odra.Exceptions.StoreException("SpiderObject.GetChildAt() : access out of bounds.");

			return (OID) Value[at];
		}

		/// <summary>
		/// Copies the given array into a new list, replacing all children; the children's Parent
		/// fields are not changed here.
		/// </summary>
		public void SetChildren(OID[] child)
		{
			this.Value = new ArrayList(child);
		}

		public void AppendChild(OID child)
		{
			this.Value.Add(child);
		}

		public void InsertChildAt(OID child, int pos)
		{
			// pos may equal Count, which appends: with three children, pos 3 is accepted and 4 is
			// rejected.
			if(pos < 0 || pos > Value.Count)
				throw new global::Odra.Exceptions.StoreException("SpiderObject().InsertChildAt() : access out of bounds.");

			this.Value.Insert(pos, child);
		}

		public void DeleteChild(OID child)
		{
			int inx = this.Value.IndexOf(child);

			if (inx<0)
				throw new global::Odra.Exceptions.StoreException("SpiderObject().DeleteChild() : no such sobobject.");

			this.Value.RemoveAt(inx);
		}

		/// <summary>
		/// Returns the index of the first equal OID, or throws StoreException when the child is
		/// absent instead of returning -1.
		/// </summary>
		public int FindChild(OID child)
		{
			int inx = this.Value.IndexOf(child);

			if (inx<0)
				throw new global::Odra.Exceptions.StoreException("SpiderObject().FindChild() : no such sobobject.");
			
			return this.Value.IndexOf(child);
		}

		/// <summary>
		/// The new child keeps the position of the one it replaces.
		/// </summary>
		public void ReplaceChild(OID chold, OID chnew)
		{
			int inx = this.Value.IndexOf(chold);

			if (inx<0)
				throw new global::Odra.Exceptions.StoreException("SpiderObject().ReplaceChild() : no such subobject.");

			this.Value[inx] = chnew;
		}

		public override int GetObjectType()
		{
			return DataStore.SPIDER_OBJECT;
		}
	}

	[Serializable]
	public class StringObject : SimpleObject
	{
		public string Value;

		public StringObject(string name, string val, OID parent) : base(name, parent)
		{
			this.Value = val;
		}

		public override int GetObjectType()
		{
			return DataStore.STRING_OBJECT;
		}
	}
}
