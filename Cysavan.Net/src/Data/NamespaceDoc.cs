namespace Cysavan.Net.Data
{
	/// <summary>
	///   <para>
	///     Every data-control is built around the use of
	///     <see cref="IDataAccessor" />s.</para>
	/// </summary>
	internal class NamespaceDoc
	{
	}
}
