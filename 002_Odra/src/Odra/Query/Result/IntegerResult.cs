namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// Extends the SingleResult class to represent an integer result.
	/// </summary>
	public class IntegerResult : SingleResult
	{
		/// <summary>
		/// Value of the result.
		/// </summary>
		public int Value;

		/// <summary>
		/// Constructs the result from an integer value.
		/// </summary>
		public IntegerResult(int val)
		{
			Value = val;
		}
		
		/// <summary>
		/// Casts to an IntegerResult.
		/// </summary>
		public override IntegerResult ToIntegerResult()
		{
			// Returns this same instance rather than a new one, so writing Value through the cast
			// result also changes this result.
			return this;
		}

		/// <summary>
		/// Casts to a StringResult.
		/// </summary>
		public override StringResult ToStringResult()
		{
			return new StringResult(Value.ToString());
		}
		
		/// <summary>
		/// Casts to a DoubleResult.
		/// </summary>
		public override DoubleResult ToDoubleResult()
		{
			// Every int converts to double exactly, so no precision is lost here.
			return new DoubleResult(Value);
		}

		/// <summary>
		/// Tests for the equality of two results.
		/// </summary>
		public override bool Equals(Result res)
		{
			// References are dereferenced first, and only another IntegerResult can be equal, so 2
			// never equals a DoubleResult holding 2.0.
			if (res is ReferenceResult)
				res = ((ReferenceResult)res).Value.DereferenceToResult();
			if (!(res is IntegerResult)) return false;
			IntegerResult r = (IntegerResult) res;
			return (r.Value==Value);
		}
	}
}
