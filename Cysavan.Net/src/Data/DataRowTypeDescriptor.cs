using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;

namespace Cysavan.Net.Data
{
    internal class DataRowTypeDescriptor
    {
        /// <summary>
        /// Stores the last request to the GetTypeDescriptor.
        /// </summary>
        private static PropertyDescriptorCollection lastCollection;
        /// <summary>
        /// Stores the last request to the GetTypeDescriptor.
        /// </summary>
        private static DataRowTypeDescriptor lastTypeDescriptor;

        private readonly Dictionary<string, DataObjectPropertyDescriptor> fields = new Dictionary<string, DataObjectPropertyDescriptor>();
        private readonly IList<DataObjectPropertyDescriptor> orderedFields;

        #region Copnstructor

        private DataRowTypeDescriptor(IEnumerable<DataObjectPropertyDescriptor> dataFields)
        {
            if (dataFields == null)
            {
                throw new ArgumentNullException("dataFields");
            }

            orderedFields = new ReadOnlyCollection<DataObjectPropertyDescriptor>(new List<DataObjectPropertyDescriptor>(dataFields));
            foreach (DataObjectPropertyDescriptor dataField in dataFields)
            {
                fields.Add(dataField.Id, dataField);
            }
        }

        #endregion

        #region this[] indexers

        /// <summary>
        /// Gets a data field by the specified identifier within this container.
        /// </summary>
        /// <param name="id">A string which contains an identifier of the field to retrieve.</param>
        public DataObjectPropertyDescriptor this[string id]
        {
            get
            {
                DataObjectPropertyDescriptor result;
                if (fields.TryGetValue(id, out result))
                {
                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a data field by the specified index within this container.
        /// </summary>
        /// <param name="index">A 32 bit signed integer value which contains an index of the field to retrieve.</param>
        public DataObjectPropertyDescriptor this[int index]
        {
            get
            {
                if ((index < 0) || (index >= orderedFields.Count))
                {
                    return null;
                }
                return orderedFields[index];
            }
        }

        #endregion

        /// <summary>
        /// Gets a number of the fields within the this instance.
        /// </summary>
        public int Count
        {
            get { return orderedFields.Count; }
        }

        #region Static factory methods

        private static IDictionary<PropertyDescriptorCollection, DataRowTypeDescriptor> descriptors = new Dictionary<PropertyDescriptorCollection, DataRowTypeDescriptor>();

        /// <summary>
        /// Returns an instance of class which describes the particular data type.
        /// </summary>
        /// <returns>An instance of the DataTypeDescriptor class that describes the specified data object.</returns>
        public static DataRowTypeDescriptor GetDataTypeDescriptor(PropertyDescriptorCollection collection)
        {
            IDictionary<PropertyDescriptorCollection, DataRowTypeDescriptor> old_accessors = null;

            DataRowTypeDescriptor accessor;

            try
            {
                while (old_accessors == null)
                {
                    old_accessors = Interlocked.Exchange(ref descriptors, null);
                }

                if (lastTypeDescriptor != null && collection.Equals(lastCollection))
                {
                    accessor = lastTypeDescriptor;
                }
                else
                {

                    if (!old_accessors.TryGetValue(collection, out accessor))
                    {
                        accessor = CreateRowColumnDescriptor(collection);
                        if (accessor != null)
                            old_accessors.Add(collection, accessor);
                    }
                    lastTypeDescriptor = accessor;
                    lastCollection = collection;
                }
            }
            finally
            {
                Interlocked.Exchange(ref descriptors, old_accessors);
            }
            return accessor;
        }

        private static DataRowTypeDescriptor CreateRowColumnDescriptor(PropertyDescriptorCollection collection)
        {
            IList<DataObjectPropertyDescriptor> dataFields = new List<DataObjectPropertyDescriptor>();

            for (int i = 0; i < collection.Count; i++)
            {
                PropertyDescriptor propertyDescriptor = collection[i];

                dataFields.Add(new DataObjectPropertyDescriptor(i, propertyDescriptor));
            }

            return new DataRowTypeDescriptor(dataFields);
        }

        #endregion
    }
}
