/*
 * Keeps every stored object in a fixed-size array and identifies each one by an OID holding its
 * slot index. Slot 0 is filled at construction with the root spider object named entry, and each
 * new object takes the lowest free slot. Each Create method allocates a slot first, then links the
 * object into a spider through UpdateSpider and stores the returned parent, so an object's Parent
 * and its place in that parent's child list are set together. Reference objects are also
 * registered with their target, and DeleteObject and UpdateReferenceObjectValue keep those
 * registrations in step.
 */
using System;
using Odra.Store.StoredObjects;
using Odra.Exceptions;

namespace Odra.Store
{
	[Serializable]
	public class DataStore
	{
		public OID EntryID;
		public StoredObject[] Data;
		
		/// <summary>
		/// size must be at least 1 to hold the entry object, and AllocSpace never hands out that
		/// slot while the entry object occupies it.
		/// </summary>
		public DataStore(int size)
		{
			Data = new StoredObject[size];
			Data[0] = new SpiderObject("entry", null);
			EntryID = new OID(this, 0);
		}

		public OID CreateProcedureObject(string name, object val, OID rel, int how)
		{
			ProcedureObject newsob = new ProcedureObject(name, val, null);
			OID newsid = AllocSpace(newsob);
			// UpdateSpider needs the new OID, so the slot is allocated before linking; the Parent
			// set here is the spider returned by that call.
			newsob.Parent = UpdateSpider(rel, newsid, how);
			return newsid;
		}

		public OID CreateBooleanObject(string name, bool val, OID rel, int how)
		{
			BooleanObject newsob = new BooleanObject(name, val, null);
			OID newsid = AllocSpace(newsob);
			newsob.Parent = UpdateSpider(rel, newsid, how);
			return newsid;
		}

		public OID CreateStringObject(string name, string val, OID rel, int how)
		{
			StringObject newsob = new StringObject(name, val, null);
			OID newsid = AllocSpace(newsob);
			newsob.Parent = UpdateSpider(rel, newsid, how);
			return newsid;
		}

		public OID CreateDoubleObject(string name, double val, OID rel, int how)
		{
			DoubleObject newsob = new DoubleObject(name, val, null);
			OID newsid = AllocSpace(newsob);
			newsob.Parent = UpdateSpider(rel, newsid, how);
			return newsid;
		}

		public OID CreateIntegerObject(string name, int val, OID rel, int how)
		{
			IntegerObject newsob = new IntegerObject(name, val, null);
			OID newsid = AllocSpace(newsob);
			newsob.Parent = UpdateSpider(rel, newsid, how);
			return newsid;
		}

		public OID CreateReferenceObject(string name, OID val, OID rel, int how)
		{
			ReferenceObject  newsob = new ReferenceObject(name, val, null);
			OID newsid = AllocSpace(newsob);
			newsob.Parent = UpdateSpider(rel, newsid, how);
			// Records the new reference in the target object, so deleting the target also deletes
			// this reference object.
			Data[val.ID].RegisterReference(newsid);
			return newsid;
		}

		public OID CreateBinaryObject(string name, byte[] val, OID rel, int how)
		{
			BinaryObject newsob = new BinaryObject(name, val, rel);
			OID newsid = AllocSpace(newsob);
			newsob.Parent = UpdateSpider(rel, newsid, how);
			return newsid;
		}

		public OID CreateSpiderObject(string name, OID rel, int how)
		{
			SpiderObject newsob = new SpiderObject(name, null);
			OID newsid = AllocSpace(newsob);
			newsob.Parent = UpdateSpider(rel, newsid, how);
			return newsid;
		}

		// SOBJECT RETRIEVAL

		public string RetrieveObjectName(OID oid)
		{
			return this.Data[oid.ID].Name;
		}

		public int RetrieveObjectTypeId(OID oid)
		{
			return this.Data[oid.ID].GetObjectType();
		}

		public bool RetrieveBooleanObjectValue(OID oid)
		{
			return ((BooleanObject) Data[oid.ID]).Value;
		}

		public object RetrieveProcedureObjectValue(OID oid)
		{
			return ((ProcedureObject) Data[oid.ID]).Value;
		}

		public string RetrieveStringObjectValue(OID oid)
		{
			return ((StringObject) Data[oid.ID]).Value;
		}

		public int RetrieveIntegerObjectValue(OID oid)
		{
			return ((IntegerObject) Data[oid.ID]).Value;
		}

		public double RetrieveDoubleObjectValue(OID oid)
		{
			return ((DoubleObject) Data[oid.ID]).Value;
		}
		
		public OID RetrieveReferenceObjectValue(OID oid)
		{
			return ((ReferenceObject) Data[oid.ID]).Value;
		}

		public byte[] RetrieveBinaryObjectValue(OID oid)
		{
			return ((BinaryObject) Data[oid.ID]).Value;
		}

		public OID[] RetrieveSpiderObjectValue(OID oid)
		{
			return ((SpiderObject) Data[oid.ID]).GetChildren();
		}

		public OID RetrieveSpiderObjectChildAt(OID oid, int at)
		{
			return ((SpiderObject) Data[oid.ID]).GetChildAt(at);
		}
    
		public int CountSpiderObjectChildren(OID oid)
		{
			return ((SpiderObject) Data[oid.ID]).CountChildren();
		}

		public OID[] FindSpiderObjectChild(OID spider, string name)
		{
			throw new ImplementationException("FindSpiderObjectChildBy()");
		}

		public OID[] FindSpiderObjectChild(OID spider, int objtype)
		{
			throw new ImplementationException("FindSpiderObjectChildBy()");
		}

		public OID[] FindSpiderObjectChild(OID spider, string name, int objtype)
		{
			throw new ImplementationException("FindSpiderObjectChildBy()");
		}

		// returns index of a child OID
		public int FindSpiderObjectChild(OID paroid, OID choid)
		{
			return ((SpiderObject) Data[paroid.ID]).FindChild(choid);
		}


		// SOBJECT UPDATE

		public void UpdateObjectName(OID oid, string name)
		{
			Data[oid.ID].Name = name;
		}

		public void UpdateBooleanObjectValue(OID oid, bool val)
		{
			((BooleanObject) Data[oid.ID]).Value = val;
		}

		public void UpdateStringObjectValue(OID oid, string val)
		{
			((StringObject) Data[oid.ID]).Value = val;
		}

		public void UpdateIntegerObjectValue(OID oid, int val)
		{
			((IntegerObject) Data[oid.ID]).Value = val;
		}

		public void UpdateDoubleObjectValue(OID oid, double val)
		{
			((DoubleObject) Data[oid.ID]).Value = val;
		}

		public void UpdateReferenceObjectValue(OID oid, OID val)
		{
			// Unregisters from the old target before switching and then registers with the new
			// one, so each target's list matches the reference objects pointing at it.
			Data[RetrieveReferenceObjectValue(oid).ID].UnregisterReference(oid);
			((ReferenceObject) Data[oid.ID]).Value = val;
			Data[val.ID].RegisterReference(oid);
		}

		public void UpdateSpiderObjectValue(OID oid, OID[] val)
		{
			((SpiderObject) Data[oid.ID]).SetChildren(val);
		}


		// SOBJECT DELETION

		public void DeleteSpiderObjectChild(OID oid, OID child)
		{
			((SpiderObject) Data[oid.ID]).DeleteChild(child);
		}


		// SOBJECT CREATION

		public void ReplaceSpiderObjectChild(OID oid, OID chold, OID chnew)
		{
			((SpiderObject) Data[oid.ID]).ReplaceChild(chold,chnew);
		}

		public void AppendSpiderObjectChild(OID oid, OID child)
		{
			((SpiderObject) Data[oid.ID]).AppendChild(child);
		}

		/// <summary>
		/// rel is a child index. Inserting after index 1 in [a,b,c] puts x at 2, giving [a,b,x,c];
		/// InsertSpiderObjectChildBefore with 1 gives [a,x,b,c].
		/// </summary>
		public void InsertSpiderObjectChildAfter(OID oid, OID child, int rel)
		{
			((SpiderObject) Data[oid.ID]).InsertChildAt(child, rel + 1);
		}

		public void InsertSpiderObjectChildBefore(OID oid, OID child, int rel)
		{
			((SpiderObject) Data[oid.ID]).InsertChildAt(child, rel);
		}
		

		// OBJECT DELETION

		public void DeleteObject(OID oid) 
		{
			// Unlinks the object from its parent first, taking the parent from the object's own
			// Parent field.
			UpdateSpider(null, oid, DELETE);
			// GetReferences returns a copy, so deleting each referencing object does not disturb
			// this loop, even though that deletion unregisters the object from this list.
			OID[] refs = Data[oid.ID].GetReferences();
			for(int i = 0; i < refs.Length; i++)
				DeleteObject(refs[i]);

			if(RetrieveObjectTypeId(oid) == REFERENCE_OBJECT) 
			{
				OID retoid = RetrieveReferenceObjectValue(oid);
				Data[retoid.ID].UnregisterReference(oid);
			}
			else if(RetrieveObjectTypeId(oid) == SPIDER_OBJECT) 
			{
				// The child list is a copy, so each recursive delete can remove its child from
				// this spider while the loop runs over the copy.
				OID[] schs = RetrieveSpiderObjectValue(oid);
				for(int i = 0; i < schs.Length; i++)
					DeleteObject(schs[i]);
			}
			
			// The slot is cleared last, because the type checks above still read it; afterwards
			// AllocSpace can reuse it.
			FreeSpace(oid);
		}
		
		/// <summary>
		/// First-fit linear scan for a null slot: freed slots are reused, and a full array raises
		/// StoreException.
		/// </summary>
		private OID AllocSpace(StoredObject obj)
		{
			for(int i = 0; i < Data.Length; i++)
				if(Data[i] == null)
				{
					Data[i] = obj;
					return new OID(this, i);
				}

			throw new StoreException("DataStore.AllocSpace() : Not enough free space.");
		}
		
		private void FreeSpace(OID fid)
		{
			Data[fid.ID] = null;
		}

		/// <summary>
		/// Links oid into a spider according to how and returns the spider it now belongs to, or
		/// has just left for DELETE. rel is the parent for CREATE_UNDER, a sibling for CREATE_AFTER
		/// and CREATE_BEFORE, and unused for DELETE.
		/// </summary>
		private OID UpdateSpider(OID rel, OID oid, int how)
		{
			OID parent;
			int parinx;

			switch(how)
			{
				case CREATE_UNDER:
					parent = rel;
					((SpiderObject) Data[parent.ID]).AppendChild(oid);
					break;
				case CREATE_AFTER:
					parent = Data[rel.ID].Parent;
					// With children [a,b,c] and rel b, parinx is 1, so the new object goes to
					// index 2, just after b; FindChild throws if rel is not among the parent's
					// children.
					parinx = ((SpiderObject) Data[parent.ID]).FindChild(rel);
					((SpiderObject) Data[parent.ID]).InsertChildAt(oid, parinx + 1);
					break;
				case CREATE_BEFORE:
					parent = Data[rel.ID].Parent;
					parinx = ((SpiderObject) Data[parent.ID]).FindChild(rel);
					((SpiderObject) Data[parent.ID]).InsertChildAt(oid, parinx);
					break;
				case DELETE:
					parent = Data[oid.ID].Parent;
					((SpiderObject) Data[parent.ID]).DeleteChild(oid);
					break;
				default:
					throw new StoreException("DataStore.UpdateSpider(): unknown spider modification method.");
			}

			return parent;
		}

		[NonSerialized] public const int
			STRING_TYPE = 1,
			INTEGER_TYPE = 2,
			REAL_TYPE = 3,
			BINARY_TYPE = 4,
			BOOLEAN_TYPE = 5;

		/// <summary>
		/// Values for the how argument of UpdateSpider and the Create methods; HAS_ATTRIBUTE_KIND
		/// has the same value as CREATE_UNDER, so it appends under the given parent.
		/// </summary>
		[NonSerialized] public const int
			CREATE_UNDER = 1,
			CREATE_AFTER = 2,
			CREATE_BEFORE = 3,
			DELETE = 4,
			HAS_ATTRIBUTE_KIND = CREATE_UNDER;

		/// <summary>
		/// Type codes returned by each stored object class's GetObjectType and switched on by
		/// DeleteObject and OID.DereferenceToResult.
		/// </summary>
		[NonSerialized] public const int
			INTEGER_OBJECT = 1,
			DOUBLE_OBJECT = 2,
			STRING_OBJECT = 3,
			SPIDER_OBJECT = 4,
			REFERENCE_OBJECT = 5,
			BINARY_OBJECT = 6,
			BOOLEAN_OBJECT = 7,
			PROCEDURE_OBJECT = 8;
	}
}
