using System;

namespace Odra.SBQL.QuerySignature
{
	/// <summary>
	/// A base Signature class - generalizes structural and binders
	/// signatures of the result of a query expression.
	/// </summary>
	public abstract class Signature: ICloneable
	{
		/// <summary>
		/// Creates a deep copy of a signature.
		/// </summary>
		public abstract object Clone();

		/// <summary>
		/// Sets whether the result is a bag.
		/// </summary>
		public void SetBag(bool val) { Bag = val; }

		/// <summary>
		/// Returns whether the result is a bag.
		/// </summary>
		public bool IsBag() { return Bag; }
		
		/// <summary>
		/// Sets whether the result is a sequence.
		/// </summary>
		public void SetSequence(bool val) { Sequence = val; }

		/// <summary>
		/// Sets the result to a single value.
		/// </summary>
		public void ToSingle()
		{
			Sequence = false; Bag = false;
		}
		/// <summary>
		/// Returns whether the result is a sequence.
		/// </summary>
		public bool IsSequence() { return Sequence; }

		/// <summary>
		/// Returns whether the result is a collection.
		/// </summary>
		public bool IsCollection() { return Bag || Sequence; }

		/// <summary>
		/// Indicates whether the result is a bag.
		/// </summary>
		protected bool Bag = false;

		/// <summary>
		/// Indicates whether the result is a sequence.
		/// </summary>
		protected bool Sequence = false;
	}
}
