namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// Extends the SingleResult class to represent a boolean result.
	/// </summary>
	public class BooleanResult : SingleResult
	{
		/// <summary>
		/// Value of the result.
		/// </summary>
		public bool Value;

		/// <summary>
		/// Constructs a result from a boolean value.
		/// </summary>
		public BooleanResult(bool val)
		{
			Value = val;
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
			// A reference on the other side is dereferenced first, so a reference to a stored
			// boolean compares by its value.
			if (res is ReferenceResult)
				res = ((ReferenceResult)res).Value.DereferenceToResult();
			// Any other result kind is unequal, because no conversion between kinds is tried.
			if (!(res is BooleanResult)) return false;
			BooleanResult r = (BooleanResult) res;
			return (r.Value==Value);
		}
	}
}
