using System;
using Odra.SBQL.AbstractSyntax.Declarations;

namespace Odra.SBQL.QuerySignature
{
	/// <summary>
	/// Extends the base Signature class to represent a value signature.
	/// </summary>
	public class ValueSignature : Signature
	{
		/// <summary>
		/// Type of the value.
		/// </summary>
		public TypeDenoter ValueType;

		/// <summary>
		/// Implements a constructor.
		/// </summary>
		public ValueSignature(TypeDenoter type)
		{
            ValueType = type;
		}
		
		/// <summary>
		/// Creates a deep copy of a signature.
		/// </summary>
		public override object Clone() 
		{
			// The clone shares the same TypeDenoter object with the original, and only the flags
			// are copied.
			ValueSignature ns = new ValueSignature(ValueType);
			ns.Bag = this.Bag;
			ns.Sequence = this.Sequence;
			return ns;
		}
	}
}
