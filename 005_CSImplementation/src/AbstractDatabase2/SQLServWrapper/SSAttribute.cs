using System;

namespace com.mt.AbstractDatabase2.SQLServWrapper
{
	/// <summary>
	/// External representation of the Attribute memeber variable for each SSClass item.
	/// </summary>
	[Serializable]
	public class SSAttribute : SSItem, AdAttribute, AdItem

	{
	    private String name;
	    private Boolean searchable;
	    private AdUniqueID metaClass;

	    /// <summary>
	    /// Constructs SQLS Attribute.
 	    /// </summary>
	    ///<param name="name">String name of attribute.</param>
	    ///<param name="searchable">Boolean true if the attribute is searchable.</param>
	    ///<param name="metaClass">AdUniqueID: unique id in order to identify class the attribute is contained within</param>
	    public 
		SSAttribute(
			String name,
			Boolean searchable,
			AdUniqueID metaClass)
		{
			this.name = name;
			this.searchable = searchable;
			// metaClass is the id of the owning class; SSClass passes its own UniqueID.
			this.metaClass = metaClass;
		}

	    /// <returns>
		/// Returns name of attribute.
		/// </returns>
		public
		String Name
		{
			get { return name; }
		}

		public
		String Label
		{
			get { return Name; }
		}

	    /// <returns>
		/// Returns ehter or not an attirbute is searchable.
		/// </returns>
		public
		Boolean Searchable
		{
			get { return searchable; }
		}

		public
		AdUniqueID MetaClass
		{
			get { return metaClass; }
		}

		/// <summary>
		/// Every attribute reports type 0 and "?", is mandatory and is single-valued, whatever the
		/// column's SQL type or nullability.
		/// </summary>
		public
		Int32 TypeI
		{
			get { return 0; }
		}

		public
		String TypeS
		{
			get { return "?"; }
		}

		public
		Boolean Mandatory
		{
			get { return true; }
		}

		public
		Boolean MultipleValued
		{
			get { return false; }
		}

		/// <summary>
		/// This is always null, in line with hasDictionary returning false.
		/// </summary>
		public
		String[] Dictionary
		{
			get { return null; }
		}

		public override
		String ToString()
		{
			return Label;
		}

		public
		Boolean
		hasDictionary()
			{ return false; }

	};
}
