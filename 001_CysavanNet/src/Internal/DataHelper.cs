/*
 * Picks an IDataAccessor wrapper for any data object by testing its type in a fixed order, so the
 * first case that matches decides the wrapper.
 */
namespace Cysavan.Net.Internal {
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Cysavan.Net.Data;

	internal static class DataHelper {
		/// <summary>
		/// An object that is already an accessor is returned as is; null fails every cast and the
		/// primitive test and reaches DataObjectAccessor, as do strings and decimals, which are not
		/// primitive types.
		/// </summary>
		public static IDataAccessor SelectAccessor(object dataObject) {
			IDataAccessor dataAccessor = dataObject as IDataAccessor;
			if (dataAccessor != null) {
				return dataAccessor;
			}

			ICustomTypeDescriptor customTypeProvider = dataObject as ICustomTypeDescriptor;
			if (customTypeProvider != null) {
				return new DataRowAccessor(customTypeProvider);
			}

			IList list = dataObject as IList;
			if (list != null) {
				return new ListDataAccessor(list);
			}

			IDictionary dictionary = dataObject as IDictionary;
			if (dictionary != null) {
				return new DictionaryDataAccessor(dictionary);
			}

			if (dataObject != null && dataObject.GetType().IsPrimitive) {
				return new PrimitiveTypeAccessor(dataObject);
			}
			return new DataObjectAccessor(dataObject);
		}
	}
}
