/*
 * Builds a small object database from two stores: metaStore holds class, attribute and association
 * definitions, each followed by `$min`/`$max` integer entries, and dataStore holds objects,
 * attribute values and links. Callers define the schema with AddClass, AddAttribute and
 * AddAssociation, then fill data with AddObject, AddAttributeValue and AddLink. MTClass,
 * MTAttribute and MTAssociation mirror that schema in memory and register themselves with their
 * owner when constructed. Queries run through a lexer, parser, type checker, optimizer, code
 * generator and interpreter over both stores. The database can be saved with BinaryFormatter,
 * either whole or as a name plus the two stores, and its in-memory schema can be exported as an
 * XML virtual scheme.
 */
using System;
using System.IO;

using System.Globalization;
using System.Collections;
using System.Text;

using System.Xml;

using AST = Odra.SBQL.AbstractSyntax;
using SA = Odra.SBQL.SyntacticAnalyzer;
using TC = Odra.SBQL.Engine.TypeChecker;
using CG = Odra.SBQL.Engine.CodeGenerator;
using Opt = Odra.SBQL.Engine.Optimizer;
using Itp = Odra.SBQL.Engine.Interpreter;
using Store = Odra.Store;
using StoredObjects = Odra.Store.StoredObjects;
using QRes = Odra.SBQL.QueryResult;


using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Odra.MTDatabase {

  /// <summary>
  /// Serializable so that Save and Load can write and read the whole graph, including the MTClass
  /// list and associationPairs. LoadDataStores restores only the name and the two stores, so the
  /// other fields keep the values the parameterless constructor gives them.
  /// </summary>
  [Serializable()]
  public class OdraMTDatabase {
    public const string belongsToClass = "$class";
    public const string CLASSES = "classes";
    public const string ATTRIBUTES = "attributes";
    public const string ASSOCIATIONS = "associations";

    /// <summary>
    /// metaStore holds schema definitions and dataStore holds instances. Both are public because
    /// ExecuteQuery and outside code pass them on directly.
    /// </summary>
    public Odra.Store.DataStore metaStore;
    public Odra.Store.DataStore dataStore;
    string name;
    /// <summary>
    /// MTClass instances are added here by the MTClass constructor through RegisterMTClass.
    /// CreateVirtualSchemeFile walks them in insertion order.
    /// </summary>
    IList classes;
    /// <summary>
    /// Keys and values are the two reference OIDs that AddAssociation creates in metaStore.
    /// CreateVirtualSchemeFile matches both against the idAssociation of registered MTAssociation
    /// objects.
    /// </summary>
    Hashtable associationPairs; // for each OID of association returns back association OID

    /// <summary>
    /// A null value means unique ids are not defined. FillObjectsWithUniqueIDAttribute sets it
    /// exactly once, and every unique-id getter checks it first.
    /// </summary>
    string uniqueIDAttributeName;
    /// <summary>
    /// Holds the next number to hand out. After filling, it equals the number of complex objects
    /// plus one.
    /// </summary>
    int lastUniqueIDNumber;
    Hashtable fromOIDToUniqueIDValue; // for each OID of a complex object returns unique id value
    Hashtable fromUniqueIDValueToOID; // for each "id" attribute value returns back OID of complex object

    /// <summary>
    /// LoadDataStores uses this constructor. Here classes is null, and associationPairs and both
    /// unique-id maps are left at their default null.
    /// </summary>
    public OdraMTDatabase() {
      metaStore = null;
      dataStore = null;
      name = null;
      classes = null;
      uniqueIDAttributeName = null;
      lastUniqueIDNumber = 0;
    }


    /// <summary>
    /// Only the in-memory MTClass list is emptied. The class definitions already written to
    /// metaStore stay in place.
    /// </summary>
    public void ClearClasses() {
      classes.Clear();
    }

    /// <summary>
    /// The two sizes go straight to the DataStore constructors. Unique ids stay undefined until
    /// FillObjectsWithUniqueIDAttribute is called.
    /// </summary>
    public OdraMTDatabase(string name, int dataSize, int metaSize) {
      metaStore = new Store.DataStore(metaSize);
      dataStore = new Store.DataStore(dataSize);
      this.name = name;
      classes = new ArrayList();
      associationPairs = new Hashtable();
    }

    public bool IsUniqueIDAttributeDefined() {
      return (uniqueIDAttributeName != null);
    }
    public string UniqueIDAttributeName {
      get { return uniqueIDAttributeName; }
    }

    /// <summary>
    /// Scans every child of the object and keeps each one whose stored name matches. A repeated
    /// attribute therefore yields several strings, in the order the store returns the children. An
    /// absent attribute yields an empty list.
    /// </summary>
    public IList GetObjectAttributeValues(Store.OID objectOid, string attributeName) {
      IList ret = new ArrayList();
      string valueAsString;

      Store.OID[] spiderVals = dataStore.RetrieveSpiderObjectValue(objectOid);

      for (int i = 0; i < spiderVals.Length; i++) {
        string attributeNameInDb = dataStore.RetrieveObjectName(spiderVals[i]);
        if (attributeNameInDb == attributeName) {
          valueAsString = GetAnyValueAsString(spiderVals[i]);
          ret.Add(valueAsString);
        } // if
      } // for

      return ret;
    }

    /// <summary>
    /// Only children named after the association are read, and each is read as a reference. The
    /// result holds the numeric ID of each target as a string, for example "17" for a link to slot
    /// 17.
    /// </summary>
    public IList GetObjectLinksIds(Store.OID objectOid, string associationName) {
      Store.OID[] spiderVals = dataStore.RetrieveSpiderObjectValue(objectOid);
      IList linkIds = new ArrayList();

      for (int i = 0; i < spiderVals.Length; i++) {
        string nameAtr = dataStore.RetrieveObjectName(spiderVals[i]);
        if (nameAtr == associationName) { // yes it is an association
          Store.OID refVal = dataStore.RetrieveReferenceObjectValue(spiderVals[i]);
          linkIds.Add(refVal.ID.ToString());
        } // if
      } // for
      return linkIds;
    }

    //---

    public Store.OID CreateOIDBasedOnUniqueID(int uniqueIDValue) {
      // Converts a unique id to a data-store slot index through fromUniqueIDValueToOID and wraps
      // it in a new OID bound to dataStore. A value missing from the map makes the unboxing cast
      // to int throw.
      int id = (int)fromUniqueIDValueToOID[uniqueIDValue];
      Store.OID newOID = new Store.OID(dataStore, id);
      return newOID;
    }
    /// <summary>
    /// Dispatches on the stored type id. Binary content is replaced by a placeholder. Numbers and
    /// booleans go through Convert.ToString, which uses the current culture, so a double 2.5 can
    /// come out as "2,5". Any other kind, such as a complex or reference object, falls to the
    /// default branch and throws.
    /// </summary>
    private string GetAnyValueAsString(Store.OID id) {
      int type = dataStore.RetrieveObjectTypeId(id);
      switch (type) {
        case Store.DataStore.BINARY_OBJECT: {
            return "<Binary>";
          }
        case Store.DataStore.BOOLEAN_OBJECT: {
            bool val = dataStore.RetrieveBooleanObjectValue(id);
            return Convert.ToString(val);
          }
        case Store.DataStore.INTEGER_OBJECT: {
            int val = dataStore.RetrieveIntegerObjectValue(id);
            return Convert.ToString(val);
          }
        case Store.DataStore.DOUBLE_OBJECT: {
            double val = dataStore.RetrieveDoubleObjectValue(id);
            return Convert.ToString(val);
          }
        case Store.DataStore.STRING_OBJECT: {
            string val = dataStore.RetrieveStringObjectValue(id);
            return val; // no conx
          }
        default: {
            throw new Exception("Unknown object type: " + type);
          }
      }
    }

    /// <summary>
    /// Both maps are keyed by the integer slot index (id.ID), not by OID instances. An OID created
    /// separately for the same slot therefore finds the same entry.
    /// </summary>
    public int GetObjectUniqueIDValue(Store.OID id) {
      if (uniqueIDAttributeName == null)
        throw new Exception("Unique ID has not been defined.");
      return (int)fromOIDToUniqueIDValue[id.ID];
    }
    public int GetObjectUniqueIDValue(int oidValue) {
      if (uniqueIDAttributeName == null)
        throw new Exception("Unique ID has not been defined.");
      return (int)fromOIDToUniqueIDValue[oidValue];
    }
    /// <summary>
    /// This is the reverse lookup. It returns the data-store slot index that holds the object
    /// numbered uniqueIDValue.
    /// </summary>
    public int GetObjectOIDId(int uniqueIDValue) {
      if (uniqueIDAttributeName == null)
        throw new Exception("Unique ID has not been defined.");
      return (int)fromUniqueIDValueToOID[uniqueIDValue];
    }

    /// <summary>
    /// Walks every data slot from 1 upward, as every scan in this class does. Each string value is
    /// replaced by a trimmed copy, and the value as it was before trimming is printed.
    /// </summary>
    public void TrimAllValues() {
      for (int i = 1; i < dataStore.Data.Length; i++) {
        if (dataStore.Data[i] is StoredObjects.StringObject) {
          StoredObjects.StringObject so = (StoredObjects.StringObject)dataStore.Data[i];
          string val = so.Value;
          so.Value = so.Value.Trim();
          Console.WriteLine(val);
        }
      } // for
    }

    /// <summary>
    /// Can run only once. Numbering follows slot order starting at 1: if slots 1, 4 and 5 hold
    /// complex objects, they get 1, 2 and 3, and the maps become {1→1, 4→2, 5→3} and {1→1, 2→4,
    /// 3→5}. The integer objects this adds are not complex objects, so the growing scan skips them.
    /// </summary>
    public void FillObjectsWithUniqueIDAttribute(string attributeName) {
      if (uniqueIDAttributeName != null)
        throw new Exception("Unique ID has been defined previously.");
      fromOIDToUniqueIDValue = new Hashtable();
      fromUniqueIDValueToOID = new Hashtable();
      uniqueIDAttributeName = attributeName;
      lastUniqueIDNumber = 1;

      // add attribute to all objects
      for (int i = 1; i < dataStore.Data.Length; i++) {
        // The number is passed as text because AddAttributeValue takes a string. It is parsed back
        // with Convert.ToInt32 under INTEGER_TYPE.
        if (dataStore.Data[i] is StoredObjects.ComplexObject) {
          Store.OID idObject = new Store.OID(dataStore, i);
          this.AddAttributeValue(idObject, uniqueIDAttributeName,
            lastUniqueIDNumber.ToString(), Store.DataStore.INTEGER_TYPE);
          fromOIDToUniqueIDValue.Add(idObject.ID, lastUniqueIDNumber);
          fromUniqueIDValueToOID.Add(lastUniqueIDNumber, idObject.ID);
          lastUniqueIDNumber++;
        } // if
      } // for

      // add definition of the attribute (for each class)
      for (int i = 1; i < metaStore.Data.Length; i++) {
        // Every complex object in metaStore gets an integer attribute definition with min 0 and
        // max -1. The values are stored exactly as AddAttribute writes them.
        if (metaStore.Data[i] is StoredObjects.ComplexObject) {
          Store.OID idObject = new Store.OID(metaStore, i);
          this.AddAttribute(idObject, Store.DataStore.INTEGER_TYPE, uniqueIDAttributeName, 0, -1);
        } // if
      } // for
    }

    //---

    public string Version {
      // Reports the version of the assembly that contains this class, not a version stored in the
      // database.
      get { return typeof(OdraMTDatabase).Assembly.GetName().Version.ToString(); }
    }

    /// <summary>
    /// The MTClass constructor already calls this, so calling it again for the same class adds a
    /// duplicate entry.
    /// </summary>
    public void RegisterMTClass(MTClass aClass) {
      classes.Add(aClass);
    }
    public IList Classes {
      get { return classes; }
    }
    public string Name {
      get { return name; }
      set { name = value; }
    }

    //---

    public Store.OID AddClass(string name, int cardMin, int cardMax) {
      // The `$min` and `$max` entries are created as siblings of the class under the store entry,
      // not as its children. Nothing in these calls ties them to the class except that they are
      // created right after it.
      Store.OID ret = this.metaStore.CreateSpiderObject(name, this.metaStore.EntryID, Store.DataStore.HAS_ATTRIBUTE_KIND);
      this.metaStore.CreateIntegerObject("$min", cardMin, this.metaStore.EntryID, Store.DataStore.HAS_ATTRIBUTE_KIND);
      this.metaStore.CreateIntegerObject("$max", cardMax, this.metaStore.EntryID, Store.DataStore.HAS_ATTRIBUTE_KIND);
      return ret;
    }
    //--
    public Store.OID AddAttribute(Store.OID idClass, int dataType, string name, int cardMin, int cardMax) {
      // The attribute's data-type code is stored as an integer value named after the attribute,
      // inside the class. Its cardinality pair is added to the class right after it.
      Store.OID ret = this.metaStore.CreateIntegerObject(name, dataType, idClass, Store.DataStore.HAS_ATTRIBUTE_KIND); // type
      this.metaStore.CreateIntegerObject("$min", cardMin, idClass, Store.DataStore.HAS_ATTRIBUTE_KIND);
      this.metaStore.CreateIntegerObject("$max", cardMax, idClass, Store.DataStore.HAS_ATTRIBUTE_KIND);
      return ret;
    }
    //--
    public Store.OID AddAssociation(Store.OID idSourceClass, Store.OID idTargetClass, string sourceName, string targetName,
      int sourceCardMin, int sourceCardMax, int targetCardMin, int targetCardMax) {
      // Creates two reference objects, each followed by its own cardinality pair. The forward one
      // lives in the source class and points to the target; the reverse one lives in the target
      // and points back. Only the forward OID is returned.
      Store.OID ret = this.metaStore.CreateReferenceObject(sourceName, idTargetClass, idSourceClass, Store.DataStore.HAS_ATTRIBUTE_KIND);
      this.metaStore.CreateIntegerObject("$min", sourceCardMin, idSourceClass, Store.DataStore.HAS_ATTRIBUTE_KIND);
      this.metaStore.CreateIntegerObject("$max", sourceCardMax, idSourceClass, Store.DataStore.HAS_ATTRIBUTE_KIND);
      Store.OID retReverse = this.metaStore.CreateReferenceObject(targetName, idSourceClass, idTargetClass, Store.DataStore.HAS_ATTRIBUTE_KIND);
      this.metaStore.CreateIntegerObject("$min", targetCardMin, idTargetClass, Store.DataStore.HAS_ATTRIBUTE_KIND);
      this.metaStore.CreateIntegerObject("$max", targetCardMax, idTargetClass, Store.DataStore.HAS_ATTRIBUTE_KIND);
      // Hashtable.Add throws if this forward OID is already a key.
      associationPairs.Add(ret, retReverse);
      return ret;
    }

    //----------------------------------------------------------------
    //--
    public Store.OID AddObject(string name) {
      // Creates a top-level object directly under the data-store entry. Its OID becomes the parent
      // for AddAttributeValue and AddLink.
      Store.OID ret = this.dataStore.CreateSpiderObject(name, this.dataStore.EntryID, Store.DataStore.HAS_ATTRIBUTE_KIND);
      return ret;
    }
    //--
    public Store.OID AddAttributeValue(Store.OID idObject, string name, string atrValue, int type) {
      Store.OID ret = null;
      // Trimming happens before parsing, so " 42 " is stored as the integer 42 and " abc " as
      // "abc".
      atrValue = atrValue.Trim();
      if (type == Store.DataStore.STRING_TYPE) {
        ret = this.dataStore.CreateStringObject(name, atrValue, idObject, Store.DataStore.HAS_ATTRIBUTE_KIND); // type
      } else if (type == Store.DataStore.INTEGER_TYPE) {
        // Convert.ToInt32 throws FormatException on text that is not an integer and
        // OverflowException outside the Int32 range.
        ret = this.dataStore.CreateIntegerObject(name, Convert.ToInt32(atrValue), idObject, Store.DataStore.HAS_ATTRIBUTE_KIND); // type
      } else if (type == Store.DataStore.REAL_TYPE) {
        // Parsing uses a fixed "." decimal separator and NumberStyles.Any, so "3.5" becomes 3.5
        // whatever the current culture is. Because group separators are allowed, "1,234.5" becomes
        // 1234.5.
        NumberFormatInfo nfi = new NumberFormatInfo();
        nfi.NumberDecimalSeparator = ".";
        double tmpDouble = double.Parse(atrValue, NumberStyles.Any, nfi);
        ret = this.dataStore.CreateDoubleObject(name, tmpDouble, idObject, Store.DataStore.HAS_ATTRIBUTE_KIND); // type
      } else if (type == Store.DataStore.BOOLEAN_TYPE) {
        // Convert.ToBoolean accepts "true" or "false" in any letter case. Any other text throws
        // FormatException.
        ret = this.dataStore.CreateBooleanObject(name, Convert.ToBoolean(atrValue), idObject, Store.DataStore.HAS_ATTRIBUTE_KIND); // type
      } else {
        // Only string, integer, real and boolean values can be stored. Any other code, BINARY_TYPE
        // included, ends here.
        throw new Exception("Unknown attribute type = " + Convert.ToString(type));
      }
      return ret;
    }
    //--
    public Store.OID AddLink(string name, Store.OID idSourceObject, Store.OID idTargetObject) {
      // The link is stored as a reference child of the source object, named after the association.
      // GetObjectLinksIds reads it back by that name.
      Store.OID ret = this.dataStore.CreateReferenceObject(name, idTargetObject, idSourceObject, Store.DataStore.HAS_ATTRIBUTE_KIND); // type
      return ret;
    }
    //--


    //---
    public static OdraMTDatabase Load(FileStream stream) {
      // Restores a whole OdraMTDatabase as written by Save, including the class list, association
      // pairs and unique-id state.
      IFormatter formatter = new BinaryFormatter();
      OdraMTDatabase mtdb = (OdraMTDatabase)formatter.Deserialize(stream);
      return mtdb;
    }
    //---
    public static OdraMTDatabase Load(string fileName) {
      using FileStream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
      OdraMTDatabase ret = Load(s);
      s.Close();
      return ret;
    }
    //--
    public static OdraMTDatabase LoadDataStores(FileStream stream) {
      // Deserializes in the same order SaveDataStores writes: name, then dataStore, then
      // metaStore. Changing either side alone breaks loading.
      OdraMTDatabase ret = new OdraMTDatabase();
      IFormatter formatter = new BinaryFormatter();
      string dbName = (string)formatter.Deserialize(stream);
      Store.DataStore ds = (Store.DataStore)formatter.Deserialize(stream);
      Store.DataStore ms = (Store.DataStore)formatter.Deserialize(stream);
      ret.dataStore = ds;
      ret.metaStore = ms;
      ret.Name = dbName;
      return ret;
    }
    //---
    public static OdraMTDatabase LoadDataStores(string fileName) {
      using FileStream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
      OdraMTDatabase ret = LoadDataStores(s);
      s.Close();
      return ret;
    }
    //--
    public void Save(FileStream stream) {
      IFormatter formatter = new BinaryFormatter();
      formatter.Serialize(stream, this);
    }
    //--
    public void Save(string fileName) {
      using FileStream s = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
      Save(s);
      s.Close();
    }
    //--
    public void SaveDataStores(FileStream stream) {
      IFormatter formatter = new BinaryFormatter();
      // Writes only the name and the two stores. The MTClass list, association pairs and unique-id
      // maps are not written.
      formatter.Serialize(stream, this.name);
      formatter.Serialize(stream, this.dataStore);
      formatter.Serialize(stream, this.metaStore);
    }
    //--
    public void SaveDataStores(string fileName) {
      using FileStream s = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
      SaveDataStores(s);
      s.Close();
    }

    //-----------------------------------------------------------------
    public QRes.Result ExecuteQuery(string query) {
      // Parses the query text into a tree. The type checker, optimizer, code generator and
      // interpreter then visit that same tree in this order. Only the type checker and interpreter
      // receive stores; the interpreter gets both.
      SA.Lexer lexer = new SA.Lexer(new StringReader(query));
      SA.Parser parser = new SA.Parser(lexer);
      AST.AbstractSyntaxTree ast = (AST.AbstractSyntaxTree)parser.parse().Value;
      ast.Accept(new TC.SBQLTypeChecker(this.metaStore), null); // typeChecker
      ast.Accept(new Opt.SBQLOptimizer(), null);
      ast.Accept(new CG.SBQLCodeGenerator(), null);
      Itp.SBQLInterpreter i = new Itp.SBQLInterpreter(this.dataStore, this.metaStore);
      ast.Accept(i, null);
      // The interpreter leaves results on its Qres stack. The top entry is popped and returned as
      // the query result.
      QRes.Result ret = i.Qres.Pop();
      return ret;
    }

    //-----------------------------------------------------------------
    public void CreateVirtualSchemeFile(string fileName) {
      // Maps each registered MTAssociation's idAssociation to the object itself. It is filled
      // while classes are written and used afterwards to resolve associationPairs.
      Hashtable associations = new Hashtable();

      // Non-ASCII characters in class or attribute names cannot be written as-is with this ASCII
      // encoding.
      Encoding encoding = Encoding.ASCII;
      using XmlTextWriter w = new XmlTextWriter(fileName, encoding);
      w.Formatting = Formatting.Indented;
      w.WriteStartElement("VirtualScheme");
      w.WriteComment("Virtual Scheme Definition file");
      w.WriteComment("Generator: OdraMtDatabase V" + typeof(OdraMTDatabase).Assembly.GetName().Version.ToString());
      w.WriteComment("Generated on: " + DateTime.Now.ToString());

      w.WriteComment("Scheme properties");
      w.WriteStartElement("Name");
      w.WriteString(Name + " - Default Virtual Scheme");
      w.WriteEndElement();
      w.WriteStartElement("Description");
      w.WriteString("Description of the " + Name + " - Default Virtual Scheme");
      w.WriteEndElement();

      w.WriteComment("Classes definition");
      // One Class element is written per registered MTClass, in registration order. Each
      // attribute's SBQLDefinition is simply its own name.
      foreach (MTClass mtClass in classes) {
        w.WriteStartElement("Class");
        w.WriteStartElement("Name");
        w.WriteString(mtClass.Name);
        w.WriteEndElement();
        // attributes
        foreach (MTAttribute mtAtr in mtClass.Attributes) {
          w.WriteStartElement("Attribute");
          w.WriteStartElement("Name");
          w.WriteString(mtAtr.Name);
          w.WriteEndElement();
          w.WriteStartElement("Type");
          w.WriteString(mtAtr.TypeAsString);
          w.WriteEndElement();
          w.WriteStartElement("SBQLDefinition");
          w.WriteString(mtAtr.Name);
          w.WriteEndElement();
          w.WriteEndElement();
        } // mtAtr
        // associations
        foreach (MTAssociation mtAss in mtClass.Associations) {
          // Hashtable.Add throws if two registered associations share an idAssociation.
          associations.Add(mtAss.idAssociation, mtAss);
        } // mtAss
        w.WriteEndElement();
      } // mtClass

      w.WriteComment("Associations definition");
      // For each forward OID, the matching MTAssociation supplies Name and SourceClassName, and
      // the reverse one supplies ReverseName and TargetClassName. For Person.worksIn with reverse
      // Dept.employs, the definitions are "Person.worksIn.Dept;" and "Dept.employs.Person;". Both
      // ends must be registered, or the lookup returns null and the member access throws.
      foreach (Store.OID fromAss in associationPairs.Keys) {
        MTAssociation mtAss1 = (MTAssociation)associations[fromAss];
        MTAssociation mtAss2 = (MTAssociation)associations[associationPairs[fromAss]];
        w.WriteStartElement("Association");
        w.WriteStartElement("Name");
        w.WriteString(mtAss1.Name);
        w.WriteEndElement();
        w.WriteStartElement("ReverseName");
        w.WriteString(mtAss2.Name);
        w.WriteEndElement();
        w.WriteStartElement("SourceClassName");
        w.WriteString(mtAss1.theClass.Name);
        w.WriteEndElement();
        w.WriteStartElement("TargetClassName");
        w.WriteString(mtAss2.theClass.Name);
        w.WriteEndElement();
        w.WriteStartElement("SourceSBQLDefinition");
        w.WriteString(mtAss1.theClass.Name + "." + mtAss1.Name + "." + mtAss2.theClass.Name + ";");
        w.WriteEndElement();
        w.WriteStartElement("TargetSBQLDefinition");
        w.WriteString(mtAss2.theClass.Name + "." + mtAss2.Name + "." + mtAss1.theClass.Name + ";");
        w.WriteEndElement();
        w.WriteEndElement();
      }
      // Closes the VirtualScheme root element opened at the start.
      w.WriteEndElement();

      w.Close();
    }
  }

  //---------------------------------------------------------------------

  [Serializable()]
  public class MTClass {
    /// <summary>
    /// db is the owning database. idClass is the metaStore OID that AddClass returns.
    /// </summary>
    public OdraMTDatabase db;
    public Store.OID idClass;
    public string Name;
    public int CardMin;
    public int CardMax;

    IList attributes;
    IList associations;

    /// <summary>
    /// Construction alone adds the class to db.Classes; no separate registration call is needed.
    /// </summary>
    public MTClass(OdraMTDatabase db, Store.OID idClass,
                    string Name, int CardMin, int CardMax) {
      this.db = db;
      this.idClass = idClass;
      this.Name = Name;
      this.CardMin = CardMin;
      this.CardMax = CardMax;
      attributes = new ArrayList();
      associations = new ArrayList();
      db.RegisterMTClass(this);
    }

    public void RegisterAttribute(MTAttribute atr) {
      attributes.Add(atr);
    }

    public void RegisterAssociation(MTAssociation asoc) {
      associations.Add(asoc);
    }
    public IList Attributes {
      get { return attributes; }
    }
    public IList Associations {
      get { return associations; }
    }

    public override string ToString() {
      return Name;
    }
  }

  //----------------------------------------------------

  [Serializable()]
  public class MTAttribute {
    public MTClass theClass;
    public Store.OID idAttribute;
    public string Name;
    public int CardMin;
    public int CardMax;

    public int type;
    /// <summary>
    /// These static tables are shared by all attributes and are filled once by the static
    /// constructor. They translate between type codes and their printed names.
    /// </summary>
    public static Hashtable Types_NameToValue;
    public static Hashtable Types_ValueToName;

    /// <summary>
    /// Registers five type codes in both directions. Any other code has no name.
    /// </summary>
    static private void InitializeTypes() {
      Types_NameToValue.Add("DataStore.STRING_TYPE", Store.DataStore.STRING_TYPE);
      Types_ValueToName.Add(Store.DataStore.STRING_TYPE, "DataStore.STRING_TYPE");
      Types_NameToValue.Add("DataStore.REAL_TYPE", Store.DataStore.REAL_TYPE);
      Types_ValueToName.Add(Store.DataStore.REAL_TYPE, "DataStore.REAL_TYPE");
      Types_NameToValue.Add("DataStore.BINARY_TYPE", Store.DataStore.BINARY_TYPE);
      Types_ValueToName.Add(Store.DataStore.BINARY_TYPE, "DataStore.BINARY_TYPE");
      Types_NameToValue.Add("DataStore.BOOLEAN_TYPE", Store.DataStore.BOOLEAN_TYPE);
      Types_ValueToName.Add(Store.DataStore.BOOLEAN_TYPE, "DataStore.BOOLEAN_TYPE");
      Types_NameToValue.Add("DataStore.INTEGER_TYPE", Store.DataStore.INTEGER_TYPE);
      Types_ValueToName.Add(Store.DataStore.INTEGER_TYPE, "DataStore.INTEGER_TYPE");
    }

    static MTAttribute() {
      Types_NameToValue = new Hashtable();
      Types_ValueToName = new Hashtable();
      InitializeTypes();
    }

    /// <summary>
    /// Construction adds the attribute to theClass.Attributes, which is what
    /// CreateVirtualSchemeFile writes out.
    /// </summary>
    public MTAttribute(MTClass theClass, Store.OID idAttribute,
      int type,
      string Name, int CardMin, int CardMax) {
      this.theClass = theClass;
      this.idAttribute = idAttribute;
      this.Name = Name;
      this.CardMin = CardMin;
      this.CardMax = CardMax;
      this.type = type;
      theClass.RegisterAttribute(this);
    }

    public string TypeAsString {
      get {
        // Returns a name such as "DataStore.INTEGER_TYPE", or null for a code not registered in
        // InitializeTypes.
        return (string)Types_ValueToName[type];
      }
    }
  }

  //------------------------------------------

  [Serializable()]
  public class MTAssociation {
    /// <summary>
    /// idAssociation must equal one of the two OIDs returned by or recorded in AddAssociation;
    /// CreateVirtualSchemeFile pairs associations through it.
    /// </summary>
    public MTClass theClass;
    public Store.OID idAssociation;
    public Store.OID idTargetClass;
    public string Name;
    public int CardMin;
    public int CardMax;

    /// <summary>
    /// Construction adds the association to theClass.Associations.
    /// </summary>
    public MTAssociation(MTClass theClass, Store.OID idAssociation,
                          Store.OID idTargetClass, string Name, int CardMin, int CardMax) {
      this.theClass = theClass;
      this.idAssociation = idAssociation;
      this.idTargetClass = idTargetClass;
      this.Name = Name;
      this.CardMin = CardMin;
      this.CardMax = CardMax;
      theClass.RegisterAssociation(this);
    }
  }

} // namespace
