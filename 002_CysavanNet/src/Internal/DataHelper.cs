/*
 * Chooses how a data object is read by testing it against a fixed order of kinds and wrapping it
 * in the first accessor that matches. Afterwards it adds a hierarchical wrapper when the chosen
 * accessor reports hierarchical fields.
 */
using System.Collections;
using System.ComponentModel;
using Cysavan.Net.Data;

namespace Cysavan.Net.Internal
{
	internal static class DataHelper
	{
		public static IDataAccessor SelectAccessor(object dataObject, CompositeObjectAccessor parentAccessor)
		{
			IDataAccessor accessor = dataObject as IDataAccessor;
            if (accessor == null)
			{
			    // Only this branch uses parentAccessor; composite objects are recognised from
			    // their type descriptor, not from an interface.
			    DataObjectTypeDescriptor descriptor = dataObject != null ? DataObjectTypeDescriptor.GetDataTypeDescriptor(dataObject.GetType()) : null;
                if (descriptor != null && descriptor.IsComposite)
				{
					accessor = new CompositeObjectAccessor(dataObject, parentAccessor);
				}
			}
			if (accessor == null)
			{
				ICustomTypeDescriptor ctd = dataObject as ICustomTypeDescriptor;
				if (ctd != null)
				{
					accessor  = new DataRowAccessor(ctd);
				}
			}
			if (accessor == null)
			{
				IList list = dataObject as IList;
				if (list != null)
				{
					accessor = new ListDataAccessor(list);
				}
			}
			if (accessor == null)
			{
				IDictionary dict = dataObject as IDictionary;
				if (dict != null)
				{
					accessor = new DictionaryDataAccessor(dict);
				}
			}
			if (accessor == null)
			{
			    if (dataObject != null && dataObject.GetType().IsPrimitive)
				{
					accessor = new PrimitiveTypeAccessor(dataObject);
				}
			}
			if (accessor == null)
			{
			    // A null object fails every earlier cast and check, so it always arrives here.
			    if (dataObject == null)
				{
                    accessor = new NullDataAccessor();
				}
			}
            // Any other object ends here, so the method never returns null; support for property
            // change notification decides between the two object accessors.
            if (accessor == null)
            {
                if (dataObject is INotifyPropertyChanged)
                {
                    accessor = new DataObjectAccessor(dataObject);
                }
                else
                {
                    accessor = new DataObjectAccessorBase(dataObject);
                }
            }

            // Applies to every kind, including objects that already were an IDataAccessor.
            if (accessor.HierarchicalFields != null)
			{
				accessor = new HierarchicalDataAccessor(accessor);
			}
			return accessor;
		}

		public static IDataAccessor SelectAccessor(object dataObject)
		{
			return SelectAccessor(dataObject, null);
		}
	}
}
