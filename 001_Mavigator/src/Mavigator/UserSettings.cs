namespace com.mt.Mavigator
{
	/// <summary>
	/// Settings of the user who opened the database.
	/// </summary>
	public class UserSettings
	{
	}
}
