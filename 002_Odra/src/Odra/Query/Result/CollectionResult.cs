using System.Collections;

namespace Odra.SBQL.QueryResult
{	
	/// <summary>
	/// A base class for all collection results.
	/// </summary>
	public abstract class CollectionResult : Result
	{
		/// <summary>
		/// Implements a default constructor.
		/// </summary>
		public CollectionResult()
		{
			Values = new ArrayList();
		}

		/// <summary>
		/// Implements a copy constructor.
		/// </summary>
		public CollectionResult(CollectionResult col)
		{
			// Only the list is copied. Both collections hold the same sub-value objects, so a
			// change to one of those objects shows through both.
			Values = new ArrayList(col.Values);
		}

		/// <summary>
		/// Implements a constructor that creates a collection with one single result.
		/// </summary>
		public CollectionResult(SingleResult initval)
		{
			Values = new ArrayList();
			Values.Add(initval);
		}

		/// <summary>
		/// Returns the number of sub-values within the collection.
		/// </summary>
		public int CountValues() { return Values.Count; }

		/// <summary>
		/// Adds a new sub-value to the collection.
		/// </summary>
		public void AddValue(Result val)
		{
			// A collection argument is flattened and its elements are added one by one, so nesting
			// is never kept. Each element must be a SingleResult, or the cast in the loop throws.
			if (val is CollectionResult)
				foreach(SingleResult sr in (CollectionResult)val)
					Values.Add(sr);
			else
				Values.Add(val);
		}

		/// <summary>
		/// Replaces the sub-value at the specified position.
		/// </summary>
		public void ReplaceValueAt(int pos, Result val)
		{
			// Valid positions run from 0 to Count-1. On an empty collection every position is
			// rejected.
			if (pos<0||pos>(Values.Count-1))
				throw new Odra.Exceptions.ImplementationException("CollectionResult.ReplaceValueAt() : access out of bounds");
			// Removing and then inserting at the same index leaves the other elements in their
			// places.
			Values.RemoveAt(pos);
			Values.Insert(pos,val);
		}

		/// <summary>
		/// Deletes the sub-value at the specified position.
		/// </summary>
		public void DeleteValueAt(int pos)
		{
			if (pos<0||pos>(Values.Count-1))
				throw new Odra.Exceptions.ImplementationException("CollectionResult.DeleteValueAt() : access out of bounds");
			Values.RemoveAt(pos);
		}

		/// <summary>
		/// Returns the sub-value at the specified position.
		/// </summary>
		public SingleResult GetValueAt(int pos)
		{
			if (pos<0||pos>(Values.Count-1))
				throw new Odra.Exceptions.ImplementationException("SequenceResult().GetValueAt() : access out of bounds");
			// The whole list is copied to an array on each call, so a loop over GetValueAt costs n
			// copies of n elements. The cast throws if a non-single value was stored through
			// ReplaceValueAt.
			return (SingleResult)Values.ToArray()[pos];
		}

		/// <summary>
		/// Returns an enumerator.
		/// </summary>
		public override IEnumerator GetEnumerator() { return Values.GetEnumerator(); }

		/// <summary>
		/// Casts the result to a SingleResult.
		/// </summary>
		public override SingleResult ToSingleResult()
		{
			// Exactly one element is required. Empty and multi-element collections both throw.
			if (CountValues()!=1)
				throw new Odra.Exceptions.ImplementationException("Internal error: collection result must contain 1 element in order to be casted");
			return GetValueAt(0);
		}

		/// <summary>
		/// Casts the result to a SequenceResult
		/// </summary>
		public override SequenceResult ToSequenceResult()
		{
			// The new collection shares its sub-value objects with this one.
			return new SequenceResult(this);
		}

		/// <summary>
		/// Casts the result to a BagResult
		/// </summary>
		public override BagResult ToBagResult()
		{
			return new BagResult(this);
		}

		/// <summary>
		/// Contains the sub-values of the collection.
		/// </summary>
		protected ArrayList Values;

	}
}
