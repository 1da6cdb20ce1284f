/*
 * Carries the accessor that raised a field change and the changed field, as read-only values for
 * FieldChanged handlers.
 */
using System;

namespace Cysavan.Wpf.Data
{
	public sealed class FieldChangedEventArgs : EventArgs
	{
		private readonly IDataAccessor _dataAccessor;
		private readonly IDataField _field;

		public FieldChangedEventArgs(IDataAccessor dataAccessor, IDataField field)
		{
			_dataAccessor = dataAccessor;
			_field = field;
		}

		public IDataAccessor DataAccessor
		{
			get { return _dataAccessor; }
		}

		public IDataField Field
		{
			get { return _field; }
		}
	}
}
