/*
 * Picks an IDataAccessor for an arbitrary data object by testing its runtime type against a fixed
 * order of cases and using the first match. Any accessor that reports hierarchical fields is then
 * wrapped in a HierarchicalDataAccessor. The overload without a parent passes null as the parent.
 */
using System.Collections;
using System.ComponentModel;
using System.Data;
using Cysavan.Net.Data;

namespace Cysavan.Net.Internal
{
	internal static class DataHelper
	{
		public static IDataAccessor SelectAccessor(object dataObject, CompositeObjectAccessor parentAccessor)
		{
			// An object that already implements IDataAccessor is used as is. It is still wrapped
			// at the end if it has hierarchical fields.
			var accessor = dataObject as IDataAccessor;
			if (accessor == null)
			{
				var descriptor = (dataObject != null) ? DataObjectTypeDescriptor.GetDataTypeDescriptor(dataObject.GetType()) : null;
				if (descriptor != null && descriptor.IsComposite)
				{
					accessor = new CompositeObjectAccessor(dataObject, parentAccessor);
				}
			}

			var customTypedObject = dataObject as ICustomTypeDescriptor;
			if (accessor == null && customTypedObject != null)
			{
				accessor = new CustomTypeDescriptorAccessor(customTypedObject);
			}

			var dataRow = dataObject as DataRow;
			if (accessor == null && dataRow != null)
				accessor = new DataRowAccessor(dataRow);

			// The order of the checks decides ties. For example, an object that is both IList and
			// IDictionary gets a ListDataAccessor, because the list check runs first.
			var list = dataObject as IList;
			if (accessor == null && list != null)
				accessor = new ListDataAccessor(list);

			var dict = dataObject as IDictionary;
			if (accessor == null && dict != null)
				accessor = new DictionaryDataAccessor(dict);

			if (accessor == null && dataObject != null && dataObject.GetType().IsPrimitive)
				accessor = new PrimitiveTypeAccessor(dataObject);

			if (accessor == null && dataObject == null)
			    accessor = new NullDataAccessor();

			// Objects that match no case fall back to a reflection-style accessor. Only
			// INotifyPropertyChanged objects get the DataObjectAccessor variant.
			if (accessor == null)
				accessor = (dataObject is INotifyPropertyChanged) ? (IDataAccessor)new DataObjectAccessor(dataObject) : new DataObjectAccessorBase(dataObject);
			if (accessor.HierarchicalFields != null)
				accessor = new HierarchicalDataAccessor(accessor);
			return accessor;
		}

		public static IDataAccessor SelectAccessor(object dataObject)
		{
			return SelectAccessor(dataObject, null);
		}
	}
}
