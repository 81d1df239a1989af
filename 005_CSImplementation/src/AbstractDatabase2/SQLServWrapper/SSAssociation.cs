/*
 * Describes one named link from a source table's class to a target table's class, with the key
 * column names joining them and a comment. SQLSerWrapper.readAssociations builds one for each
 * association listed in the configuration section, passing no reverse association; each gets an id
 * made from the source class id and its name.
 */
using System;

namespace com.mt.AbstractDatabase2.SQLServWrapper
{
	[Serializable]
	public class SSAssociation : SSItem, AdAssociation, AdItem
	{
		private AdUniqueID sourceClassID;
		private AdUniqueID targetClassID;
		private AdUniqueID reverseAssociationID;
		private String sourceKey;
		private String targetKey;
		private	String	name;
		private	String	comment;
	
		public 
	  		SSAssociation
		  (AdUniqueID sourceClassID, AdUniqueID targetClassID,
		  String sourceKey,String targetKey,
		  AdUniqueID reverseAssociationID, 
		  String name, String  comment)
		{
		    // sourceClassID must not be null, since its StringValue forms the id; source "Orders"
		    // and name "items" give "Orders$association$items".
		    this.sourceClassID = sourceClassID;
		    this.targetClassID = targetClassID;
		    this.reverseAssociationID = reverseAssociationID;
		    this.sourceKey = sourceKey;
		    this.targetKey = targetKey;

		    this.name = name;
		    this.comment = comment;

		    // known by its source class and its name, as the Odra wrapper's associations are
		    this.id = new SSUniqueID(sourceClassID.StringValue + "$association$" + name);
		}
	
	
		public
		AdUniqueID Source
		{
		    get {return sourceClassID;}
		}

		public
		AdUniqueID Target
		{
		    get { return targetClassID; }
		}

		public
		String Name
		{
	    	get { return name; }
		}

		public
		String	Label
		{
			get { return Name; }
		}

		public
		AdUniqueID ReverseAssociation
		{
		  	// Null for every association built by SQLSerWrapper.
		  	get { return reverseAssociationID; }
		}

		public
		String Comment
		{
		  	get { return comment; }
		}
	
		public
	  	override
		String ToString()
		{
	    	return Label;
		}
	}
}
