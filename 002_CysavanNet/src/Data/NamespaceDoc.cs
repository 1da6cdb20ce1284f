namespace Cysavan.Net.Data
{
	///<summary>
	/// This namespace contains types that 
	/// work with data and data fields.
	///</summary>
	internal class NamespaceDoc
	{
	}
}
