/*
 * Checks what each query-language construct evaluates to, mostly by sending input lines to
 * Shell.Run and asserting on fragments of the printed text. Lines within one call run in order, so
 * a procedure created on an earlier line can be called by later ones. Two tests work below the
 * shell: one builds a DataStore directly to exercise references and object ids, and the other adds
 * a boolean object to a server's data and meta stores before querying it.
 */
using Odra.Store;
using System.Linq;
using Xunit;

namespace Tests
{
	// Every construct the SBQL grammar builds, evaluated in the shell on the built-in sample database.
	public class OdraSemanticsTests
	{
		[Fact]
		public void UnaryPlusGivesItsNumericOperand()
		{
			// Each result is printed after a "$ " prompt line, so every expected fragment pairs a
			// prompt with its value. The string operand is expected to produce an error message in
			// the output.
			string output = Shell.Run("+5;", "+Department.Established;", "+\"a\";");
			Assert.Contains("$ \n5\n", output);
			Assert.Contains("$ \n2004\n", output);
			Assert.Contains("Operator '+' cannot be applied to a non-numeric operand", output);
		}

		[Fact]
		public void NotEqualComparesLikeEqual()
		{
			string output = Shell.Run("1<>2;", "1<>1.0;", "Person where Name <> \"Nowak\";", "true <> false;");
			// The four results appear in query order: 1<>1.0 gives False, so an integer and a
			// double compare by value; the where yields the single reference -> 5.
			Assert.Contains("$ \nTrue\n\n$ \nFalse\n\n$ \n-> 5\n\n$ \nTrue\n", output);
		}

		[Fact]
		public void UnionIsABagOfBothOperands()
		{
			// Raw output prints stored names as references (-> n), while xml output prints their
			// values, with the person names first and then the department name.
			Assert.Contains("bag {\n -> 6\n -> 9\n -> 2\n}", Shell.Run("Person.Name union Department.Name;"));
			Assert.Contains("<result>\n Kowalski\n Nowak\n Sales\n</result>", Shell.Run("output xml", "Person.Name union Department.Name;"));
		}

		[Fact]
		public void JoinKeepsNamesBoundInTheLeftOperandsClass()
		{
			// Each struct pairs an employee reference with the department reached through its
			// WorksIn; both employees lead to department reference 1.
			Assert.Contains("bag {\n struct {\n  -> 11\n  -> 1\n }\n struct {\n  -> 15\n  -> 1\n }\n}",
				Shell.Run("Employee join WorksIn.Department;"));
		}

		[Fact]
		public void InComparesStoredValuesWithValues()
		{
			string output = Shell.Run("Person where Age in 53;", "Person where Name in \"Nowak\";", "23 in Person.Age;", "Person.Age in 23;",
				"((1 union 2) group as x) in ((2 union 1) group as x);", "((1 union 2) group as x) in ((1 union 3) group as x);");
			// The six results in order show that in accepts a stored value on either side. Grouped
			// bags compare without regard to order: {1,2} is in {2,1}, but not in {1,3}.
			Assert.Contains("$ \n-> 8\n\n$ \n-> 8\n\n$ \nTrue\n\n$ \nFalse\n\n$ \nTrue\n\n$ \nFalse\n", output);
		}

		[Fact]
		public void ProceduresBindTheirParameters()
		{
			string output = Shell.Run(
				"create procedure add(a : Integer; b : Integer) : Integer { return a + b; };", "add(2; 3);", "add(1+1; 2);",
				"create procedure older(a : Integer) : String { return \"\" + (Person where Age > a).Name; };", "older(30);",
				"create procedure p() { return; };", "p();", "1;", "Person where add(Age; 30) > 80;", "add((Person where Name = \"Kowalski\").Age; 1);");
			// add(1+1; 2) gives 4, so arguments are evaluated before they are bound to the
			// parameters.
			Assert.Contains("$ \n5\n\n$ \n4\n", output);
			// stored values are passed by value
			Assert.Contains("$ \n-> 8\n\n$ \n24\n", output);
			// older(30) is expected to print only Nowak, the name of the one person whose Age
			// exceeds 30.
			Assert.Contains("$ \nNowak\n", output);
			// p() prints no value, so the next printed result is the 1 from the query after it.
			Assert.Contains("$ \n1\n", output);
		}

		[Fact]
		public void ProcedureErrorsAreSemanticErrors()
		{
			string output = Shell.Run("create procedure add(a : Integer; b : Integer) : Integer { return a + b; };", "add(\"a\"; 1);",
				"create procedure bad() : Integer { return \"x\"; };", "create procedure q(a : Nothing) { return; };");
			Assert.Contains("Semantic error at line 1, column 1:\nCannot find procedure add(String; Integer)", output);
			// Column 36 is where the return keyword starts in the bad procedure's text, while the
			// failed call to add is reported at column 1, where the call begins.
			Assert.Contains("Semantic error at line 1, column 36:\nReturn value should be of type Integer, not String", output);
			Assert.Contains("Unknown procedure argument type Nothing", output);
		}

		[Fact]
		public void CallsAndLiteralsInsideIndependentSubqueries()
		{
			string output = Shell.Run("create procedure five() : Integer { return 50; };", "Person where Age > five();",
				"Person where Age > (Employee where Salary > 150.5).Age - 1;", "Person where Age > (Employee where true).Salary / 10;");
			// five() returns 50 and the Salary > 150.5 subquery yields one Age, so both queries
			// give -> 8. The third query fails because Employee where true has more than one
			// Salary.
			Assert.Contains("$ \n-> 8\n\n$ \n-> 8\n", output);
			Assert.Contains("Cannot convert a multivalued collection to a single element", output);
		}

		[Fact]
		public void BreakAfterEachPhasePrintsEveryConstruct()
		{
			string[] queries = { "+1 in Person.Age;", "1 + 2.5 <> 3;", "\"x\" + 1 <> \"x1\";", "1; 2;", "Person.Name union Department.Name;",
				"create procedure add(a : Integer; b : Integer) : Integer { 1; return a + b; };", "create procedure p() { return; };" };
			// With each break phase placed in front of every query, no output may contain the word
			// error.
			foreach (string phase in new[] { "parsing", "typechecking", "optimization", "compilation" })
				Assert.DoesNotContain("error", Shell.Run(new[] { "break after " + phase }.Concat(queries).ToArray()));
			string optimized = Shell.Run("break after optimization", "create procedure add(a : Integer; b : Integer) : Integer { 1; return a + b; };",
				"1 + 2.5;", "(2+3)*4;", "2+3*4;");
			Assert.Contains("create procedure add(a : Integer; b : Integer) : Integer { 1; return a + b; };", optimized);
			Assert.Contains("Optimized program:\n1 + 2.5;", optimized);
			Assert.Contains("Optimized program:\n(2 + 3) * 4;", optimized);
			Assert.Contains("Optimized program:\n2 + (3 * 4);", optimized);
		}

		[Fact]
		public void AReferenceFollowsItsNewTargetAndObjectsAreFoundByTheirIds()
		{
			DataStore store = new DataStore(10);
			OID a = store.CreateSpiderObject("A", store.EntryID, DataStore.CREATE_UNDER);
			OID b = store.CreateSpiderObject("B", store.EntryID, DataStore.CREATE_UNDER);
			OID r = store.CreateReferenceObject("R", a, store.EntryID, DataStore.CREATE_UNDER);
			// r is pointed at b before a is deleted, so deleting its first target must leave r
			// pointing at b.
			store.UpdateReferenceObjectValue(r, b);
			store.DeleteObject(a);
			Assert.Equal(b, store.RetrieveReferenceObjectValue(r));
			// The entry's children are b and then r, because a has been removed.
			Assert.Equal(new[] { b, r }, store.RetrieveSpiderObjectValue(store.EntryID));
			// an OID built apart names the same object; deleting the target deletes the reference to it
			Assert.Equal(0, store.FindSpiderObjectChild(store.EntryID, new OID(store, b.ID)));
			store.DeleteObject(new OID(store, b.ID));
			// A count of zero shows that deleting b also removed r.
			Assert.Equal(0, store.CountSpiderObjectChildren(store.EntryID));
		}

		[Fact]
		public void BooleanStoredObjectsDereferenceAndPrint()
		{
			Odra.Odra server = new Odra.Odra();
			// The data store gets a boolean value under object 1, and the metastore gets a
			// matching entry under its object 1 whose integer value is BOOLEAN_TYPE.
			server.datastore.CreateBooleanObject("Open", true, new OID(server.datastore, 1), DataStore.CREATE_UNDER);
			server.metastore.CreateIntegerObject("Open", DataStore.BOOLEAN_TYPE, new OID(server.metastore, 1), DataStore.CREATE_UNDER);
			server.ExecuteQuery("(Department where Open = true).Name;", 0, true);
			server.ExecuteQuery("Department.Open;", 0, true);
			// FlushConsole returns the collected output of both queries; line endings are
			// normalised so that the comparison is the same on every platform.
			Assert.Equal("<result>\n Sales\n</result>\n<result>\n True\n</result>\n", server.FlushConsole().Replace("\r\n", "\n"));
		}
	}
}
