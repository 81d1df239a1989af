using System;

namespace Odra.SBQL.QueryResult
{	
	/// <summary>
	/// Implements the SingleResult class to represent a double result.
	/// </summary>
	public class DoubleResult : SingleResult
	{
		/// <summary>
		/// Value of the result.
		/// </summary>
		public double Value;

		/// <summary>
		/// Constructs the result from a double value.
		/// </summary>
		public DoubleResult(Double val)
		{
			Value = val;
		}

		/// <summary>
		/// Casts to an IntegerResult.
		/// </summary>
		public override IntegerResult ToIntegerResult()
		{
			// The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
			return new IntegerResult((int)Value);
		}

		/// <summary>
		/// Casts to a StringResult.
		/// </summary>
		public override StringResult ToStringResult()
		{
			return new StringResult(Value.ToString());
		}

		/// <summary>
		/// Tests for the equality of two results.
		/// </summary>
		public override bool Equals(Result res)
		{
			// References are dereferenced first, and only another DoubleResult can be equal, so an
			// IntegerResult holding 2 never equals 2.0.
			if (res is ReferenceResult)
				res = ((ReferenceResult)res).Value.DereferenceToResult();
			if (!(res is DoubleResult)) return false;
			DoubleResult r = (DoubleResult) res;
			// With plain ==, a NaN value is unequal even to itself.
			return (r.Value==Value);
		}
	}
}
