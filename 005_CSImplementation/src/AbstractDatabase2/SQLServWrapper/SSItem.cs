using System;


namespace com.mt.AbstractDatabase2.SQLServWrapper
{
	/// <summary>
	///Every item that can be accessed through the database API
	///</summary>
	///<see cref="AdItem"/>
	[Serializable]
	public class SSItem : AdItem
	{
		protected AdUniqueID id;
	  	private object userObject;

		/// <summary>
		/// Construct empty SSItem.
		/// </summary>
		public 
		SSItem(){}

		/// <summary>
		/// Returns the id of the SSItem. 
		/// </summary>
		/// <returns>returns id of SSObject.</returns>
		public
		AdUniqueID UniqueID
		{
			// Stays null until a subclass assigns id.
			get { return id; }
		}

  		/// <summary>
  		/// Serialized with the item, so stored objects must be serializable too.
  		/// </summary>
  		public object UserObject
		{
			get { return userObject; }
			set { userObject= value; }
		}
	};
}
