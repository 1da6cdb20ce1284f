using System;
using System.Drawing.Design;

using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
namespace Cysavan.Net.Data {
	/// <summary>
	/// Implements the IDataField interface on the field level, based on the ListDataAccessor implementation.
	/// </summary>
	internal sealed class ListDataField: IDataField {
		private readonly ListDataAccessor dataAccessor;
		private readonly int index;
		private readonly System.Collections.IList list;

		/// <summary>
		/// Creates a new instance of ListDataField.
		/// </summary>
		/// <param name="dataAccessor">The parent ListDataAccessor instance.</param>
		/// <param name="list">The wrapped list instance.</param>
		/// <param name="index">The index of this field.</param>
		public ListDataField(ListDataAccessor dataAccessor, System.Collections.IList list, int index) {
			this.dataAccessor = dataAccessor;
			this.list = list;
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
		public bool Readonly { get { return this.list.IsReadOnly; } }

		/// <summary>
		/// Gets the type of the field value.
		/// </summary>
		public Type FieldType { get {
				object temp = this.Value;
				return temp == null ? null : temp.GetType();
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
		/// <exception cref="NotSupportedException">Thrown when there is an attempt to set a new value on a IDataField object that is readonly.</exception>
		public object Value { get { return this.list[this.index]; }
			set {
				if(this.Readonly) { ExceptionManager.NotSupportedException(ExceptionManager.ResourceStrings.DataFieldErrNotSupportedReadOnly); }
				this.list[this.index] = value;
			}
		}

		/// <summary>
		/// Notifies the DataAccessor implementation that the value of this IDataField object was changed.
		/// </summary>
		public void NotifyUpdate() {
			this.dataAccessor.FireFieldChanged(this);
		}
		#endregion
	}
}
