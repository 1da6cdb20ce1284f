using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

using Cysavan.Net.Exceptions;
namespace Cysavan.Net.Data {
	/// <summary>
	/// Represents a data row, describing a list of data field properties, associating index and display order
	/// to columns, based on a PropertyDescriptorCollection object, which abstracts data field values in this
	/// implementation.
	/// </summary>
	internal class DataRowTypeDescriptor {
		private static PropertyDescriptorCollection lastCollection;
		private static DataRowTypeDescriptor lastTypeDescriptor;
		private readonly IDictionary<string, DataObjectPropertyDescriptor> fields = new Dictionary<string, DataObjectPropertyDescriptor>();
		private readonly IList<DataObjectPropertyDescriptor> orderedFields;
		#region DataRowTypeDescriptor constructor
		private DataRowTypeDescriptor(IEnumerable<DataObjectPropertyDescriptor> dataFields) {
			if(dataFields == null) { throw new ArgumentNullException(nameof(dataFields)); }

			orderedFields = new System.Collections.ObjectModel.ReadOnlyCollection<DataObjectPropertyDescriptor>(
				new List<DataObjectPropertyDescriptor>(dataFields)
			);

			foreach(DataObjectPropertyDescriptor descriptor in dataFields) {
				fields.Add(descriptor.Id, descriptor);
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets a DataObjectPropertyDescriptor object from this DataRow identified by a column name.
		/// </summary>
		/// <param name="id">An column name.</param>
		/// <returns>A DataObjectPropertyDescriptor object corresponding to this column in row, null if not found.</returns>
		public DataObjectPropertyDescriptor this[string id] {
			get {
				if(this.fields.TryGetValue(id, out DataObjectPropertyDescriptor descriptor)) { return descriptor; }
				return null;
			}
		}

		/// <summary>
		/// Gets a DataObjectPropertyDescriptor object from this DataRow identified by a column index.
		/// </summary>
		/// <param name="index">An column index.</param>
		/// <returns>A DataObjectPropertyDescriptor object corresponding to this column index in row, null if not found.</returns>
		public DataObjectPropertyDescriptor this[int index] {
			get {
				if(index < 0 || index >= this.orderedFields.Count) { return null; }
				return this.orderedFields[index];
			}
		}

		/// <summary>
		/// Gets a count of columns in this DataRow.
		/// </summary>
		public int Count { get { return this.orderedFields.Count; } }

		private static IDictionary<PropertyDescriptorCollection, DataRowTypeDescriptor> descriptors
			= new Dictionary<PropertyDescriptorCollection, DataRowTypeDescriptor>();

		/// <summary>
		/// Gets a DataRowTypeDescriptor instance for a given PropertyDescriptorCollection instance. The
		/// PropertyDescriptorCollection abstracts the data field values.
		/// </summary>
		/// <param name="collection">A PropertyDescriptorCollection instance to get a DataRowTypeDescriptor object from.</param>
		/// <returns>An instance of this class to describe a DataRow object.</returns>
		public static DataRowTypeDescriptor GetDataTypeDescriptor(PropertyDescriptorCollection collection) {
			// Attemp to acquire the singleton lock and wait for it.
			IDictionary<PropertyDescriptorCollection, DataRowTypeDescriptor> temp = null;
			try {
				while(temp == null) {
					temp = Interlocked.Exchange(ref descriptors, null);
				}
				// Return the same object from before, in case the same collection from before is used again.
				DataRowTypeDescriptor typeDescriptor;
				if(lastTypeDescriptor != null && collection.Equals(lastCollection)) { typeDescriptor = lastTypeDescriptor; }
				else {
					if(!temp.TryGetValue(collection, out typeDescriptor)) {
						// Create a new row column descriptor and cache it.
						typeDescriptor = CreateRowColumnDescriptor(collection);
						if(typeDescriptor != null) { temp.Add(collection, typeDescriptor); }
					}
					lastTypeDescriptor = typeDescriptor;
					lastCollection = collection;
				}
				return typeDescriptor;
			}
			finally {
				// Release the singleton.
				Interlocked.Exchange(ref descriptors, temp);
			}
		}

		/// <summary>
		/// Creates a new DataRowTypeDescriptor instance from a given PropertyDescriptorCollection instance.
		/// </summary>
		private static DataRowTypeDescriptor CreateRowColumnDescriptor(PropertyDescriptorCollection collection) {
			IList<DataObjectPropertyDescriptor> fieldsList = new List<DataObjectPropertyDescriptor>();
			for(int i = 0; i < collection.Count; i++) {
				PropertyDescriptor descriptor = collection[i];
				fieldsList.Add(new DataObjectPropertyDescriptor(i, descriptor));
			}

			return new DataRowTypeDescriptor(fieldsList);
		}
		#endregion
	}
}
