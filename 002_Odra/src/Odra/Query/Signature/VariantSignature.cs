using System.Collections;

namespace Odra.SBQL.QuerySignature
{
	/// <summary>
	/// Extends the base Signature class to represent a variant signature.
	/// </summary>
	public class VariantSignature : Signature
	{
		/// <summary>
		/// Implements a default constructor.
		/// </summary>
		public VariantSignature() { }
		
		/// <summary>
		/// Implements a constructor that creates a variant with one subsignature.
		/// </summary>
		public VariantSignature(Signature initval)
		{
			// Value is initialized at its declaration before this body runs, so it is never null
			// here.
			Value.Add(initval);
		}

		/// <summary>
		/// Returns the number of sub-values within the variant.
		/// </summary>
		public int CountValues() { return Value.Count; }
		
		/// <summary>
		/// Adds a new sub-value to the variant.
		/// </summary>
		public void AddValue(Signature val)
		{
			Value.Add(val);
		}

		/// <summary>
		/// Returns the sub-value at the specified position.
		/// </summary>
		public Signature GetValueAt(int pos) 
		{
			// There is no bounds check, so a bad position throws the array's own index exception,
			// and each call copies the list.
			return (Signature)Value.ToArray()[pos];
		}

		/// <summary>
		/// Returns an enumerator that iterates over all sub-values of the variant.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return Value.GetEnumerator();
		}

		/// <summary>
		/// Contains the sub-values of the variant.
		/// </summary>
		public ArrayList Value = new ArrayList();

		/// <summary>
		/// Creates a deep copy of a signature.
		/// </summary>
		public override object Clone() 
		{
			VariantSignature ns = new VariantSignature();
			// Each alternative is cloned in order, so nested signatures are not shared with the
			// original.
			foreach(Signature s in Value)
				ns.AddValue((Signature)s.Clone());
			ns.Bag = this.Bag;
			ns.Sequence = this.Sequence;
			return ns;
		}
	}
}
