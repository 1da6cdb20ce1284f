namespace Cysavan.Net.Data {
	/// <summary>
	/// Cysavan.Net.Data is the namespace implementing classes that manage data access for the grid
	/// user interface control. To a better coupling with the control, the data layer implements a provider model, like ADO.NET
	/// based providers like Odbc, OleDb. To abstract the way the grid manage data, the library provides two interfaces,
	/// IDataAccessor and IDataField. IDataAccessor classes implements the data accessing logic, while
	/// classes implementing IDataField manages the data itself.
	/// </summary>
	class NamespaceDoc {
	}
}
