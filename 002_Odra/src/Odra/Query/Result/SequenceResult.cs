using System;

namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// Extends the CollectionResult class to represent a sequence result.
	/// </summary>
	public class SequenceResult : CollectionResult
	{

		/// <summary>
		/// Implements a default constructor.
		/// </summary>
		public SequenceResult() : base() { }

		/// <summary>
		/// Implements a copy onstructor.
		/// </summary>
		public SequenceResult(CollectionResult col) : base(col) { }

		/// <summary>
		/// Implements a constructor that creates a collection with one single result.
		/// </summary>
		public SequenceResult(SingleResult initval) : base(initval) { }

		/// <summary>
		/// Tests for the equality of two sequences.
		/// </summary>
		public override bool Equals(Result res)
		{
			// No reference is dereferenced here, and any other collection kind is unequal even
			// with the same items.
			if (!(res is SequenceResult))
				return false;
			SequenceResult seqr = (SequenceResult) res;
			if (seqr.CountValues()!=this.CountValues())
				return false;
			// Items are compared pairwise by position, so the same values in another order are
			// unequal, and each item's own Equals decides with the argument's item as receiver.
			for (int i=0;i<seqr.CountValues();i++)
			{
				Result res1 = seqr.GetValueAt(i);
				Result res2 = this.GetValueAt(i);
				if (!res1.Equals(res2)) return false;
			}
			return true;
		}
	}
}
