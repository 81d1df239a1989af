using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;

namespace com.mt.AbstractDatabase2.SQLServWrapper
{
	/// <summary>
	/// External representation of database table.
	/// </summary>
	[Serializable]
	public class SSClass : SSItem, AdClass, AdItem
	{
		private String name;
		private AdAttribute[] 	attributes;
		private AdAssociation[]  	associations;
		private String 	description;
		private String keyAttributes; // separated by ;

		/// <summary>
		/// Reads the metadata for a SQLS Class and assigns a unique id to a 
		/// SQLS Class object. 
		/// Performs a SELECT *  and gets the COLUMNS for each method to retrieve names
		/// as well as creating a Reader in order to determine whether the field itself is
		/// key or not. 
		/// </summary>
		///<param name="connection">SqlConnection: obtain connection from open() in wrapper</param>
		///<param name="tableName">String: name of the table that class is representing</param>
		public
		SSClass(
			SqlConnection connection,
			String tableName)
		{
			keyAttributes = "";

			String sqlStatement;

			// Brackets quote the name and any ] inside is doubled, so a table named a]b becomes
			// [a]]b].
			sqlStatement = "SELECT * FROM [" + tableName.Replace("]", "]]") + "]";
			
			ArrayList attributeList = new ArrayList();
			Trace.Indent();

			SqlCommand command 	= new SqlCommand(sqlStatement, connection);
			// KeyInfo is what makes the schema table report key columns; the rows themselves are
			// never read.
			SqlDataReader reader	= command.ExecuteReader(CommandBehavior.KeyInfo);
			DataTable schemaTable = reader.GetSchemaTable();
			
			// the class is known by its table's name, from before its attributes are made
			id = new SSUniqueID(tableName);

			foreach (DataRow row in schemaTable.Rows)
			{
				String attributeName = row["ColumnName"].ToString();
				
				// DataTable column lookups ignore case, so "isKey" reads the IsKey column.
				if ((bool)row["isKey"])
				
					keyAttributes += (keyAttributes == "" ? "" : ";") + "@" +attributeName;
					
				attributeList.Add(new SSAttribute(attributeName, true, UniqueID));

			}

			attributes = new AdAttribute[attributeList.Count];
			
			for (int i = 0; i < attributeList.Count; i++)
				attributes[i] = (AdAttribute)attributeList[i];
			
			name = tableName;
	
			// The reader must be closed before the wrapper builds the next class on the same
			// connection, which allows only one open reader at a time.
			reader.Close();		
			
			Trace.Unindent();
		}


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

		public
		AdAttribute[] Attributes
		{
			get { return attributes; }
		}

		public
		AdAssociation[] Associations
		{
			get { return associations; }
		}

		public
		String Description
		{
			get { return description; }
		}

		public
		Image Icon
		{
			get { return null; }
		}

		public
		Image IconForObject
		{
			get { return null; }
		}

		public
		Point Location
		{
			get { return new Point(0,0); }
		}

		public
		Boolean StoringLocation
		{
			get { return true; }
		}

		public
	  	override
		String ToString()
		{
	    	return Label;
		} 
	};
}
