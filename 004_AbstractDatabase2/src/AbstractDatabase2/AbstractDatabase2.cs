using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace com.mt.AbstractDatabase2
{
	/// <summary>
	/// Identifies an object, a class, an attribute or an association of a database.
	/// </summary>
	public interface AdUniqueID
	{
		string StringValue { get; }
	}

	public interface AdItem
	{
		AdUniqueID UniqueID { get; }
		object UserObject { get; set; }
	}

	public interface AdClass : AdItem
	{
		string Name { get; }
		string Label { get; }
		AdAttribute[] Attributes { get; }
		AdAssociation[] Associations { get; }
		Image Icon { get; }
		Image IconForObject { get; }
		Point Location { get; }
	}

	public interface AdAttribute : AdItem
	{
		string Name { get; }
		string Label { get; }
		int TypeI { get; }
	}

	public interface AdAssociation : AdItem
	{
		string Label { get; }
		AdUniqueID Source { get; }
		AdUniqueID Target { get; }
		AdUniqueID ReverseAssociation { get; }
	}

	public interface AdObject : AdItem
	{
		AdUniqueID MetaClassID { get; }
		string Label { get; }
		AdLink[] Links { get; }
		AdAttributeValue[] Values { get; }
	}

	public interface AdAttributeValue : AdItem
	{
		AdUniqueID MetaAttributeID { get; }
		string Value { get; }
	}

	public interface AdLink : AdItem
	{
		AdUniqueID SourceID { get; }
		AdUniqueID TargetID { get; }
		AdUniqueID MetaAssociationID { get; }
	}

	public interface AdLabel
	{
		AdUniqueID Id { get; }
		string Label { get; }
	}

	/// <summary>
	/// A condition that selects objects.
	/// </summary>
	public interface AdCriterion
	{
	}

	/// <summary>
	/// Selects the objects of a class that satisfy a where clause.
	/// </summary>
	public interface AdCriterionFilter : AdCriterion
	{
		string WhereClause { get; }
		AdUniqueID MetaClass { get; }
	}

	/// <summary>
	/// Classes (AdClass) and associations (AdAssociation, both directions) of a database.
	/// </summary>
	public interface AdMetaData
	{
		IList Classes { get; }
		IList Associations { get; }
	}

	/// <summary>
	/// A database that Mavigator navigates.
	/// </summary>
	public interface AdWrapper
	{
		string Name { get; }
		void Open(params object[] par);
		void CleanUp();
		void ReloadConfigFile(string fileName);
		AdMetaData MetaData { get; }
		Hashtable VirtualSchemes { get; }
		com.mt.VirtualScheme.VirtualScheme CurrentScheme { get; }
		AdItem GetLocalItem(AdUniqueID ID);
		int GetNumberOfObjects(AdUniqueID classUniqueID);
		AdObject GetObject(AdUniqueID id);
		IList GetLabels(IList UniqueIDs);
		IList GetObjectsIDs(AdCriterion Criterion);
		IList GetObjectsIDs(IList IDs, AdCriterion Criterion);
		IList GetObjectsIDs(IList IDs, AdAssociation Association);
		AdUniqueID GetClassID(AdUniqueID objectID);
		IList GetClassesID(AdUniqueID id);
		Stream GetUserData(string userLogin, string userPass);
		void SetUserData(string userLogin, string userPass, Stream data, bool createNewUser);
		bool IsUserDataExist(string userLogin, string userPass);
	}
}
