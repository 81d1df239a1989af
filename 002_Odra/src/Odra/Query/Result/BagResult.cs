using System;

namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// Extends the CollectionResult class to represent a bag result.
	/// </summary>
	public class BagResult : CollectionResult
	{
		/// <summary>
		/// Implements a default constructor.
		/// </summary>
		public BagResult() : base() { }

		/// <summary>
		/// Implements a copy onstructor.
		/// </summary>
		public BagResult(CollectionResult col) : base(col) { }

		/// <summary>
		/// Implements a constructor that creates a collection with one single result.
		/// </summary>
		public BagResult(SingleResult initval) : base(initval) { }

		/// <summary>
		/// Tests for the equality of two bags.
		/// </summary>
		public override bool Equals(Result res)
		{
			if (!(res is BagResult)) return false;
			BagResult bag = (BagResult) res;
			// Equal counts are checked first. After that, each value of the other bag must claim a
			// distinct equal value here, so every value of this bag ends up matched.
			if (bag.CountValues()!=this.CountValues()) return false;
			// the order does not count: each value is matched with an equal value of this bag not matched yet
			bool[] matched = new bool[this.CountValues()];
			for (int i=0;i<bag.CountValues();i++)
			{
				Result res1 = bag.GetValueAt(i);
				int j = 0;
				while (j < matched.Length && (matched[j] || !res1.Equals(this.GetValueAt(j)))) j++;
				// No unmatched equal value is left, so the counts of some value differ. For
				// example, {1,1,2} against {1,2,2} fails on the second 2.
				if (j == matched.Length) return false;
				matched[j] = true;
			}
			return true;
		}
	}
}
