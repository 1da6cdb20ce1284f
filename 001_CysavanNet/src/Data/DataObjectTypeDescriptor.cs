using System;
using System.ComponentModel;
using System.Collections.Generic;
using Cysavan.Net.Exceptions;


namespace Cysavan.Net.Data
{
    ///This class provides cached and shared information over objects of one type. For example
    ///if we have 10M records we create just and only one descriptor - a little overhead that
    ///is less than 1K in size. The class provides collection of classified DataObjectPropertyDescriptor
    ///instances. It is used when we need to connect a data object and IDataField instances that we
    ///download to a DataGrid control. The latter requires IDataAccessor wrapper and each item in it.
    ///So - the idea to store heavy metadata in a shared class object. Initialized in the first describe
    ///through the data object of a type.
    internal class DataObjectTypeDescriptor
    {
        private static Type lastType = null;
        private static DataObjectTypeDescriptor lastObjectTypeDescriptor = null;
        private readonly Type dataObjectType;

        private readonly IList<DataObjectPropertyDescriptor> orderedFields;

        private readonly Dictionary<string, DataObjectPropertyDescriptor> fields = new Dictionary<string, DataObjectPropertyDescriptor>();


        //Accessors is used to store DataObjectTypeDescriptor instances equal to classes with explored properties.
        private static IDictionary<Type, DataObjectTypeDescriptor> accessors = new Dictionary<Type, DataObjectTypeDescriptor>();


        private DataObjectTypeDescriptor(Type dataObjectType, IEnumerable<DataObjectPropertyDescriptor> dataFields)
        {
            if (dataObjectType == null)
                throw new ArgumentNullException("dataObjectType");

            if (dataFields == null)
                throw new ArgumentNullException("dataFields");

            this.dataObjectType = dataObjectType;

            orderedFields = new List<DataObjectPropertyDescriptor>(dataFields);

            foreach (DataObjectPropertyDescriptor propertyDescriptor in dataFields)
            {
                if (fields.ContainsKey(propertyDescriptor.Id))
                    throw new FieldDeclarationException("Properties of type " + dataObjectType + " must have unique ids. But there are at least two with '" + propertyDescriptor.Id + "'.");

                fields.Add(propertyDescriptor.Id, propertyDescriptor);
            }
        }


        #region IDataAccessor Members

        ///See IDataAccessor.Item.
        ///Found fields are stored into an internal field collection.
        public DataObjectPropertyDescriptor this[string id]
        {
            get
            {
                DataObjectPropertyDescriptor field;

                if (fields.TryGetValue(id, out field))
                    return field;

                return null;
            }
        }


        ///See IDataAccessor.Item
        ///We use orderedFields to supply some access related to a position or index.
        public DataObjectPropertyDescriptor this[int index]
        {
            get
            {
                if (( index < 0 ) || ( index >= orderedFields.Count ))
                    return null;

                return orderedFields[index];
            }
        }


        ///See IDataAccessor.Count.
        public int Count
        {
            get { return orderedFields.Count; }
        }


        ///We simply return the type of the underlying data objects.
        public Type DataObjectType
        {
            get { return dataObjectType; }
        }

        #endregion


        ///See IDataAccessor.Enumerator
        public IEnumerator<DataObjectPropertyDescriptor> GetEnumerator()
        {
            return orderedFields.GetEnumerator();
        }



        ///There are some objects that may be of one type. For example, all of customer data objects. Such data objects
        ///will reference one DataObjectTypeDescriptor through the static cache Accessors.
        public static DataObjectTypeDescriptor GetDataTypeDescriptor(Type dataType)
        {
            IDictionary<Type, DataObjectTypeDescriptor> accesses = null;
            DataObjectTypeDescriptor obj = null;

            while (accesses == null)
                accesses = System.Threading.Interlocked.Exchange(ref accessors, null);

            try
            {
                if ((lastObjectTypeDescriptor != null) && (dataType.Equals(lastType)))
                    obj = lastObjectTypeDescriptor;
                else
                {
                    if (accesses.TryGetValue(dataType, out obj) == false)
                    {
                        obj = CreateDataTypeDescriptor(dataType);

                        if (obj != null)
                            accesses.Add(dataType, obj);
                    }

                    lastObjectTypeDescriptor = obj;
                    lastType = dataType;
                }
            }
            finally
            {
                System.Threading.Interlocked.Exchange(ref accessors, accesses);
            }

            return obj;
        }



        //Describes properties of the specified type.
        ///We use PropertyDescriptor to create descriptor zooms over properties since we can analyze attributes from a base class.
        ///I'm not sure whether this makes sense since we hopefully describe public properties only.
        private static DataObjectTypeDescriptor CreateDataTypeDescriptor(Type dataObjectType)
        {
            TypeDescriptionProvider provider = TypeDescriptor.GetProvider(dataObjectType);
            ICustomTypeDescriptor typeDescriptor = provider.GetTypeDescriptor(dataObjectType);
            List<DataObjectPropertyDescriptor> properties = new List<DataObjectPropertyDescriptor>();

            if (typeDescriptor != null)
                foreach (PropertyDescriptor descriptor in typeDescriptor.GetProperties())
                    properties.Add(new DataObjectPropertyDescriptor(properties.Count, descriptor));

            return new DataObjectTypeDescriptor(dataObjectType, properties);
        }
    }
}
