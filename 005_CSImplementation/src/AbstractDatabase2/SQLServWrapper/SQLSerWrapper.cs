using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Configuration;
using System.Drawing;

namespace com.mt.AbstractDatabase2.SQLServWrapper
{
	/// <summary>
	/// Represents a sql server database.
	/// </summary>
	public class SQLSerWrapper : AdWrapper
	{
		private SqlConnection activeConnection;
		private IList 	classes;
		private IList 	associations;
		private String 	dbHost;
		private String 	dbName;

		public SQLSerWrapper()
		{}

		public String Name
		{
			get { return "SQLServer"; }
		}

		/// <summary>
		/// Opens a connection and parses the metadata from SQL Server 
		/// database.
		/// </summary>
		/// <param name="dbHost">Name of the host.</param>
		/// <param name="dbName">Name of the database.</param>
		/// <param name="Login">Login name of user.</param>
		/// <param name="Password">Login password.</param>
		public
		void Open(string dbHost, string dbName, string Login, string Password)
		{
			this.dbHost = dbHost;
			this.dbName = dbName;

			// the login and password given, or the Windows account (SSPI) when there is no login
			SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
			connectionString.DataSource = dbHost;
			connectionString.InitialCatalog = dbName;
			if (Login == null || Login == "")
				connectionString.IntegratedSecurity = true;
			else
			{
				connectionString.UserID = Login;
				connectionString.Password = Password;
			}

			Trace.WriteLine("Opening...");
			activeConnection = new SqlConnection(connectionString.ConnectionString);
			activeConnection.Open();
			// ReadMetadata needs the open connection. If it fails, the connection is closed before
			// the original exception is rethrown, so a failed Open leaves activeConnection null.
			try { ReadMetadata(); }
			catch { CleanUp(); throw; }
			Trace.WriteLine(activeConnection.ServerVersion);
			Trace.WriteLine("Opening...done");

		}

		/// <summary>
		/// Opens the database given as host, database name, login and password.
		/// </summary>
		public
		void Open(params Object[] par)
		{
			// Exactly four elements are read. Fewer throw IndexOutOfRangeException, and a
			// non-string element throws InvalidCastException. A null or empty login selects
			// Windows authentication.
			Open((string)par[0], (string)par[1], (string)par[2], (string)par[3]);
		}

		 public
		 void ReloadConfigFile(String fileName)
		{
		}
	
		public
		IList GetClassesID( AdUniqueID id)
		{
			return null;
		}
		/// <summary>
		/// Creates an ADO.NET dataadapter and retrieves the names of tables from 
		/// INFORMATION_SCHEMA
		/// after creating an ADO.NET dataset. After process is completed, it iterates over 
		/// each table in order to retrieve fields for each class object it creates.
		/// </summary>
		private void ReadMetadata()
		{
			if (activeConnection == null)
				throw new Exception("Failed to read metadata. " +
					"Open the db first!");

			SqlDataAdapter dataAdapter = new SqlDataAdapter("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_TYPE", activeConnection);
			DataTable myTable = new DataTable();
			dataAdapter.Fill(myTable);

			classes = new ArrayList();
			String className;
			AdClass classObj;
			foreach (DataRow row in myTable.Rows)
			{
				className=(string) row["TABLE_NAME"];
				// Fill has already finished here, so each SSClass can run its own reader on this
				// connection. SSClass closes that reader before the next table is read.
				classObj = new SSClass(activeConnection, className);
				classes.Add(classObj);
			}
			// This must follow the class loop, because association ends are looked up by name in
			// classes.
			readAssociations();
		}

		/// <summary>
		/// Reads the associations between the classes from the configuration 
		/// section of the database.
		/// </summary>		
		private void readAssociations()
		{
			associations = new ArrayList();
			// If the section is absent, GetConfig gives null and the next line throws.
			IDictionary map = (IDictionary)ConfigurationSettings.GetConfig("SQLServerWrapperGroup/AssociationsSection/Database_" + dbName);
			String stringValue = (String)map["numberOfAssociations"];
			// Convert.ToInt32 of a null string gives 0, so a section without numberOfAssociations
			// yields no associations. A non-numeric value throws FormatException.
			int numberOfAssociations = Convert.ToInt32(stringValue);
			// Keys are numbered from 0: a count of "2" reads association_0_* and association_1_*.
			for (int i = 0; i < numberOfAssociations; i++)
			{
				stringValue = (String)map["association_" + i + "_SourceTable"];
				// The association's ends are looked up by table name; a name with no matching
				// class makes getClassID throw.
				AdUniqueID sourceClassID = getClassID(stringValue);
				stringValue = (String)map["association_" + i + "_TargetTable"];
				AdUniqueID targetClassID = getClassID(stringValue);
				AdAssociation association = new SSAssociation(
				sourceClassID, targetClassID,
				(String)map["association_" + i + "_SourceKey"],
				(String)map["association_" + i + "_TargetKey"],
				null, // reverse association
				(String)map["association_" + i + "_Name"], (String)map["association_" + i + "_Comment"]);
				associations.Add(association);
			}
		}

		private AdUniqueID getClassID(String className)
		{
			// The first class with that name wins.
			foreach (AdClass c in classes)
				if (c.Name.Equals(className))
					return c.UniqueID;
			throw new Exception("Unable to find id for class " + className);
		}
		public Image DefaultIcon
		{
			get { return null; }
		}

		public Image DefaultIconForObjects
		{
			get { return null; }
		}

		public AdMetaData MetaData
		{
			get { return null; }
		}

		public Hashtable VirtualSchemes
		{
			get { return null; }
		}

		public com.mt.VirtualScheme.VirtualScheme CurrentScheme
		{
			get { return null; }
		}

		public
		Int32 LocalItemSize
		{
			get { return -1; }
		}

		public
		void CleanUp()
		{
			// A second call, or one made before Open, does nothing.
			if (activeConnection != null)
			{
				activeConnection.Close();
				activeConnection = null;
			}
		}

		public
		Int32 GetNumberOfObjects(AdUniqueID classUniqueID)
		{
			return -1;
		}

		public
		IList GetAllObjects(AdUniqueID UniqueID,
			Boolean withAttributes,
			Int32 DesirableDeep,
			ref int ReturnedDeep,
			Int32 MaximumNumberOfObjects)
		{
			return null;
		}
		public
		AdObject GetObject(AdUniqueID id)
		{
			return null;
		}

		public
		IList GetLabels(IList UniqueIDs)
		{
			return null;
		}

		public
		IList GetObjectsIDs(AdCriterion Criterion)
		{
			return null;
		}

		public
		IList GetObjectsIDs(IList IDs, AdCriterion Criterion)
		{
			return null;
		}

		public
		AdUniqueID GetClassID(AdUniqueID objectID)
		{
			return null;
		}

		public
		void UpdateObjectWithValues(AdObject o)
		{
		}

		public
		AdItem GetLocalItem(AdUniqueID ID)
		{
			return null;
		}

		public
		IList GetObjectsIDs(IList IDs, AdAssociation Association)
		{
			return null;
		}

		public
		void ClearUserObjectForLocalObjects()
		{
		}

		public
		void ClearUserObjectForLocalLinks()
		{
		}

		public
		void ClearUserObjectForLocalAttributeValues()
		{
		}

		public
		void ClearLocalItems()
		{
		}

		public
		Stream GetUserData(String userLogin, String userPass)
		{
			return null;
		}

		public
		void SetUserData(String userLogin,
						   String userPass,
						   Stream data,
						   Boolean createNewUser)
		{
		}

		public
		Boolean IsUserDataExist(String userLogin, String userPass)
		{
			return false;
		}
	};
}
