using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;

using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
namespace Cysavan.Net.Data {
	/// <summary>
	/// An implementation of IDataField, for the dictionary IDataAccessor provider.
	/// </summary>
	internal sealed class DictionaryDataField: IDataField {
		private readonly IDictionary collection;
		private readonly DictionaryDataAccessor dataAccessor;
		private readonly int index;
		private readonly string key;

		/// <summary>
		/// Creates a new instance of DictionaryDataField.
		/// </summary>
		public DictionaryDataField(DictionaryDataAccessor dataAccessor, IDictionary collection, string key, int index) {
			this.dataAccessor = dataAccessor;
			this.collection = collection;
			this.key = key;
			this.index = index;
		}
		#region IDataField implementation
		/// <summary>
		/// Gets the unique identifier for this IDataField object.
		/// </summary>
		public string Id { get { return this.key; } }

		/// <summary>
		/// Gets the index for this IDataField object.
		/// </summary>
		public int Index { get { return this.index; } }

		/// <summary>
		/// Gets the display name of this IDataField object.
		/// </summary>
		public string DisplayName { get { return this.key; } }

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
		public bool Readonly { get { return this.collection.IsReadOnly; } }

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
		public object Value { get { return this.collection.Contains(this.key) ? this.collection[this.key] : null; }
			set {
				if(this.Readonly) { ExceptionManager.NotSupportedException(ExceptionManager.ResourceStrings.DataFieldErrNotSupportedReadOnly); }
				if(this.collection.Contains(this.key)) { this.collection[this.key] = value; }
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
