using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;

using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
namespace Cysavan.Net.Data {
	/// <summary>
	/// Implements the IDataField interface on the field level, this is, this objects manage the data and provide
	/// metadata of a field in a ADO.NET DataRow/DataColumn cofiguration.
	/// </summary>
	internal sealed class DataRowField:IDataField {
		private readonly DataRowAccessor dataAccessor;
		private readonly ICustomTypeDescriptor dataObject;
		private readonly DataObjectPropertyDescriptor rowDescriptor;

		#region DataRowField constructor.
		/// <summary>
		/// Creates an instance of the class DataRowField.
		/// </summary>
		public DataRowField(
			DataRowAccessor dataAccessor,
			DataObjectPropertyDescriptor descriptor, 
			ICustomTypeDescriptor dataObject
		) {
			this.dataAccessor = dataAccessor;
			this.rowDescriptor = descriptor;
			this.dataObject = dataObject;
		}
		#endregion
		#region IDataField implementation
		/// <summary>
		/// Gets the unique identifier for this IDataField object.
		/// </summary>
		public string Id { get { return this.rowDescriptor.Id; } }

		/// <summary>
		/// Gets the index for this IDataField object.
		/// </summary>
		public int Index { get { return this.rowDescriptor.Index; } }

		/// <summary>
		/// Gets the display name of this IDataField object.
		/// </summary>
		public string DisplayName { get { return this.rowDescriptor.DisplayName; } }

		/// <summary>
		/// Gets the description of this IDataField object.
		/// </summary>
		public string Description { get { return this.rowDescriptor.Description; } }

		/// <summary>
		/// Gets a format for this IDataField object.
		/// </summary>
		public IFormat Format { get { return this.rowDescriptor.Format; } }

		/// <summary>
		/// Gets a value indicating whether is this IDataField object should be listed on a browsing UI editor.
		/// </summary>
		public bool Browsable { get { return this.rowDescriptor.Browsable; } }

		/// <summary>
		/// Gets a value indicating whether is this IDataField object support binding.
		/// </summary>
		public bool Bindable { get { return this.rowDescriptor.Bindable; } }

		/// <summary>
		/// Gets a value indicating whether is this IDataField object readonly.
		/// </summary>
		public bool Readonly { get { return this.rowDescriptor.Readonly; } }

		/// <summary>
		/// Gets the type of the field value.
		/// </summary>
		public Type FieldType { get {
				PropertyDescriptor descriptor = this.rowDescriptor==null ? null : this.rowDescriptor.PropertyDescriptor;
				return descriptor?.PropertyType;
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
		public object Value {
			get { return this.rowDescriptor.GetValue(this.dataObject); }
			set { this.rowDescriptor.SetValue(this.dataObject, value); }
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
