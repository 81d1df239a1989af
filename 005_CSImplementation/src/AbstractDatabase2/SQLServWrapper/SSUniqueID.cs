using System;

namespace com.mt.AbstractDatabase2.SQLServWrapper
{
	/// <summary>
	/// External representation of attribute unique id.
	/// </summary>
	[Serializable]
	public class SSUniqueID : AdUniqueID
	{
		String stringValue;
	  
		/// <summary>
		/// Constructs unique id.
		/// </summary>
		///<param name="stringValue">String that contains name of class</param>
		///<return>Returns unique id.</return>
		///          
		public 
		SSUniqueID(String stringValue)
		{
			this.stringValue = stringValue;
		}

		/// <return>
		/// Returns a boolean value associated with an id to determine whether not an item
		/// has the same unique id as another.
		/// </return>
		public
		bool Equals(AdUniqueID id)
		{
			// A null id, or a null string value here, throws NullReferenceException. The
			// comparison is ordinal and case-sensitive.
			return(stringValue.Equals(id.StringValue));
		}

		/// <return>
		/// The same, for lists and hashtables: any id with the same string value is equal.
		/// </return>
		public
		override
		bool Equals(object id)
		{
			// null and objects that are not AdUniqueID give false.
			return(id is AdUniqueID && Equals((AdUniqueID)id));
		}

		public
		override
		int GetHashCode()
		{
			// This hashes the same string that Equals compares, so equal ids land in the same
			// Hashtable bucket. Keep the two in step.
			return stringValue.GetHashCode();
		}

		/// <returns>
		/// Returns the string id.
		/// </returns>
		///<return>
		/// Justification for .NET Implenation: 
		/// I decided to implement this method as a property rather
		/// than optaining the property through a method due to the idea
		/// that the Java implementation calls returns the 'stringValue"
		/// of the id to acheieve a string representation and unlike most languages,
		/// the details is pushed to the background.>
		///</return>
		public
		string StringValue
		{
			get { return stringValue; }
		}		
	};
}
