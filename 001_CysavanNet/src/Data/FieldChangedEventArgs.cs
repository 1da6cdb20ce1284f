using System;
namespace Cysavan.Net.Data {
	/// <summary>
	/// Represents an event related with the change on one or more data fields in a IDataField instance.
	/// </summary>
	public sealed class FieldChangedEventArgs:EventArgs {
		private readonly IDataAccessor dataAccessor;
		private readonly IDataField field;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public FieldChangedEventArgs(IDataAccessor dataAccessor, IDataField field) {
			this.dataAccessor = dataAccessor;
			this.field = field;
		}
		/// <summary>
		/// Gets the IDataAccessor instance related with this event.
		/// </summary>
		public IDataAccessor DataAccessor { get { return this.dataAccessor; } }
		/// <summary>
		/// Gets the IDataField instance related with this event.
		/// </summary>
		public IDataField Field { get { return this.field; } }
	}
}
