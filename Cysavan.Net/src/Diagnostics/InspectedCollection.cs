/*
 * Describes one element of a collection for a diagnostic view. It keeps the element, its position
 * and the owning property's name. It picks an accessor for the element once, in the constructor.
 * Id, Value and Type are exposed through Field attributes for binding, while Expanded is a view
 * flag marked as not bindable.
 */
using System;
using System.ComponentModel;
using Cysavan.Net.Data;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Diagnostics
{
    class InspectedCollection
    {
        readonly IDataAccessor _accessor;
        readonly object _dataObject;
        readonly int _index;
        readonly string _propertyName;
        bool _expanded;
        public InspectedCollection(string propertyName, int index, object dataObject)
        {
            _propertyName = propertyName;
            _index = index;
            _dataObject = dataObject;
            _accessor = DataHelper.SelectAccessor(dataObject);
        }
        public object DataObject
        {
            get { return _dataObject; }
        }
        public IDataAccessor Accessor
        {
            get { return _accessor; }
        }

        [Field("Id")]
        public string Id
        {
            get
            {
                // Example: property "Items" at index 2 gives "Items [2]", and with no property
                // name the Id is just "2".
                if (string.IsNullOrEmpty(_propertyName))
                    return _index.ToString();
                return string.Format("{0} [{1}]", _propertyName, _index);
            }
        }
        [Field("CellValue")]
        public string Value
        {
            get
            {
                string result = _dataObject.ToString();

                // When ToString is not overridden it returns the full type name, which equals
                // Type. In that case a count from the accessor is shown instead, or "unknown" when
                // no accessor was selected.
                if (Equals(result, Type))
                    return string.Format("Collection [{0}]", (_accessor != null ? _accessor.Count.ToString() : "unknown"));
                return result;
            }
        }


        [Field("FieldType")]
        public string Type
        {
            get { return _dataObject.GetType().ToString(); }
        }

        [Bindable(false)]
        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

    }
}
