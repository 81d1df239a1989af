using System;

namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// Extends the SingleResult class to represent a binder result.
	/// </summary>
	public class BinderResult : SingleResult
	{
		/// <summary>
		/// Name of the binder.
		/// </summary>
		public string Name;

		/// <summary>
		/// Value of the binder.
		/// </summary>
		public Result Value;

		/// <summary>
		/// Implements a constructor.
		/// </summary>
		public BinderResult(string name, Result val)
		{
			Name = name;
			Value = val;
		}

		/// <summary>
		/// Tests for the equality of two binders.
		/// </summary>
		public override bool Equals(Result res)
		{
			if (!(res is BinderResult)) return false;
			BinderResult binder = (BinderResult) res;
			// Names must match exactly, using an ordinal string comparison. The other binder's
			// Value receives the Equals call, so it must not be null.
			return binder.Name == Name && binder.Value.Equals(Value);
		}
	}
}
