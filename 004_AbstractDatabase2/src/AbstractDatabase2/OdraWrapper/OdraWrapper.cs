/*
 * Adapts an Odra object store to the AdWrapper interfaces. OdraWrapper opens the database and a
 * virtual scheme, builds SBQL query strings, and turns their results into AdUniqueID lists through
 * parseResult. Metadata comes from the active virtual scheme as AdOdraClass, AdOdraAttribute and
 * AdOdraAssociation items, whose IDs are strings built from the class name. GetObject builds an
 * AdOdraObject on first request by reading each attribute's values and running each association's
 * SBQL definition filtered to that object, then caches it in localItems. Open must run before any
 * data call, because it creates localItems and the database; ReloadConfigFile can then attach
 * labels, locations and icons to the classes.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Resources;
using System.Diagnostics;
using AMS.Profile;
using com.mt.AbstractDatabase2;
using com.mt.VirtualScheme;
using Odra.MTDatabase;
using Odra;

namespace com.mt.AbstractDatabase2.OdraWrapper
{
	#region AdOdraObject
	/// <summary>
	/// A data object loaded eagerly: its constructor reads every attribute value and every outgoing
	/// link, so later reads of Values, Links and Label do not touch the database.
	/// </summary>
	public class AdOdraObject : AdOdraItem, AdObject
	{
		protected AdUniqueID metaClassID;
		protected System.Collections.IList attributesValues;
		protected System.Collections.IList links;
		protected bool storingAttributes = false;
		protected string description;
		/// <summary>
		/// Set from the class's label attribute. It stays null when the class has no label
		/// attribute or that attribute has no value, so Label and ToString then return null.
		/// </summary>
		protected string labelValue;

		public AdOdraObject(OdraWrapper wrapper, AdUniqueID uniqueID)
		{
			attributesValues = new ArrayList();
			links = new ArrayList();
			this.uniqueID = uniqueID;
			// GetClassID parses the ID as an integer and matches the stored object's name to a
			// class of the active scheme, so a non-numeric ID or an unknown class throws here.
			metaClassID = wrapper.GetClassID(uniqueID);
			AdClass metaClass = (AdClass)((com.mt.AbstractDatabase2.OdraWrapper.VirtualScheme)wrapper.MetaData).GetItem(metaClassID);
			Odra.Store.OID objectOid = wrapper.Database.CreateOIDBasedOnUniqueID(Convert.ToInt32(uniqueID.StringValue));
			for (int i = 0; i < metaClass.Attributes.Length; i++)
			{
				// Values are fetched per attribute name from the store, and each value adds one
				// AdOdraAttributeValue, so an attribute with three values adds three entries.
				System.Collections.IList attValues = wrapper.Database.GetObjectAttributeValues(objectOid, metaClass.Attributes[i].Name);
				foreach (string o in attValues)
				{
					AdAttributeValue atr1 = new AdOdraAttributeValue(metaClass.Attributes[i].UniqueID, o);
					if (atr1 != null)
					{
						attributesValues.Add(atr1);
						// This is a reference comparison against the class's label attribute. When
						// that attribute has several values, the last one read becomes the label.
						if (metaClass.Attributes[i] == ((AdOdraClass)metaClass).LabelAttribute)
							labelValue = o;
					}
				}
			}
			for (int i = 0; i < metaClass.Associations.Length; i++)
			{
				string SBQLQuery = ((AdOdraAssociation)metaClass.Associations[i]).QueryDefinition();
				// The association's SBQL definition is split at its first dot, and the part before
				// the dot is narrowed to this object. For example, definition 'Emp.worksIn' with
				// ID '7' gives '(Emp where <id attribute>=7).worksIn'. A definition without a dot
				// makes IndexOf return -1, and then Substring throws.
				int indexDot = SBQLQuery.IndexOf('.');
				string preDot = SBQLQuery.Substring(0, indexDot);
				string postDot = SBQLQuery.Substring(SBQLQuery.IndexOf('.'), SBQLQuery.Length - indexDot);
				string filter = " where " + wrapper.Database.UniqueIDAttributeName + "=" + uniqueID.StringValue;
				string query = "(" + preDot + filter + ")" + postDot;
				Odra.SBQL.QueryResult.Result result = wrapper.Database.ExecuteQuery(query);
				System.Collections.IList linkedObjectsIDs = new ArrayList();
				// parseResult fills the list with the IDs of the objects the query reached, and
				// each of those IDs becomes one link of this association.
				wrapper.parseResult(linkedObjectsIDs, result);
				UpdateLinksFromTargetObjectsIDs(linkedObjectsIDs, metaClass.Associations[i].UniqueID);
			}
		}

		/// <summary>
		/// Each target ID becomes an AdOdraLink from this object. No reverse link ID is passed, so
		/// ReverseLinkID is null on these links.
		/// </summary>
		private void UpdateLinksFromTargetObjectsIDs(System.Collections.IList objectsIDs, AdUniqueID idAssociation)
		{
			foreach (AdUniqueID idTarget in objectsIDs)
			{
				AdUniqueID reverseIdLink = null;
				AdLink link = new AdOdraLink(idAssociation, uniqueID, idTarget, reverseIdLink);
				links.Add(link);
			}
		}
		public bool StoringAttributes
		{
			get{ return storingAttributes; }
		}
		public string Description
		{
			get{ return description; }
		}
		public AdLink[] Links
		{
			get
			{
				// Copies the links into a new array on each read, so changes to the returned array
				// leave the object's own list untouched.
				AdLink[] linkBuffer = new AdLink[links.Count];
				int i = 0;
				foreach(AdLink item in links)
				{
					linkBuffer[i] = item;
					i++;
				}
				return linkBuffer;
			}
		}
		public AdAttributeValue[] Values
		{
			get
			{
				// Like Links, this builds a fresh array on every read, in the order the values
				// were added by the constructor.
				AdAttributeValue[] valueBuffer = new AdAttributeValue[attributesValues.Count];
				int i = 0;
				foreach(AdAttributeValue item in attributesValues)
				{
					valueBuffer[i] = item;
					i++;
				}
				return valueBuffer;
			}
		}
		override public string ToString()
		{
			return Label;
		}
		public AdUniqueID MetaClassID
		{
			get{ return metaClassID;}
		}
		public string Label
		{
			get{ return labelValue; }
		}
	}
	#endregion AdOdraObject

	#region AdOdraAttribute
	/// <summary>
	/// Attribute metadata. Its ID joins the class ID and the name, for example '$class$Emp' and
	/// 'age' give '$class$Emp$attribute$age', so two attributes with one name in one class share an
	/// ID.
	/// </summary>
	public class AdOdraAttribute : AdOdraItem, AdAttribute
	{
		protected string name;
		protected int type;
		protected AdUniqueID metaClassID;
		protected string SbqlDefinition;

		public AdOdraAttribute(AdUniqueID metaClassID, string name, int type, string SbqlDefinition)
		{
			this.uniqueID = new AdOdraUniqueID(metaClassID.StringValue + "$attribute$" + name);
			this.name = name;
			this.type = type;
			this.SbqlDefinition = SbqlDefinition;
			this.metaClassID = metaClassID;
		}
		public bool IsNumber
		{
			get
			{
				// Both REAL_TYPE and INTEGER_TYPE count as numbers; any other type code does not.
				if (type == Odra.Store.DataStore.REAL_TYPE || type == Odra.Store.DataStore.INTEGER_TYPE)
					return true;
				else
					return false;
			}
		}
		public bool IsText
		{
			get
			{
				if (type == Odra.Store.DataStore.STRING_TYPE)
					return true;
				else
					return false;
			}
		}
		public bool MultipleValued
		{
			// These flags are constant for every Odra attribute: single-valued, mandatory,
			// searchable, and with no dictionary.
			get{ return false; }
		}
		public bool Mandatory
		{
			get{ return true; }
		}
		public bool Searchable
		{
			get{ return true; }
		}
		public string[] Dictionary
		{
			get{ return null; }
		}
		public string TypeS
		{ 
			// Looks the numeric type code up in the static Types_ValueToName table of the
			// wrapper's VirtualScheme.
			get{ return (string)com.mt.AbstractDatabase2.OdraWrapper.VirtualScheme.Types_ValueToName[type]; }
		}
		public AdUniqueID MetaClass 
		 { 
			get{ return metaClassID; }
		}
		public bool hasDictionary()
		{
			return false;
		}
		public string Name
		{
			get{ return name; }
		}
		override public string ToString()
		{
			return Name;
		}
	
		//for debuging usage
		public int TypeI
		{ 
			get{ return type; }
		}
		public string Label
		{ 
			get{ return Name; }
		}

	}
	#endregion AdOdraAttribute

	#region AdOdraAttributeValue
	/// <summary>
	/// Pairs one string value with the ID of the attribute it belongs to. It sets no ID of its own,
	/// so UniqueID stays null from the base constructor.
	/// </summary>
	public class AdOdraAttributeValue : AdOdraItem, AdAttributeValue
	{
		protected AdUniqueID metaAttributeID;
		protected string strValue;

		public AdOdraAttributeValue(AdUniqueID id, string strValue)
		{
			this.metaAttributeID = id;
			this.strValue = strValue;
		}
		public string Value
		{
			get{ return strValue;}
		}
		public AdUniqueID MetaAttributeID
		{
			get{ return metaAttributeID; }
		}
	}
	#endregion AdOdraAttributeValue
	#region AdOdraAssociation
	///<summary>
	///Class for metaassociation
	///</summary>
	public class AdOdraAssociation : AdOdraItem, 
										AdAssociation
	{
		protected string name;
		protected AdUniqueID idSourceClass;
		protected AdUniqueID idTargetClass;
		protected AdUniqueID idReverseAssociation;
		protected string comment;
		protected string sbqlDefinition;

		public AdOdraAssociation(string name, 
									AdUniqueID idSourceClass,
									AdUniqueID idTargetClass, 
									AdUniqueID idReverseAssociation, 
									string SbqlDefinition )
		{
			// The ID joins the source class ID and the name, for example
			// '$class$Emp$association$worksIn'. The SBQL definition must contain a dot, because
			// AdOdraObject and GetObjectsIDs split it there.
			this.uniqueID = new AdOdraUniqueID(idSourceClass.StringValue + "$association$" + name);
			this.name = name;
			this.idSourceClass = idSourceClass;
			this.idTargetClass = idTargetClass;
			this.idReverseAssociation = idReverseAssociation;
			this.sbqlDefinition = SbqlDefinition;
		}
		public string SbqlDefinition
		{
			get{return sbqlDefinition;}
		}
		public AdUniqueID Target
		{
			get { return idTargetClass; }
		}
		public AdUniqueID Source
		{
			get { return idSourceClass; }
		}
		public AdUniqueID ReverseAssociation
		{
			get { return idReverseAssociation; }
			// Settable after construction, so a reverse association that is created later can
			// still be recorded here.
			set { idReverseAssociation = value; }
		}
		public string Comment
		{
			get { return comment; }
		}
		public string Name
		{
			get { return name; }
		}
		override public string ToString()
		{
			return "ID: " + uniqueID.StringValue + ", Name: " + Name;
		}
		public string QueryDefinition()
		{
			// Returns the same string as SbqlDefinition. AdOdraObject reads it through this
			// method, while GetObjectsIDs reads the property.
			return SbqlDefinition;
		}
		public string Label
		{
			get{ return Name ; }
		}
	}
	#endregion AdOdraAssociation

	#region AdOdraClass
	/// <summary>
	/// Class metadata that keeps its attributes and associations in insertion order, plus display
	/// data (label attribute, location, icons) that ReloadConfigFile fills in after loading.
	/// </summary>
	public class AdOdraClass : AdOdraItem, AdClass
	{
		private string description, name;
		private bool storingLocation;
		private System.Collections.IList attributes; // store MetaAttribute
		private System.Collections.IList associations; // store MetaAssociations
		private AdAttribute labelAttribute;
		private Image icon;
		private Image iconForObject;
		private Point location;
		///<summary>
		/// Class for metaclass of OdraWrapper
		///</summary>
		public AdOdraClass(string name)
		{
			// The '$class$' prefix and the name form the ID, so 'Emp' gives '$class$Emp';
			// attribute and association IDs are built on top of it.
			uniqueID = new AdOdraUniqueID("$class$" + name);
			this.name = name;
			storingLocation = false;
			attributes = new ArrayList();
			associations = new ArrayList(); 
		}
		public void IdentifyObjectLabel(string attributeName)
		{
			// Picks the first attribute whose name matches exactly, and with no match clears the
			// label attribute to null. Attributes must be added before this runs, or nothing can
			// match.
			foreach( AdAttribute atr in attributes )
				if( atr.Name == attributeName )
				{
					labelAttribute = atr;
					return;
				}
			labelAttribute = null;
		}
		public AdAttribute LabelAttribute
		{
			get{ return labelAttribute; }
		}
		public AdAssociation[] Associations
		{
			get
			{
				int i = 0;
				// Returns a new array on each read, so callers cannot change the class's
				// association list through it; AddAssociation is the only way in.
				AdAssociation[] associationArray = new AdAssociation[associations.Count];
				foreach( AdAssociation as_ in associations )
				{
					associationArray[i] = as_;
					i++;
				}
				return associationArray;
			}
		}
		public void AddAssociation( AdAssociation asoc )
		{
			associations.Add( asoc );
		}
		public void AddAttribute( AdAttribute atr )
		{
			attributes.Add( atr );
		}
		public string Description
		{
			get{ return description; }
		}
		public AdAttribute[] Attributes
		{
			get
			{ 
				int i = 0;
				AdAttribute[] attributeArray = new AdAttribute[attributes.Count];
				foreach( AdAttribute at in attributes )
				{
					attributeArray[i] = at;
					i++;
				}
				return attributeArray;
			}
		}
		public string Name
		{
			get{ return name; }
		}
		override public string ToString()
		{
			return Name;
		}
		public Point Location
		{
			get{ return location; }
			set{ location = value; }
		}
		public string Label
		{
			get{ return Name; }
		}
		public bool StoringLocation
		{
			get{ return storingLocation; }	
		}
		public Image IconForObject
		{
			get{ return iconForObject; }
			set{ iconForObject = value; }
		}
		public Image Icon
		{
			get{ return icon; }
			set{ icon = value; }
		}
	}
	#endregion AdOdraClass

}//end of namespace

namespace com.mt.AbstractDatabase2
{
	#region AdOdraLabel
	/// <summary>
	/// Pairs an object ID with its display text, as built by GetLabels.
	/// </summary>
	public class AdOdraLabel : AdLabel
	{
		private AdUniqueID uniqueID;
		private string label;
		public AdOdraLabel(AdUniqueID uniqueID, string label)
		{
			this.uniqueID = uniqueID;
			this.label = label;
		}
		public AdUniqueID Id
		{
			get { return uniqueID; }
		}
		public override string ToString()
		{
			return Label;
		}
		public string Label
		{
			get{ return label; }
		}
	}

	#endregion AdOdraLabel
}//end of namespace

namespace com.mt.AbstractDatabase2.OdraWrapper
{
	#region AdOdraLink
	public class AdOdraLink : AdOdraItem, AdLink
	{
		protected AdUniqueID metaAssociationID;
		protected AdUniqueID reverseLinkID;
		protected AdUniqueID source;
		protected AdUniqueID targetID;

		public AdOdraLink(AdUniqueID metaAssociationID, AdUniqueID source, AdUniqueID targetID, AdUniqueID reverseLinkID)
		{
			// The ID joins the association ID, the source and the target with '$', for example
			// '$class$Emp$association$worksIn$7$12'. Label returns this same string.
			uniqueID = new AdOdraUniqueID(metaAssociationID.StringValue + "$" + source.StringValue + "$" + targetID.StringValue);
			this.metaAssociationID = metaAssociationID;
			this.source = source;
			this.targetID = targetID;			
			this.reverseLinkID= reverseLinkID;
		}
		public AdUniqueID SourceID
		{
			get{ return source; }
		}
		public AdUniqueID TargetID
		{
			get{ return targetID; }
		}
		override public string ToString()
		{
			return Label;
		}
		public AdUniqueID MetaAssociationID 
		{
			get{ return metaAssociationID; }
		}		
		public string Label
		{ 
			get{ return uniqueID.StringValue; }
		}
		public AdUniqueID ReverseLinkID
		{
			get{ return reverseLinkID; }
		}
	}
	#endregion AdOdraLink

	#region AdOdraItem
	/// <summary>
	/// Base for Odra items. It holds the ID that subclasses set in their constructors, and a
	/// UserObject slot that callers may fill and the ClearUserObject methods reset.
	/// </summary>
	public class AdOdraItem : AdItem
	{
		#region Protected members
		protected AdUniqueID uniqueID;
		protected object userObject;
		#endregion
		#region constructor
		public AdOdraItem(AdUniqueID uniqueID)
		{
			this.uniqueID = uniqueID;
		}
		public AdOdraItem()
		{
			this.uniqueID = null;
		}
		#endregion constructor

		#region Accessors
		public AdUniqueID UniqueID
		{
			get{ return uniqueID; }
		}
		public object UserObject
		{
			get{ return userObject; }
			set{ userObject = value; }
		}
		#endregion Accessors
	}//end of class AdOdraItem

	#endregion AdOdraItem

	#region AdOdraCriterionFilter
	/// <summary>
	/// Holds SBQL where-clause text and the class it applies to. GetObjectsIDs puts the text in
	/// parentheses after the class name, and empty text selects all objects.
	/// </summary>
	public class AdOdraCriterionFilter : AdCriterionFilter
	{
		private string whereClause;
		private AdUniqueID metaClass;
		public AdOdraCriterionFilter(string whereClause, AdUniqueID metaClass)
		{
			this.whereClause = whereClause;
			this.metaClass = metaClass;
		} 
	
		public string WhereClause 
		{
			get { return whereClause; } 
		}
		public AdUniqueID MetaClass
		{
			get { return metaClass; }
		}
	}
	#endregion AdOdraCriterionFilter

	

}//end of namespace

namespace com.mt.AbstractDatabase2.OdraWrapper
{
	#region AdOdraUniqueID
	/// <summary>
	/// A string-valued ID. The int constructor stores the decimal text, so new AdOdraUniqueID(7)
	/// equals new AdOdraUniqueID("7").
	/// </summary>
	[Serializable]	
	public class AdOdraUniqueID : AdUniqueID
	{
		private string stringValue = "";
	
		public AdOdraUniqueID(int id)
		{
			this.stringValue = id.ToString();
		}
		public AdOdraUniqueID(string stringValue)
		{
			this.stringValue = stringValue;
		}
		override public string ToString()
		{
			return stringValue;
		}
		override public bool Equals (object id)
		{
			// Equal to any AdUniqueID with the same StringValue, not only to AdOdraUniqueID. The
			// hash comes from the same string, so localItems lookups match IDs by value rather
			// than by instance.
			if( id is AdUniqueID )
				return ((AdUniqueID)id).StringValue == StringValue;
			else
				return false;
		}
		public string StringValue
		{
			get{ return stringValue; }
		}
		public override int GetHashCode()
		{
			return stringValue.GetHashCode();
		}
	}
	#endregion AdOdraUniqueID

	#region OdraWrapper
	///<summary> Wrapper class for Odra </summary>
	public partial class OdraWrapper : AdWrapper, VirtualSchemesManager
	{
		#region properties
		com.mt.AbstractDatabase2.OdraWrapper.VirtualScheme currentVirtualScheme;
		Hashtable virtualSchemes; // key - name of virtualscheme, value - instance of VirtualScheme
		OdraMTDatabase database;
		Hashtable localItems; // store all AdItems, key - id of AdItem, value - instance of AdItem
		string mainPath;
		#endregion properties
		#region constructor
		public OdraWrapper() : base()
		{
			// mainPath is the parent of the current directory with a trailing separator, for
			// example '/app/bin' gives '/app/'. It is fixed here, so later directory changes do
			// not move the user data files.
			mainPath =Directory.GetCurrentDirectory();
			mainPath = mainPath.Substring(0, mainPath.LastIndexOf(Path.DirectorySeparatorChar));
			mainPath = mainPath + Path.DirectorySeparatorChar;
			virtualSchemes = new Hashtable();
		}
		#endregion constructor
		#region Open
		public void Open(params Object[] par)
		{
			if ( par.Length != 2 )
				throw new Exception("AdWrapper.Open(...) wrong number of parameters (should be 2)");
			// Open recreates localItems, dropping any cached objects, then loads the database and
			// registers the scheme. The casts above throw if either parameter is not a string.
			string strConnect = (string)par[0];
			string virtualSchemeFileName = (string)par[1];
			// create index for objects
			localItems = new Hashtable();
			database = OdraMTDatabase.Load(strConnect);
			AddVirtualScheme(virtualSchemeFileName);
		}//end of Open(...)

	
		public void AddVirtualScheme(string virtualSchemeFileName)
		{
			com.mt.AbstractDatabase2.OdraWrapper.VirtualScheme virtualScheme = new com.mt.AbstractDatabase2.OdraWrapper.VirtualScheme(virtualSchemeFileName);
			// Hashtable.Add throws ArgumentException when a scheme with the same name is already
			// registered; otherwise the new scheme becomes the active one.
			virtualSchemes.Add(virtualScheme.Name, virtualScheme);
			SetActiveVirtualScheme(virtualScheme.Name);
		}
		
		public Hashtable VirtualSchemes
		{
			get { return virtualSchemes; }
		}

		#endregion Open

		public com.mt.VirtualScheme.VirtualScheme CurrentScheme
		{
			get { return currentVirtualScheme; }
		}

		public string Version
		{
			get { return typeof(OdraWrapper).Assembly.GetName().Version.ToString(); }
		}

		public OdraMTDatabase Database
		{
			get{ return database; }
		}

		public void SetActiveVirtualScheme(string name)
		{
			// An unregistered name yields null from the Hashtable, which leaves no active scheme.
			currentVirtualScheme = (com.mt.AbstractDatabase2.OdraWrapper.VirtualScheme)virtualSchemes[name];
		}


		#region Accessors
		public AdMetaData MetaData 
		{ 
			get{ return currentVirtualScheme; }
		}
		#endregion Accessors

		#region Methods from AdWrapper which should be implemented
		
		public System.Collections.IList GetAllObjects(AdUniqueID UniqueID, int DesirableDeep, ref int ReturnedDeep, int MaximumNumberOfObjects)
		{			
			// The result is the start object's ID followed by the ID of each link target, one
			// level deep. A target reached by two links appears twice, and every object visited is
			// loaded into the cache through GetObject.
			System.Collections.IList objectIDs = new ArrayList();
			AdObject o = GetObject(UniqueID);
			objectIDs.Add(o.UniqueID); // add himself
			// then visit all objects using particular links, but only direct neighbours
			foreach(AdLink link in o.Links)
			{
				AdObject o1 = GetObject(link.TargetID);
				objectIDs.Add(o1.UniqueID);
			}
			return objectIDs;
		} // end of method GetAllObjects

		public void CleanUp()
		{
			// No local database in Odra2 (in this sense :) 
		}
		/// BLOB's
		private string GetUserFileName(string userName)
		{
			// For login 'bob' and mainPath '/app/', this gives '/app/_UserData/Data_bob.bin'. The
			// file name depends only on the login.
			string str = mainPath +
							"_UserData" +
							Path.DirectorySeparatorChar +
							"Data_" +
							userName + ".bin";
			return str;
		}
		public void SetUserData(string userLogin, string userPass, Stream data,bool createNewUser)
		{
			// Copies the whole stream from its start into the user's file, replacing any existing
			// file. The _UserData folder must already exist, because FileStream does not create
			// directories.
			byte[] buffer = new byte[data.Length]; 
			string userfile = GetUserFileName(userLogin);			
			data.Seek(0, SeekOrigin.Begin);			
			data.Read(buffer, 0, (int)(data.Length));
			FileStream file = new FileStream(userfile, FileMode.Create);
			file.Write(buffer, 0, (int)data.Length);			
			file.Close();			
		}
		public Stream GetUserData(string userLogin, string userPass)
		{
			string userfile = GetUserFileName(userLogin);
			// FileMode.Open throws FileNotFoundException when no data was stored for this login;
			// IsUserDataExist can be checked first.
			FileStream file = new FileStream(userfile, FileMode.Open);
			byte []buffer = new byte[file.Length]; 
			file.Read(buffer, 0, (int)(file.Length));			
			file.Close();
			return new MemoryStream(buffer);			
		}
		public bool IsUserDataExist(string userLogin, string userPass)
		{                   
			string userfile = GetUserFileName(userLogin);
			return File.Exists(userfile);
		}
		/// End BLOB's

		
		/// <summary>The classes of every virtual scheme: the config file applies to each of them.</summary>
		protected IList AllClasses
		{
			get
			{
				ArrayList classes = new ArrayList();
				foreach(com.mt.AbstractDatabase2.OdraWrapper.VirtualScheme scheme in virtualSchemes.Values)
					classes.AddRange(scheme.Classes);
				return classes;
			}
		}

		public void ReloadConfigFile(string fileName)
		{
			Trace.WriteLine("Reloading config file: " + fileName + " - Start");
			// The AMS.Profile Xml reader is passed to each Read method as a Profile.
			Xml xml = new Xml(fileName);
			Trace.Indent();
			// set current dir for all relative pathes
			string previousDirectory = Directory.GetCurrentDirectory();
			// Relative image paths in the config resolve against the config file's folder. The
			// finally block restores the previous directory even when a section throws.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(fileName));
			Trace.WriteLine("Current directory: " + Directory.GetCurrentDirectory());
			// Read all sections
			try
			{
				// Sections are read in this order, and each missing section throws. A failure
				// therefore leaves earlier sections applied and later ones skipped.
				ReadLabelsForObjects(xml);		
				ReadClassLocations(xml);
				ReadClassImages(xml);
				ReadObjectsImages(xml);			
			}
			finally
			{
				Directory.SetCurrentDirectory(previousDirectory);
				Trace.Unindent();
			}
			Trace.WriteLine("Reloading config file: " + fileName + " - Done");				
		}
	
		protected void ReadLabelsForObjects(Profile profile)
		{
			if( !profile.HasSection("Objects.Labels") ) 
				throw new Exception("Unable to find section Objects.Labels");				
			foreach(AdClass c in AllClasses)
			{
				// A class without an entry keeps its current label attribute. A name that matches
				// no attribute clears it to null.
				string attributeName = profile.GetValue("Objects.Labels", c.Name, null);
				if( attributeName != null )
				{
					((AdOdraClass)c).IdentifyObjectLabel(attributeName);
					Trace.WriteLine("Updating label for class " + c.Name + "... done");
				}
			}
		}
		protected void ReadClassLocations(Profile profile)
		{		
			if( !profile.HasSection("Classes.Locations") ) 
				throw new Exception("Unable to find section Classes.Locations");
			foreach(AdClass c in AllClasses)
			{
				string location = profile.GetValue("Classes.Locations", c.Name, null);

				if( location !=  null )
				{
					// Expects 'x;y', so '120;45' gives Point(120, 45). Without ';', IndexOf
					// returns -1 and Substring throws, and non-integer parts make Convert throw
					// FormatException.
					int indexPoint = location.IndexOf(';');
					int x = Convert.ToInt32(location.Substring(0, indexPoint));
					int y = Convert.ToInt32(location.Substring(indexPoint+1));
					((AdOdraClass)c).Location = new Point(x, y);
					Trace.WriteLine("Updating location for class " + c.Name + "... done");
				}
			}
		}
		protected void ReadClassImages(Profile profile)
		{
			if( !profile.HasSection("Classes.Images") ) 
				throw new Exception("Unable to find section Classes.Images");
			foreach(AdClass c in AllClasses)
			{
				string fileName = profile.GetValue("Classes.Images", c.Name, null);

				if( fileName !=  null )
				{
					// Image.FromFile resolves a relative name against the config folder set by
					// ReloadConfigFile, and throws if the file is missing or is not an image.
					Image image= Image.FromFile(fileName);
					((AdOdraClass)c).Icon = image;
					Trace.WriteLine("Updating image for class " + c.Name + "... done");
				}
			}
		}
		protected void ReadObjectsImages(Profile profile)
		{
			if( !profile.HasSection("Objects.Images") ) 
				throw new Exception("Unable to find section Objects.Images");
			foreach(AdClass c in AllClasses)
			{
				string fileName = profile.GetValue("Objects.Images", c.Name, null);

				if( fileName !=  null )
				{
					Image image= Image.FromFile(fileName);
					((AdOdraClass)c).IconForObject = image;
					Trace.WriteLine("Updating image for objects's of class: " + c.Name + "... done");
				}
			}
		}
		public Image DefaultIconForObjects
		{
			get{ return null;}
		}
		public Image DefaultIcon
		{
			get{ return null;}
		}
		
		public void ClearUserObjectForLocalAttributeValues()
		{
			foreach(AdItem o in localItems.Values)
				if( o is AdAttributeValue )
					o.UserObject = null;
		}
		public void ClearLocalItems()
		{
			localItems.Clear();
		}
		public void UpdateObjectWithValues(AdObject o)
		{
			//There is no local database.
		}
		/// <summary>
		/// Return number of objects for given class ID.
		/// </summary>
		/// <param name="classUniqueID">class unique id</param>
		/// <returns></returns>
		public int GetNumberOfObjects(AdUniqueID classUniqueID)
		{
			AdClass c = (AdClass)currentVirtualScheme.GetItem(classUniqueID);
			// Queries the class name alone, for example 'Emp;', and counts the IDs that
			// parseResult extracts, so every object of the class is fetched just to be counted.
			string query = c.Name + ";";
			Odra.SBQL.QueryResult.Result result = database.ExecuteQuery(query);			
			System.Collections.IList objectsIDs = new ArrayList();
			parseResult(objectsIDs, result);			
			return objectsIDs.Count;
		}
		public int LocalItemSize
		{
			get{ return localItems.Count; }
		}
		public AdItem GetLocalItem(AdUniqueID ID)
		{
			// Cached objects are checked first; any other ID is looked up in the active scheme's
			// metadata.
			AdItem it = (AdItem)localItems[ID];
			if( it != null ) return it;
			return currentVirtualScheme.GetItem(ID);
		}
		public void ClearUserObjectForLocalObjects()
		{
			foreach(AdItem o in localItems.Values)
				if( o is AdObject )
					o.UserObject = null;
		}

		/// <summary>
		/// visit all objects using particular links
		/// </summary>
		/// <param name="IDs">list of objects' ID's</param>
		/// <param name="Association">association type</param>
		public System.Collections.IList GetObjectsIDs(System.Collections.IList IDs, AdAssociation Association)
		{
			// Same split as in AdOdraObject's constructor, but filtered to a set of source
			// objects. For example, IDs 3 and 5 with 'Emp.worksIn' give '(Emp where (<id
			// attribute>=3 or <id attribute>=5)).worksIn'.
			string SBQLQuery = ((AdOdraAssociation)Association).SbqlDefinition;
			int indexDot = SBQLQuery.IndexOf('.');
			string preDot = SBQLQuery.Substring(0, indexDot);
			string postDot = SBQLQuery.Substring(SBQLQuery.IndexOf('.'), SBQLQuery.Length - indexDot);
			string filter = " where ";
			filter += GetIDsListClause(IDs);
			string query = "(" + preDot + filter + ")" + postDot;
			Odra.SBQL.QueryResult.Result result = database.ExecuteQuery(query);
			System.Collections.IList linkedObjectsIDs = new ArrayList();
			parseResult(linkedObjectsIDs, result);
			return linkedObjectsIDs;
		}
		protected string GetIDsListClause(System.Collections.IList IDs)
		{
			// Builds a parenthesised OR of ID comparisons, with each ID inserted as raw text. An
			// empty list yields '()'.
			string clause = "(";
			int i = 0;
			foreach( AdUniqueID id in IDs )
			{
				if( i > 0 ) clause += " or "; 
				clause += database.UniqueIDAttributeName + "=" + id.StringValue;
				i++;
			}
			clause += ")";
			return clause;
		}
		/// <summary>
		/// Return all objects for given class ID based on particular criterion.
		/// </summary>
		/// <param name="Criterion">criterion associated with particular class</param>
		/// <param name="IDs">list of objects' ID's
		///					if null then not used
		///</param>
		public System.Collections.IList GetObjectsIDs(System.Collections.IList IDs, AdCriterion Criterion)
		{
			string baseQuery = "";
			if( IDs != null )
			{
				baseQuery = " where ";
				baseQuery += GetIDsListClause(IDs);
			}
			if( Criterion is AdCriterionFilter )
			{
				string filter = "";
				string query = "";
				AdUniqueID metaClassID = ((AdCriterionFilter)Criterion).MetaClass;
				AdClass metaClass = (AdClass)((com.mt.AbstractDatabase2.OdraWrapper.VirtualScheme)MetaData).GetItem(metaClassID);
				// Three query shapes, for class Emp: an empty filter gives 'Emp;' or 'Emp where
				// (<ids>);'; with no IDs it gives 'Emp where (age>30);'; with both it gives 'Emp
				// where (<ids>) and (age>30);'. Any criterion that is not an AdCriterionFilter
				// throws.
				filter = ((AdCriterionFilter)Criterion).WhereClause;
				// filter is empty so gives query to get all object of given meta class
				if(  filter == "" ) 
					query = metaClass.Name + baseQuery + ";";
				else if( baseQuery == "" )
					query = metaClass.Name + " where (" + filter + ");";
				else
					query = metaClass.Name + baseQuery + " and (" + filter + ");";
				Odra.SBQL.QueryResult.Result result = database.ExecuteQuery(query);			
				System.Collections.IList objectsIDs = new ArrayList();
				parseResult(objectsIDs, result);			
				return objectsIDs;
			}
			else
				throw new Exception("Unknown AdCriterion class.");
		}
		/// <summary>
		/// Return all objects for given class ID based on particular criterion.
		/// </summary>
		/// <param name="Criterion">criterion associated with particular class</param>
		public System.Collections.IList GetObjectsIDs(AdCriterion Criterion)
		{
			return GetObjectsIDs(null, Criterion);
		}
		public void ClearUserObjectForLocalLinks()
		{
		}
		public System.Collections.IList GetClassesID(AdUniqueID id)
		{
			System.Collections.IList classesID = new ArrayList();
			// Each Odra object maps to a single class, so this list holds exactly one ID.
			classesID.Add(GetClassID(id));
			return classesID;
		}
		public string Name
		{
			get{ return "Odra"; }
		}
		/// <summary>
		/// Get class id for given object id
		/// </summary>
		/// <param name="objectID">object id</param>
		/// <returns>class id</returns>
		public AdUniqueID GetClassID(AdUniqueID objectID)
		{
			// The ID must be numeric, because the store OID is derived from its integer value. The
			// object's stored name is then matched against class names in the active scheme only.
			int id = Convert.ToInt32(objectID.StringValue);
			Odra.Store.OID objectOid = database.CreateOIDBasedOnUniqueID(id);			
			string className = database.dataStore.RetrieveObjectName(objectOid);
			foreach( AdClass o in currentVirtualScheme.Classes )
				if( o.Name == className )
					return o.UniqueID;
			// error - not found
			throw new Exception("Unable to find id class for objectID: " + objectID.ToString());		
		}
		/// <summary>
		/// Retrieve list of labels for given list of objects
		/// </summary>
		/// <returns> list of strings - list of object's labels</returns>
		public System.Collections.IList GetLabels(System.Collections.IList UniqueIDs)
		{
			string labelString = "";
			System.Collections.IList labelsIDs = new ArrayList();
			foreach( AdUniqueID id in UniqueIDs )
			{
				// get label attribute from AdOdraClass
				AdUniqueID metaClassID = GetClassID(id);
				AdClass metaClass = (AdClass)currentVirtualScheme.GetItem(metaClassID);
				AdAttribute label = ((AdOdraClass)metaClass).LabelAttribute;
				// get object with given id
				if( label != null )
				{
					Odra.Store.OID objectOid = database.CreateOIDBasedOnUniqueID(Convert.ToInt32(id.StringValue));					
					System.Collections.IList labels = database.GetObjectAttributeValues(objectOid, label.Name);
					// Takes the first value of the label attribute, so the object must have at
					// least one value for it. Classes with no label attribute get '?'.
					labelString = (string)labels[0];
				}
				else
					labelString = "?";
				// add label to list
				AdOdraLabel newLabel = new AdOdraLabel(id, labelString);
				labelsIDs.Add(newLabel); 
			}
			return labelsIDs;
		}
		public AdObject GetObject(AdUniqueID id)
		{
			// Returns a cached object when present; otherwise it builds one, which runs all
			// attribute reads and association queries in the AdOdraObject constructor.
			AdObject o = (AdObject)GetLocalItem(id);
			if( o != null )		
				return o;
			else
			{
				AdObject newAdObject = new AdOdraObject(this, id);
				// Keyed by the requested ID, so later calls with an equal ID string return this
				// same instance until ClearLocalItems or Open empties the cache.
				localItems.Add(id, newAdObject);
				return newAdObject;
			}
		}
		#endregion Methods from AdWrapper which should be implemented

	}//end of class OdraWrapper
	#endregion OdraWrapper


}//end of namespace
