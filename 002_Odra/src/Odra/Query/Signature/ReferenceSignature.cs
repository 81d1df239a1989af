namespace Odra.SBQL.QuerySignature
{
	/// <summary>
	/// Extends the base Signature class to represent a reference signature.
	/// </summary>
	public class ReferenceSignature : Signature
	{
		/// <summary>
		/// Value of the reference.
		/// </summary>
		public Odra.Store.OID Value;

		/// <summary>
		/// Implements a constructor.
		/// </summary>
		public ReferenceSignature(Odra.Store.OID val)
		{
			Value = val;
		}

		/// <summary>
		/// Creates a deep copy of a signature.
		/// </summary>
		public override object Clone() 
		{
			// A new OID is built from the same Store and ID, so the copy does not share the OID
			// object.
			ReferenceSignature ns = new ReferenceSignature(
				new Odra.Store.OID(Value.Store,Value.ID));
			ns.Bag = this.Bag;
			ns.Sequence = this.Sequence;
			return ns;
		}
	}
}
