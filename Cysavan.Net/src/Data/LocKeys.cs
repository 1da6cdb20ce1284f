namespace Cysavan.Net.Data
{
	/// <summary>
	///   Keys of the texts <see cref="Loc" /> looks up; N_ keys are parameter names.</summary>
	internal static class LocKeys
	{
		public const string N_DataObject = "dataObject";
	}
}
