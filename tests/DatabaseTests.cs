/*
 * Tests the Odra example builder and the Odra wrapper on the Northwind files. Each test opens its
 * own wrapper on a fresh layout from Files.NewLayout, so tests do not share scheme, config or
 * user-data state. The checks cover reading the scheme and the config, SBQL queries, filtering and
 * navigating objects, round-tripping user data, parseResult's de-duplication, value equality of
 * SQL Server ids, and the error a config with a missing section raises.
 */
using System;
using System.Collections;
using System.IO;
using com.mt.AbstractDatabase2;
using com.mt.AbstractDatabase2.OdraWrapper;
using com.mt.AbstractDatabase2.SQLServWrapper;
using Odra.MTDatabase;
using Odra.SBQL.QueryResult;
using Xunit;

namespace Tests
{
	// The object database (003) and the Odra wrapper (004) on the shipped Northwind files.
	public class DatabaseTests
	{
		/// <summary>
		/// Opens the database file together with the chosen virtual scheme, then reads the config,
		/// in that order, from the Configs folder of a fresh layout.
		/// </summary>
		private static OdraWrapper OpenNorthwind(string scheme)
		{
			string root = Files.NewLayout();
			OdraWrapper wrapper = new OdraWrapper();
			string configs = Path.Combine(root, "_Data", "Configs");
			wrapper.Open(Path.Combine(configs, "Northwind.odb"), Path.Combine(configs, scheme));
			wrapper.ReloadConfigFile(Path.Combine(configs, "configOdra_Northwind.xml"));
			return wrapper;
		}

		[Fact]
		public void ExampleBuildsSavesLoadsAndQueriesTheDatabase()
		{
			// A GUID-named temp folder keeps parallel or repeated runs apart. The builder writes
			// Northwind.odb and Northwind_Virtual.xml into it.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Northwind.Builder.Main(new[] { folder });

			OdraMTDatabase db = OdraMTDatabase.Load(Path.Combine(folder, "Northwind.odb"));
			Assert.Equal("id", db.UniqueIDAttributeName);
			Result graz = db.ExecuteQuery("(Customer where City = \"Graz\").CompanyName;");
			// Projecting a single customer's attribute yields a reference that must be
			// dereferenced to reach its string value.
			Assert.Equal("Ernst Handel", ((ReferenceResult)graz).Value.DereferenceToResult() is StringResult s ? s.Value : null);
			Result shipped = db.ExecuteQuery("Order where Shipped = true and Freight > 40.0;");
			// Of all orders, exactly two are both shipped and have Freight above 40.0.
			Assert.Equal(2, ((CollectionResult)shipped).CountValues());
			string scheme = File.ReadAllText(Path.Combine(folder, "Northwind_Virtual.xml"));
			Assert.Contains("<SourceSBQLDefinition>Customer.Orders.Order;</SourceSBQLDefinition>", scheme);
			Assert.Contains("<Type>DataStore.BOOLEAN_TYPE</Type>", scheme);
		}

		[Fact]
		public void OpenReadsTheSchemeAndTheConfig()
		{
			OdraWrapper wrapper = OpenNorthwind("Northwind_Virtual.xml");
			Assert.Equal("Northwind - Default Virtual Scheme", wrapper.CurrentScheme.Name);
			// The association count follows AdMetaData, whose list holds both directions of each
			// association.
			Assert.Equal(3, wrapper.MetaData.Classes.Count);
			Assert.Equal(4, wrapper.MetaData.Associations.Count);
			AdClass customer = Mavigator.Class(wrapper, "Customer");
			Assert.Equal(new[] { "CompanyName", "City", "Discount" }, Array.ConvertAll(customer.Attributes, a => a.Name));
			Assert.Equal("Orders", customer.Associations[0].Label);
			Assert.Equal(new System.Drawing.Point(60, 60), customer.Location);
			Assert.NotNull(customer.Icon);
			Assert.NotNull(customer.IconForObject);
			Assert.Equal("CompanyName", ((AdOdraClass)customer).LabelAttribute.Name);
		}

		[Fact]
		public void ObjectsAreFoundFilteredNavigatedAndRead()
		{
			OdraWrapper wrapper = OpenNorthwind("Northwind_Virtual.xml");
			AdClass customer = Mavigator.Class(wrapper, "Customer");
			Assert.Equal(4, wrapper.GetNumberOfObjects(customer.UniqueID));
			// An empty where clause selects every object of the class: all four customers.
			IList all = wrapper.GetObjectsIDs(new AdOdraCriterionFilter("", customer.UniqueID));
			Assert.Equal(4, all.Count);
			// Either condition alone is enough, yet only one customer matches.
			IList graz = wrapper.GetObjectsIDs(new AdOdraCriterionFilter("City = \"Graz\" or Discount > 0.15", customer.UniqueID));
			Assert.Equal(new[] { "Ernst Handel" }, Mavigator.Labels(wrapper, graz));
			// This overload filters only within the given ids, so the single match stays the same
			// object.
			IList within = wrapper.GetObjectsIDs(graz, new AdOdraCriterionFilter("Discount < 0.5", customer.UniqueID));
			Assert.Equal(graz[0], within[0]);

			// Following the customer's first association yields its two orders, and their class is
			// Order by both lookups.
			IList orders = wrapper.GetObjectsIDs(graz, customer.Associations[0]);
			Assert.Equal(new[] { "10250", "10253" }, Mavigator.Labels(wrapper, orders));
			Assert.Equal(Mavigator.Class(wrapper, "Order").UniqueID, wrapper.GetClassID((AdUniqueID)orders[0]));
			Assert.Equal(Mavigator.Class(wrapper, "Order").UniqueID, wrapper.GetClassesID((AdUniqueID)orders[0])[0]);

			AdObject handel = wrapper.GetObject((AdUniqueID)graz[0]);
			Assert.Equal("Ernst Handel", handel.Label);
			Assert.Contains(handel.Values, v => v.Value == "Graz");
			Assert.Equal(2, handel.Links.Length);
			// GetLocalItem returns the very instance GetObject built, not a new copy.
			Assert.Same(handel, wrapper.GetLocalItem(handel.UniqueID));
		}

		[Fact]
		public void TheSecondSchemeNavigatesItsDerivedAssociation()
		{
			OdraWrapper wrapper = OpenNorthwind("NorthwindV2_Virtual.xml");
			AdClass customer = Mavigator.Class(wrapper, "Customer");
			IList handel = wrapper.GetObjectsIDs(new AdOdraCriterionFilter("CompanyName = \"Ernst Handel\"", customer.UniqueID));
			Assert.Equal(new[] { "Leverling" }, Mavigator.Labels(wrapper, wrapper.GetObjectsIDs(handel, customer.Associations[0])));
		}

		[Fact]
		public void UserDataRoundTripsThroughUserDataFolder()
		{
			string root = Files.NewLayout();
			OdraWrapper wrapper = new OdraWrapper();
			// The user does not exist until SetUserData with createNewUser true writes the file
			// Data_<login>.bin under _UserData of the layout root.
			Assert.False(wrapper.IsUserDataExist("ann", ""));
			wrapper.SetUserData("ann", "", new MemoryStream(new byte[] { 1, 2, 3 }), true);
			Assert.True(File.Exists(Path.Combine(root, "_UserData", "Data_ann.bin")));
			Assert.True(wrapper.IsUserDataExist("ann", ""));
			Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)wrapper.GetUserData("ann", "")).ToArray());
		}

		[Fact]
		public void ParseResultTakesObjectsFromBagsBindersStructsAndLinksOnce()
		{
			OdraWrapper wrapper = OpenNorthwind("Northwind_Virtual.xml");
			IList ids = new ArrayList();
			// Customer.Orders yields references to link objects, and parseResult follows each one
			// to its order, giving six distinct objects.
			wrapper.parseResult(ids, wrapper.Database.ExecuteQuery("Customer.Orders;"));
			Assert.Equal(6, ids.Count);
			// The orders bound as o are already in ids, so only the employees grouped as e are
			// new, which raises the count from six to nine.
			wrapper.parseResult(ids, wrapper.Database.ExecuteQuery("(Order as o, Order.HandledBy.Employee group as e);"));
			Assert.Equal(9, ids.Count);
			// Attribute references are not SPIDER_OBJECTs, so parseResult skips them and the count
			// stays at nine.
			wrapper.parseResult(ids, wrapper.Database.ExecuteQuery("Customer.CompanyName;"));
			Assert.Equal(9, ids.Count);
		}

		[Fact]
		public void SqlServerIdsAreEqualByValueAndAssociationsHaveTheirOwn()
		{
			// A new SSUniqueID with the same value must find the Hashtable entry and satisfy
			// Contains, which requires value equality and a matching hash.
			AdUniqueID customers = new SSUniqueID("Customers");
			Hashtable classes = new Hashtable();
			classes[customers] = "Customers";
			Assert.Equal("Customers", classes[new SSUniqueID("Customers")]);
			Assert.True(new ArrayList { customers }.Contains(new SSUniqueID("Customers")));
			// Two associations that share a target and key columns still get distinct ids because
			// their sources differ.
			AdAssociation orders = new SSAssociation(customers, new SSUniqueID("Orders"), "CustomerID", "CustomerID", null, "Orders", "");
			AdAssociation handled = new SSAssociation(new SSUniqueID("Employees"), new SSUniqueID("Orders"), "EmployeeID", "EmployeeID", null, "Orders", "");
			Assert.NotNull(orders.UniqueID);
			Assert.NotEqual(orders.UniqueID, handled.UniqueID);
		}

		[Fact]
		public void MissingConfigSectionIsReported()
		{
			OdraWrapper wrapper = OpenNorthwind("Northwind_Virtual.xml");
			string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			// The config has only an Objects.Labels section, so ReloadConfigFile throws and names
			// the absent Classes.Locations section.
			File.WriteAllText(config, "<profile><section name=\"Objects.Labels\"></section></profile>");
			Exception e = Assert.Throws<Exception>(() => wrapper.ReloadConfigFile(config));
			Assert.Equal("Unable to find section Classes.Locations", e.Message);
		}
	}
}
