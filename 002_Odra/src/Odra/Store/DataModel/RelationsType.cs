namespace Odra.Store.DataModel
{
	/// <summary>
	/// How a new object is related to the one it is created at.
	/// </summary>
	public class RelationsType
	{
		/// <summary>
		/// Same value as DataStore.CREATE_UNDER; being const, callers compile it in.
		/// </summary>
		public const int OneToMany = DataStore.CREATE_UNDER;
	}
}
