using System;
namespace Cysavan.Net.Data {
	/// <summary>
	/// Event related to datasource changes on the records collection level (adding or removing records).
	/// </summary>
	public sealed class DataSourceChangeEventArgs:EventArgs {
		private readonly DataSourceChangeAction action;
		private readonly IDataAccessor element;
		private readonly int position;

		/// <summary>
		/// Creates a new instance of the event argument stream.
		/// </summary>
		public DataSourceChangeEventArgs(DataSourceChangeAction action, IDataAccessor element, int position) {
			this.action = action;
			this.element = element;
			this.position = position;
		}
		/// <summary>
		/// Gets the element that is related to the datasource change, i.e. records being added or removed.
		/// </summary>
		public IDataAccessor Element { get { return this.element; } }
		/// <summary>
		/// Gets the position zero-based value, of <see cref="Element"/> property in the records collection,
		/// where the change took effect.
		/// </summary>
		public int Position { get { return this.position; } }
		/// <summary>
		/// Gets the action related to the change (records being added or removed).
		/// </summary>
		public DataSourceChangeAction Action { get { return this.action; } }
	}
}
