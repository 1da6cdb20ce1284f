// This comment block is for NDoc.  \-->
///<namespace>
///	<summary>
///		Contains the public types and enumerations used by all grid controls.
///	</summary>
/// <remarks>
/// <p>
///		This namespaces provides all of the infrastructure and gui elements for user input
///		functionality of the controls.
/// </p>
/// </remarks>
// <\--  This comment block is for NDoc.
namespace Cysavan.Wpf.Controls
{
	/// <summary>
	/// Used to document the Cysavan.Wpf.Controls namespace.
	/// </summary>
	class NamespaceDoc
	{
	}
}
