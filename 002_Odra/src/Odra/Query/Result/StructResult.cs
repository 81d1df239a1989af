using System.Collections;
using System;

namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// Extends the SingleResult class to represent a struct result.
	/// </summary>
	public class StructResult : SingleResult
	{
		/// <summary>
		/// Implements a default constructor.
		/// </summary>
		public StructResult()
		{
			// Values is never null after either constructor, so an empty struct has a count of
			// zero.
			Values = new ArrayList();
		}

		/// <summary>
		/// Implements a constructor that creates a struct with one single result.
		/// </summary>
		public StructResult(Result initval)
		{
			// The single field may be any result, including a collection.
			Values = new ArrayList();
			Values.Add(initval);
		}

		/// <summary>
		/// Returns the number of sub-values within the structure.
		/// </summary>
		public int CountValues() { return Values.Count; }

		/// <summary>
		/// Adds a new sub-value to the structure.
		/// </summary>
		public void AddValue(Result val)
		{
			Values.Add(val);
		}
		
		/// <summary>
		/// Replaces the sub-value at the specified position.
		/// </summary>
		public void ReplaceValueAt(int pos, Result val)
		{
			// Valid positions run from 0 to Count-1, and every indexed method here throws
			// ImplementationException outside that range.
			if ((pos<0)||(pos>(Values.Count-1)))
				throw new Odra.Exceptions.ImplementationException("StructResult.ReplaceValueAt() : access " +
					"out of bounds.");
			// Removing and then inserting at the same position leaves every other field at its
			// index.
			Values.RemoveAt(pos);
			Values.Insert(pos,val);
		}

		/// <summary>
		/// Deletes the sub-value at the specified position.
		/// </summary>
		public void DeleteValueAt(int pos)
		{
			if ((pos<0)||(pos>(Values.Count-1)))
				throw new Odra.Exceptions.ImplementationException("StructResult.DeleteValueAt() : access out of bounds.");
			Values.RemoveAt(pos);
		}

		/// <summary>
		/// Returns the sub-value at the specified position.
		/// </summary>
		public Result GetValueAt(int pos)
		{
			if ((pos<0)||(pos>(Values.Count-1)))
				throw new Odra.Exceptions.ImplementationException("StructResult.GetValueAt() : access out of bounds.");
			// ToArray copies the whole list on each call, so reading all n fields this way costs
			// about n squared steps.
			return (Result)Values.ToArray()[pos];
		}
		
		/// <summary>
		/// Returns an enumerator that iterates over all sub-values of the struct.
		/// </summary>
		public IEnumerator GetStructValues()
		{
			return Values.GetEnumerator();
		}

		/// <summary>
		/// Tests for the equality of two structures.
		/// </summary>
		public override bool Equals(Result res)
		{
			// No reference is dereferenced, and fields are compared in order with the argument's
			// field as the receiver.
			if (!(res is StructResult))
				return false;
			StructResult structr = (StructResult) res;
			if (structr.CountValues()!=this.CountValues())
				return false;
			for (int i=0;i<structr.CountValues();i++)
			{
				Result res1 = structr.GetValueAt(i);
				Result res2 = this.GetValueAt(i);
				if (!res1.Equals(res2)) return false;
			}			
			return true;
		}

		/// <summary>
		/// Contains the sub-values of the structure.
		/// </summary>
		protected ArrayList Values;
		
	}
}
