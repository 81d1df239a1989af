using System;

namespace Odra.SBQL.QuerySignature
{
	/// <summary>
	/// Extends the base Signature class to represent a binder signature.
	/// </summary>
	public class BinderSignature : Signature
	{
		/// <summary>
		/// Name of the binder.
		/// </summary>
		public string Name;

		/// <summary>
		/// Value of the binder.
		/// </summary>
		public Signature Value;

		/// <summary>
		/// Implements a constructor.
		/// </summary>
		public BinderSignature(string name, Signature val)
		{
			Name = name;
			Value = val;
		}
		
		/// <summary>
		/// Creates a deep copy of a signature.
		/// </summary>
		public override object Clone() 
		{
			// Name and Value are cloned, and Bag and Sequence are carried over unchanged so the
			// copy keeps the same markers.
			BinderSignature ns = new BinderSignature((String)Name.Clone(),(Signature)Value.Clone());
			ns.Bag = this.Bag;
			ns.Sequence = this.Sequence;
			return ns;
		}
	}
}
