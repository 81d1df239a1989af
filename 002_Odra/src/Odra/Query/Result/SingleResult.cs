using System.Collections;

namespace Odra.SBQL.QueryResult
{	
	/// <summary>
	/// A base class for all single results.
	/// </summary>
	public abstract class SingleResult : Result
	{
		/// <summary>
		/// Casts the result to an IntegerResult.
		/// </summary>
		public virtual IntegerResult ToIntegerResult()
		{
			// These base casts always throw, and each subclass overrides only the conversions it
			// supports, so a StringResult or BooleanResult cannot be cast to an integer.
			throw new Odra.Exceptions.ImplementationException("Runtime error while casting to an integer result.");
		}

		/// <summary>
		/// Casts the result to a StringResult.
		/// </summary>
		public virtual StringResult ToStringResult()
		{
			throw new Odra.Exceptions.ImplementationException("Runtime error while casting to a string result.");
		}

		/// <summary>
		/// Casts the result to a DoubleResult.
		/// </summary>
		public virtual DoubleResult ToDoubleResult()
		{
			throw new Odra.Exceptions.ImplementationException("Runtime error while casting to a double result.");
		}

		/// <summary>
		/// Casts the result to a SingleResult.
		/// </summary>
		public override SingleResult ToSingleResult()
		{
			// Returns the same instance, not a new result.
			return this;
		}

		/// <summary>
		/// Casts the result to a BagResult.
		/// </summary>
		public override BagResult ToBagResult()
		{
			// This result becomes the only element of a new bag, and the sequence below is built
			// the same way.
			return new BagResult(this);
		}

		/// <summary>
		/// Casts the result to a SequenceResult.
		/// </summary>
		public override SequenceResult ToSequenceResult()
		{
			return new SequenceResult(this);
		}

		/// <summary>
		/// Casts the result to a StructResult.
		/// </summary>
		public StructResult ToStructResult()
		{
			return new StructResult(this);
		}

		/// <summary>
		/// Returns an enumerator that implements an iterator for a single result.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			// Lets a single result be iterated like a collection that yields itself exactly once.
			return (new SingleResultEnumerator(this));
		}

		/// <summary>
		/// An iterator for a single result.
		/// </summary>
		class SingleResultEnumerator : IEnumerator
		{
			/// <summary>
			///  A result this iterator is to iterate on.
			/// </summary>
			SingleResult Res;
			/// <summary>
			/// Returns the wrapped result whatever the position of the iterator.
			/// </summary>
			public object Current
			{
				get
				{
					return Res;
				}
			}

			/// <summary>
			/// Checks whether the iterator has more values to iterate on.
			/// </summary>
			bool HasMore = true;

			/// <summary>
			/// Instantiates the single value enumerator.
			/// </summary>
			public SingleResultEnumerator(SingleResult res)
			{
				Res = res;
			}

			/// <summary>
			/// Moves to the next value.
			/// </summary>
			public bool MoveNext()
			{
				// The first call returns true and every later call returns false, which gives
				// exactly one element, and Reset makes it yield once more.
				bool hm = HasMore;
				HasMore = false;
				return hm;
			}

			/// <summary>
			/// Resets the enumerator.
			/// </summary>
			public void Reset()
			{
				HasMore = true;
			}
		}
	}
}
