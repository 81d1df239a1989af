using System;

namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// Extends the SingleResult class to represent a string result.
	/// </summary>
	public class StringResult : SingleResult
	{
	
		/// <summary>
		/// Value of the result.
		/// </summary>
		public string Value;

		/// <summary>
		/// Constructs the result from an string value.
		/// </summary>
		public StringResult(string val)
		{
			Value = val;
		}

		/// <summary>
		/// Tests for the equality of two results.
		/// </summary>
		public override bool Equals(Result res)
		{
			// A reference is dereferenced first, and if the other result's Value is null this call
			// throws.
			if (res is ReferenceResult)
				res = ((ReferenceResult)res).Value.DereferenceToResult();
			if (!(res is StringResult)) return false;
			StringResult r = (StringResult) res;
			// string.Equals(string) compares ordinally and is case-sensitive.
			return r.Value.Equals(this.Value);
		}
	}
}
