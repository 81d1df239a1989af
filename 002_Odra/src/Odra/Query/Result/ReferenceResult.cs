using System;

namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// Extends the SingleResult class to represent an odra.Object OID result.
	/// </summary>
	public class ReferenceResult : SingleResult
	{
		/// <summary>
		/// Value of the result.
		/// </summary>
		public Odra.Store.OID Value;

		/// <summary>
		/// Constructs the result from an object value.
		/// </summary>
		public ReferenceResult(Odra.Store.OID val)
		{
			Value = val;
		}

		/// <summary>
		/// Tests for the equality of two references.
		/// </summary>
		public override bool Equals(Result res)
		{
			// Against a non-reference, the stored object's value is compared instead. If that
			// value is itself a reference, the result is false and the reference is not followed
			// further.
			if (!(res is ReferenceResult))
			{
				// a stored simple value equals a value
				Result value = Value.DereferenceToResult();
				return !(value is ReferenceResult) && value.Equals(res);
			}
			ReferenceResult r = (ReferenceResult) res;
			// Two references are equal only when their OIDs are equal. Equal contents under
			// different OIDs do not count.
			return (r.Value.Equals(this.Value));
		}
	}
}
