/*
 * Builds a small three-class database in memory and writes it to disk. Class and Association
 * record each class and association twice: once in the database through AddClass or
 * AddAssociation, and once as an MTClass or MTAssociation wrapper, with classes kept by name in
 * mtClasses. Object later reads a class's attribute list from that wrapper, so a class must be
 * declared before any objects of it. Link adds each link in both directions by name. Main builds
 * the database, saves the .odb file, then writes the virtual scheme file.
 */
using System;
using System.Collections;
using System.IO;
using Odra.MTDatabase;
using Odra.Store;

namespace Northwind
{
	/// <summary>
	/// Builds a small Northwind database with OdraMTDatabase, saves it as Northwind.odb and writes its
	/// default virtual scheme, Northwind_Virtual.xml, into the folder given (the current one by default).
	/// </summary>
	public class Builder
	{
		/// <summary>
		/// mtClasses maps a class name to its MTClass, and Association and Object look classes up
		/// by name, so a second class with the same name would replace the first entry.
		/// </summary>
		private OdraMTDatabase db = new OdraMTDatabase("Northwind", 300, 200);
		private Hashtable mtClasses = new Hashtable();

		private OID Class(string name, params object[] attributes)
		{
			OID id = db.AddClass(name, 0, -1);
			MTClass mtClass = new MTClass(db, id, name, 0, -1);
			mtClasses[name] = mtClass;
			// Arguments come in name/type pairs, such as "City", DataStore.STRING_TYPE. An odd
			// count throws on the last name, and a type that is not a boxed int fails the cast.
			for (int i = 0; i < attributes.Length; i += 2)
			{
				int type = (int)attributes[i + 1];
				new MTAttribute(mtClass, db.AddAttribute(id, type, (string)attributes[i], 1, 1), type, (string)attributes[i], 1, 1);
			}
			return id;
		}

		// An association both ways: the reverse end is the reference object that AddAssociation made under the target.
		private void Association(OID source, OID target, string name, string reverseName)
		{
			OID forward = db.AddAssociation(source, target, name, reverseName, 0, -1, 1, 1);
			// The source's MTClass is found through the name the meta store keeps for it, so the
			// class must have been made by Class.
			new MTAssociation((MTClass)mtClasses[db.metaStore.RetrieveObjectName(source)], forward, target, name, 0, -1);
			// The reverse end is the target's child with the reverse name and REFERENCE_OBJECT
			// type; if none matches, no reverse MTAssociation is made.
			foreach (OID child in db.metaStore.RetrieveSpiderObjectValue(target))
				if (db.metaStore.RetrieveObjectName(child) == reverseName && db.metaStore.RetrieveObjectTypeId(child) == DataStore.REFERENCE_OBJECT)
					new MTAssociation((MTClass)mtClasses[db.metaStore.RetrieveObjectName(target)], child, source, reverseName, 1, 1);
		}

		private OID Object(string className, params string[] values)
		{
			OID id = db.AddObject(className);
			IList attributes = ((MTClass)mtClasses[className]).Attributes;
			// Values match attributes by position in the class's Attributes list. Fewer values
			// than attributes throws, and any extra values are ignored.
			for (int i = 0; i < attributes.Count; i++)
				db.AddAttributeValue(id, ((MTAttribute)attributes[i]).Name, values[i], ((MTAttribute)attributes[i]).type);
			return id;
		}

		private void Link(string name, string reverseName, OID source, OID target)
		{
			db.AddLink(name, source, target);
			db.AddLink(reverseName, target, source);
		}

		public OdraMTDatabase Build()
		{
			OID customer = Class("Customer", "CompanyName", DataStore.STRING_TYPE, "City", DataStore.STRING_TYPE, "Discount", DataStore.REAL_TYPE);
			OID employee = Class("Employee", "LastName", DataStore.STRING_TYPE, "FirstName", DataStore.STRING_TYPE, "Age", DataStore.INTEGER_TYPE);
			OID order = Class("Order", "OrderNo", DataStore.INTEGER_TYPE, "Freight", DataStore.REAL_TYPE, "Shipped", DataStore.BOOLEAN_TYPE);
			Association(customer, order, "Orders", "Customer");
			Association(employee, order, "Handles", "HandledBy");

			OID[] customers = {
				Object("Customer", "Alfreds Futterkiste", "Berlin", "0.1"),
				Object("Customer", "Bon app'", "Marseille", "0.05"),
				Object("Customer", "Ernst Handel", "Graz", "0.2"),
				Object("Customer", "Wolski Zajazd", "Warszawa", "0") };
			OID[] employees = {
				Object("Employee", "Davolio", "Nancy", "48"),
				Object("Employee", "Fuller", "Andrew", "55"),
				Object("Employee", "Leverling", "Janet", "33") };
			string[][] orders = {
				new string[] { "10248", "32.38", "true" }, new string[] { "10249", "11.61", "true" },
				new string[] { "10250", "65.83", "false" }, new string[] { "10251", "41.34", "true" },
				new string[] { "10252", "51.3", "false" }, new string[] { "10253", "58.17", "true" } };
			for (int i = 0; i < orders.Length; i++)
			{
				OID o = Object("Order", orders[i]);
				// Customers are picked by i % 3, so only the first three get orders, two each; for
				// example, i = 4 gives Bon app'. Employees cycle over all three.
				Link("Orders", "Customer", customers[i % 3], o);
				Link("Handles", "HandledBy", employees[i % employees.Length], o);
			}

			db.FillObjectsWithUniqueIDAttribute("id");
			return db;
		}

		public static void Main(string[] args)
		{
			// With no argument the files go to the working directory; GetFullPath only shapes the
			// printed message.
			string folder = args.Length > 0 ? args[0] : ".";
			OdraMTDatabase db = new Builder().Build();
			db.Save(Path.Combine(folder, "Northwind.odb"));
			db.CreateVirtualSchemeFile(Path.Combine(folder, "Northwind_Virtual.xml"));
			Console.WriteLine("Wrote Northwind.odb and Northwind_Virtual.xml to " + Path.GetFullPath(folder));
		}
	}
}
