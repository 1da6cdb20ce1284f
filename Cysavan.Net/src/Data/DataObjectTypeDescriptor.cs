using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.ComponentModel;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// This type incapsulates the access to the object cache .
    /// </summary>
    internal class DataObjectTypeDescriptor
    {
        /// <summary>
        /// Stores the last request to the GetTypeDescriptor.
        /// </summary>
        private static Type lastType;
        /// <summary>
        /// Stores the last request to the GetTypeDescriptor.
        /// </summary>
        private static DataObjectTypeDescriptor lastObjectTypeDescriptor;

        #region Private fields

        private readonly Type _dataObjectType;
        private readonly Dictionary<string, DataObjectPropertyDescriptor> _fields = new Dictionary<string, DataObjectPropertyDescriptor>();
        private readonly IList<DataObjectPropertyDescriptor> _orderedFields;
        private readonly IList<DataObjectPropertyDescriptor> _compositeFields;
        private readonly bool _isComposite;
        private readonly IList<DataObjectPropertyDescriptor> _hierarchicalFields;

        #endregion

        #region Copnstructor

        private DataObjectTypeDescriptor(Type dataObjectType, IEnumerable<DataObjectPropertyDescriptor> dataFields)
        {
            if (dataObjectType == null)
            {
                throw new ArgumentNullException("dataObjectType");
            }
            if (dataFields == null)
            {
                throw new ArgumentNullException("dataFields");
            }

            _dataObjectType = dataObjectType;
            _orderedFields = new List<DataObjectPropertyDescriptor>();
            _compositeFields = new List<DataObjectPropertyDescriptor>();
            foreach (DataObjectPropertyDescriptor dataField in dataFields)
            {
                if (_fields.ContainsKey(dataField.Id))
                {
                    continue;
                }
                if (dataField.IsHierarchical)
                {
                    if (_hierarchicalFields == null)
                    {
                        _hierarchicalFields = new List<DataObjectPropertyDescriptor>();
                    }
                    _hierarchicalFields.Add(dataField);
                }

                _fields.Add(dataField.Id, dataField);
                if (dataField.IsComposite)
                {
                    _compositeFields.Add(dataField);
                    _isComposite = true;
                }
                else
                {
                    _orderedFields.Add(dataField);
                }
            }
            _compositeFields = new ReadOnlyCollection<DataObjectPropertyDescriptor>(_compositeFields);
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
                if (_fields.TryGetValue(id, out result))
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
                if ((index < 0) || (index >= _orderedFields.Count))
                {
                    return null;
                }
                return _orderedFields[index];
            }
        }

        #endregion

        /// <summary>
        /// Gets a number of the fields within the this instance.
        /// </summary>
        public int Count
        {
            get { return _orderedFields.Count; }
        }

        /// <summary>
        /// Gets a .NET type of the class described by this instance.
        /// </summary>
        public Type DataObjectType
        {
            get { return _dataObjectType; }
        }

        /// <summary>
        /// Gets the value determining whether this data object is composite.
        /// </summary>
        public bool IsComposite
        {
            get { return _isComposite; }
        }

        /// <summary>
        /// Gets a collection of the property descriptors which define the hierarchical fields
        /// </summary>
        public IList<DataObjectPropertyDescriptor> HierarchicalFields
        {
            get { return _hierarchicalFields; }
        }

        /// <summary>
        /// Gets a collection of the property descriptors which define the composite fields
        /// </summary>
        public IList<DataObjectPropertyDescriptor> CompositeFields
        {
            get { return _compositeFields; }
        }

        /// <summary>
        /// Gets an enumerator that iterates over the fields within the this instance.
        /// </summary>
        public IEnumerator<DataObjectPropertyDescriptor> GetEnumerator()
        {
            return _orderedFields.GetEnumerator();
        }

        #region Static factory methods

        private static IDictionary<Type, DataObjectTypeDescriptor> accessors = new Dictionary<Type, DataObjectTypeDescriptor>();

        /// <summary>
        /// Returns an instance of class which describes the particular data type.
        /// </summary>
        /// <param name="dataType">a Type of data object to describe.</param>
        /// <returns>An instance of the DataTypeDescriptor class that describes the specified data object.</returns>
        public static DataObjectTypeDescriptor GetDataTypeDescriptor(Type dataType)
        {
            IDictionary<Type, DataObjectTypeDescriptor> old_accessors = null;

            DataObjectTypeDescriptor accessor;

            try
            {
                while (old_accessors == null)
                {
                    old_accessors = Interlocked.Exchange(ref accessors, null);
                }

                if (lastObjectTypeDescriptor != null && dataType.Equals(lastType))
                {
                    accessor = lastObjectTypeDescriptor;
                }
                else
                {

                    if (!old_accessors.TryGetValue(dataType, out accessor))
                    {
                        accessor = CreateDataTypeDescriptor(dataType);
                        if (accessor != null)
                            old_accessors.Add(dataType, accessor);
                    }
                    lastObjectTypeDescriptor = accessor;
                    lastType = dataType;
                }
            }
            finally
            {
                Interlocked.Exchange(ref accessors, old_accessors);
            }
            return accessor;
        }

        private static DataObjectTypeDescriptor CreateDataTypeDescriptor(Type dataObjectType)
        {
            TypeDescriptionProvider descriptionProvider = TypeDescriptor.GetProvider(dataObjectType);
            ICustomTypeDescriptor typeDescriptor = descriptionProvider.GetTypeDescriptor(dataObjectType);

            List<DataObjectPropertyDescriptor> dataFields = new List<DataObjectPropertyDescriptor>();

            if (typeDescriptor != null)
            {
                foreach (PropertyDescriptor objectDescriptor in typeDescriptor.GetProperties())
                {
                    dataFields.Add(new DataObjectPropertyDescriptor(dataFields.Count, objectDescriptor));
                }
            }

            return new DataObjectTypeDescriptor(dataObjectType, dataFields);
        }

        #endregion
    }
}
