namespace Odra.Store
{
	/// <summary>
	/// Kinds of metabase objects, as DataStore.RetrieveObjectTypeId gives them.
	/// </summary>
	public class MetaObjectTypeIds
	{
		/// <summary>
		/// A basic attribute is stored as an IntegerObject holding a TypeDenoterEncoding code,
		/// which is why TYPE_BASIC equals INTEGER_OBJECT.
		/// </summary>
		public const int
			TYPE_BASIC = DataStore.INTEGER_OBJECT,
			TYPE_COMPLEX = DataStore.SPIDER_OBJECT,
			TYPE_REFERENCE = DataStore.REFERENCE_OBJECT,
			TYPE_PROCEDUREDECLARATION = DataStore.PROCEDURE_OBJECT;
	}

	/// <summary>
	/// Type codes that a metabase attribute (TYPE_BASIC object) holds.
	/// </summary>
	public class TypeDenoterEncoding
	{
		public const int
			TYPE_STRING = DataStore.STRING_TYPE,
			TYPE_INTEGER = DataStore.INTEGER_TYPE,
			TYPE_REAL = DataStore.REAL_TYPE,
			TYPE_BINARY = DataStore.BINARY_TYPE,
			TYPE_BOOLEAN = DataStore.BOOLEAN_TYPE;
	}
}
