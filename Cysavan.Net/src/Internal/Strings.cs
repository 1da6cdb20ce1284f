namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Texts of the internal exceptions; Key_ names are parameter names or messages.
	/// </summary>
	internal static class Strings
	{
		public const string Key_DataAccessor = "dataAccessor";
		public const string Key_Array = "Value should be of the IList type";
	}
}
