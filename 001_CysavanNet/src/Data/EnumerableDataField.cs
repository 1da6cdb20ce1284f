using System;
using System.Drawing.Design;

using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
namespace Cysavan.Net.Data {
	/// <summary>
	/// Implements the IDataField interface on the field level, based on the EnumerableDataAccessor implementation.
	/// </summary>
	internal sealed class EnumerableDataField:IDataField {
		private readonly object collectionValue;
		private readonly EnumerableDataAccessor dataAccessor;
		private readonly int index;

		/// <summary>
		/// Creates a new instance of EnumerableDataField.
		/// </summary>
		/// <param name="index">A zero-based index of IDataField object to be created.</param>
		/// <param name="dataAccessor">A reference to a EnumerableDataAccessor that is the parent container of this object.</param>
		/// <param name="collectionValue">The transient collection Current value.</param>
		public EnumerableDataField(int index, EnumerableDataAccessor dataAccessor, object collectionValue) {
			this.dataAccessor = dataAccessor;
			this.collectionValue = collectionValue;
			this.index = index;
		}
		#region IDataField implementation
		/// <summary>
		/// Gets the unique identifier for this IDataField object.
		/// </summary>
		public string Id { get { return null; } }

		/// <summary>
		/// Gets the index for this IDataField object.
		/// </summary>
		public int Index { get { return this.index; } }

		/// <summary>
		/// Gets the display name of this IDataField object.
		/// </summary>
		public string DisplayName { get { return null; } }

		/// <summary>
		/// Gets the description of this IDataField object.
		/// </summary>
		public string Description { get { return null; } }

		/// <summary>
		/// Gets a format for this IDataField object.
		/// </summary>
		public IFormat Format { get { return null; } }

		/// <summary>
		/// Gets a value indicating whether is this IDataField object should be listed on a browsing UI editor.
		/// </summary>
		public bool Browsable { get { return true; } }

		/// <summary>
		/// Gets a value indicating whether is this IDataField object support binding.
		/// </summary>
		public bool Bindable { get { return true; } }

		/// <summary>
		/// Gets a value indicating whether is this IDataField object readonly.
		/// </summary>
		public bool Readonly { get { return true; } }

		/// <summary>
		/// Gets the type of the field value.
		/// </summary>
		public Type FieldType { get {
				return this.collectionValue == null ? null : this.collectionValue.GetType();
			}
		}

		/// <summary>
		/// Returns a UITypeEditor class to edit the IDataField object value.
		/// </summary>
		public UITypeEditor Editor { get { return null; } }

		/// <summary>
		/// Gets the IDataAccessor implementation that contais this IDataField object.
		/// </summary>
		public IDataAccessor DataAccessor { get { return this.dataAccessor; } }

		/// <summary>
		/// Gets or sets the value of the IDataField object.
		/// </summary>
		public object Value { get { return this.collectionValue; }
			set {
				ExceptionManager.NotSupportedException(ExceptionManager.ResourceStrings.DataFieldErrNotSupportedReadOnly);
			}
		}

		/// <summary>
		/// Notifies the DataAccessor implementation that the value of this IDataField object was changed.
		/// </summary>
		public void NotifyUpdate() {
			this.dataAccessor.NotifyUpdate(this);
		}
		#endregion
	}
}
