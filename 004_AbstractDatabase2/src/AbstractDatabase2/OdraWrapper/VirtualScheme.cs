/*
 * Loads a virtual scheme definition from an XML file into class, attribute and association
 * objects, each registered by unique ID. The constructor calls ReadMetaData, which walks the XML
 * with a stack of open container elements so each text value is applied according to its enclosing
 * element. Attributes and association pairs are built when their closing tag is reached. A static
 * two-way table maps the type names used in the file to DataStore type values.
 */
namespace com.mt.AbstractDatabase2.OdraWrapper
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Xml;

	using com.mt.VirtualScheme;
	using com.mt.AbstractDatabase2;

	public class VirtualScheme : com.mt.VirtualScheme.VirtualScheme, AdMetaData
	{
		private string fileName;
		private IList classes;
		private IList associations;
		/// <summary>
		/// Every class, attribute and association read from the file, keyed by its UniqueID;
		/// GetItem reads from it.
		/// </summary>
		private Hashtable fromUniqueIDToItem;
		public static Hashtable Types_NameToValue;
		public static Hashtable Types_ValueToName;
		/// <summary>
		/// The whole file is parsed during construction, so a missing file or an unrecognized
		/// definition makes the constructor throw.
		/// </summary>
		public VirtualScheme(string fileName)
		{
			this.classes = new System.Collections.ArrayList();
			this.associations = new System.Collections.ArrayList();
			this.fromUniqueIDToItem = new Hashtable();
			this.fileName = fileName;
			this.ReadMetaData(fileName);
		}

		static VirtualScheme()
		{
			VirtualScheme.Types_NameToValue = new Hashtable();
			VirtualScheme.Types_ValueToName = new Hashtable();
			VirtualScheme.InitializeTypes();
		}

		static void InitializeTypes()
		{
			// Clearing first keeps a repeat call from failing on Hashtable.Add, which throws on a
			// key already present.
			VirtualScheme.Types_NameToValue.Clear(); VirtualScheme.Types_ValueToName.Clear();
			VirtualScheme.Types_NameToValue.Add("DataStore.STRING_TYPE", Odra.Store.DataStore.STRING_TYPE);
			VirtualScheme.Types_ValueToName.Add(Odra.Store.DataStore.STRING_TYPE, "DataStore.STRING_TYPE");
			VirtualScheme.Types_NameToValue.Add("DataStore.REAL_TYPE", Odra.Store.DataStore.REAL_TYPE);
			VirtualScheme.Types_ValueToName.Add(Odra.Store.DataStore.REAL_TYPE, "DataStore.REAL_TYPE");
			VirtualScheme.Types_NameToValue.Add("DataStore.BINARY_TYPE", Odra.Store.DataStore.BINARY_TYPE);
			VirtualScheme.Types_ValueToName.Add(Odra.Store.DataStore.BINARY_TYPE, "DataStore.BINARY_TYPE");
			VirtualScheme.Types_NameToValue.Add("DataStore.BOOLEAN_TYPE", Odra.Store.DataStore.BOOLEAN_TYPE);
			VirtualScheme.Types_ValueToName.Add(Odra.Store.DataStore.BOOLEAN_TYPE, "DataStore.BOOLEAN_TYPE");
			VirtualScheme.Types_NameToValue.Add("DataStore.INTEGER_TYPE", Odra.Store.DataStore.INTEGER_TYPE);
			VirtualScheme.Types_ValueToName.Add(Odra.Store.DataStore.INTEGER_TYPE, "DataStore.INTEGER_TYPE");
		}

		public AdItem GetItem(AdUniqueID id)
		{
			// The Hashtable indexer yields null for an ID that was never registered.
			return (AdItem)this.fromUniqueIDToItem[id];
		}
		void ReadMetaData(string fileName)
		{
			// These values are not reset between elements, so a child element left out of an
			// attribute or association keeps the value from the previous one.
			string readerValue = "";
			string name = "";
			string description = "";
			string className = "";
			string attributeName = "";
			string reverseAssociationName = "";
			string type = "";
			string sbqlDefinition = "";
			string sourceClassName = "";
			string targetClassName = "";
			string sourceSbqlDefinition = "";
			string targetSbqlDefinition = "";
			int typeValue = 0;
			AdOdraClass tempClass = null;
			// Holds the open container elements (scheme, class, attribute, association). Leaf tags
			// are not pushed, so the top tells which container a text value belongs to.
			Stack parentNodes = new Stack();
			// Resolves the source and target class names of associations, so a class must be named
			// in the file before any association that refers to it.
			Hashtable fromNameToClass = new Hashtable();
			string parentNodeTop = null;
			using FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			using XmlTextReader xmlReader = new XmlTextReader(fileStream, XmlNodeType.Element, null);
			while (xmlReader.Read())
			{
				switch (xmlReader.NodeType)
				{
					case XmlNodeType.Element:
						// Remembered so the following Text node knows which tag its value belongs
						// to.
						readerValue = xmlReader.Name;
						switch (readerValue)
						{
							case xmlTagVirtualScheme: parentNodes.Push(readerValue); break;
							case xmlTagName: break;
							case xmlTagDescription: break;
							case xmlTagClass: parentNodes.Push(readerValue); break;
							case xmlTagAttribute: parentNodes.Push(readerValue); break;
							case xmlTagAssociation: parentNodes.Push(readerValue); break;
							case xmlTagType: break;
							case xmlTagSBQLDefinition: break;
							case xmlTagReverseName: break;
							case xmlTagSourceClassName: break;
							case xmlTagTargetClassName: break;
							case xmlTagSourceSBQLDefinition: break;
							case xmlTagTargetSBQLDefinition: break;
							default: throw new Exception("Unrecognized Tag in XML Virtual Scheme file definition: " + readerValue);
						}
						break;
					case XmlNodeType.Text:
						description = xmlReader.Value;
						if (parentNodes.Count > 0)
							parentNodeTop = (string)parentNodes.Peek();
						else
							parentNodeTop = null;

						switch (readerValue)
						{
							case xmlTagName:
								name = description;
								// A Name directly under a class creates the class at once and
								// makes it tempClass, the owner of the attributes that follow. A
								// second class with the same name throws on fromNameToClass.Add.
								// Under an attribute or association, the name is only kept until
								// the closing tag.
								if (parentNodeTop == xmlTagVirtualScheme) base.name = name;
								else
									if (parentNodeTop == xmlTagClass)
									{
										className = name;
										tempClass = new AdOdraClass(className);
										classes.Add(tempClass);
										fromUniqueIDToItem.Add(tempClass.UniqueID, tempClass);
										fromNameToClass.Add(className, tempClass);
									}
								break;
							case xmlTagDescription:
								if (parentNodeTop == xmlTagVirtualScheme) base.description = description;
								break;
							case xmlTagType:
								// A type name missing from Types_NameToValue gives null, and the
								// unboxing cast then throws.
								typeValue = (int)VirtualScheme.Types_NameToValue[description];
								break;
							case xmlTagSBQLDefinition:
								sbqlDefinition = description;
								break;
							case xmlTagSourceClassName:
								sourceClassName = description;
								break;
							case xmlTagTargetClassName:
								targetClassName = description;
								break;
							case xmlTagReverseName:
								reverseAssociationName = description;
								break;
							case xmlTagSourceSBQLDefinition:
								sourceSbqlDefinition = description;
								break;
							case xmlTagTargetSBQLDefinition:
								targetSbqlDefinition = description;
								break;
						} // string switch
						break;
					case XmlNodeType.EndElement:
						switch (xmlReader.Name)
						{
							case xmlTagClass: readerValue = (string)parentNodes.Pop(); break;
							case xmlTagAttribute:
								readerValue = (string)parentNodes.Pop();
								// Needs tempClass, so an attribute must come after its class's
								// Name element.
								AdOdraAttribute attribute = new AdOdraAttribute(tempClass.UniqueID, name, typeValue, sbqlDefinition);
								tempClass.AddAttribute(attribute);
								fromUniqueIDToItem.Add(attribute.UniqueID, attribute);
								break;
							case xmlTagAssociation:
								readerValue = (string)parentNodes.Pop();
								// An unknown class name yields null here, and the UniqueID access
								// below throws.
								AdOdraClass sourceClass = (AdOdraClass)fromNameToClass[sourceClassName];
								AdOdraClass targetClass = (AdOdraClass)fromNameToClass[targetClassName];
								// The forward association starts with no reverse because the
								// reverse's UniqueID exists only after it is built; it is linked
								// in afterwards through ReverseAssociation. Both directions go
								// into associations, so three association elements give
								// NumberOfAssociations of 6.
								AdOdraAssociation association = new AdOdraAssociation(name, sourceClass.UniqueID, targetClass.UniqueID, null, sourceSbqlDefinition);
								sourceClass.AddAssociation(association);
								associations.Add(association);
								fromUniqueIDToItem.Add(association.UniqueID, association);
								AdOdraAssociation reverse = new AdOdraAssociation(reverseAssociationName, targetClass.UniqueID, sourceClass.UniqueID, association.UniqueID, targetSbqlDefinition);
								targetClass.AddAssociation(reverse);
								associations.Add(reverse);
								fromUniqueIDToItem.Add(reverse.UniqueID, reverse);
								association.ReverseAssociation = reverse.UniqueID;
								break;
							case xmlTagVirtualScheme: readerValue = (string)parentNodes.Pop(); break;
						} // switch
						break;
				} // switch
			}
			xmlReader.Close();
			fileStream.Close();
		}

		public IList Classes { get { return this.classes; } }

		public int NumberOfClasses { get { return this.classes.Count; } }

		public IList Associations { get { return this.associations; } }

		public int NumberOfAssociations { get { return this.associations.Count; } }
	}
}
