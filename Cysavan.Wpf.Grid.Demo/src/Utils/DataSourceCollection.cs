using System.Collections;
using System.ComponentModel;

namespace Cysavan.Wpf.Grid.Demo.Utils
{
	/// <summary>
	/// Allows a single grid to display more than one list.
	/// </summary>
	internal class DataSourceCollection : IListSource
	{
		/// <summary>
		/// Collection of lists.
		/// </summary>
		private readonly IList _sources;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceCollection"/> class.
		/// </summary>
		/// <param name="sources">Source lists.</param>
		public DataSourceCollection(object[] sources)
		{
			_sources = sources;
		}

		#region IListSource Members

		/// <summary>
		/// Returns collection of lists.
		/// </summary>
		public IList GetList()
		{
			return _sources;
		}

		/// <summary>
		/// Always returns 'True': each element is a separate list.
		/// </summary>
		public bool ContainsListCollection
		{
			get { return true; }
		}

		#endregion IListSource Members
	}
}
