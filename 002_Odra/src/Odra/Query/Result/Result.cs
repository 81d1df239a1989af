using System;
using System.Collections;

namespace Odra.SBQL.QueryResult
{
	/// <summary>
	/// A base Result class - generalizes the possible query results.
	/// </summary>
	public abstract class Result
	{
		/// <summary>
		/// Casts the result to a SingleResult.
		/// </summary>
		public abstract SingleResult ToSingleResult();

		/// <summary>
		/// Casts the result to a BagResult.
		/// </summary>
		public abstract BagResult ToBagResult();

		/// <summary>
		/// Casts the result to a SequenceResult.
		/// </summary>
		public abstract SequenceResult ToSequenceResult();

		/// <summary>
		/// Returns an enumerator.
		/// </summary>
		public virtual IEnumerator GetEnumerator()
		{
			throw new Odra.Exceptions.ImplementationException("Result.GetEnumerator() not implemented.");
		}

		/// <summary>
		/// Tests for the equality of two results.
		/// </summary>
		public virtual bool Equals(Result res)
		{
			throw new Odra.Exceptions.ImplementationException("Result.Equals() not implemented.");
		}
	}
}
