using System.Collections;
using System.Globalization;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Internal
{
	internal static class DataHelper
	{
		private static readonly GenericValueConverter GenericConverter = new GenericValueConverter();

		/// <summary>
		/// Picks the first matching accessor in fixed order: the object's own accessor, IList,
		/// IDictionary, then a plain object.
		/// </summary>
		public static IDataAccessor SelectAccessor(object dataObject)
		{
			var accessor = dataObject as IDataAccessor;

			var list = dataObject as IList;
			if (accessor == null && list != null)
				accessor = new ListDataAccessor(list);

			var dictionary = dataObject as IDictionary;
			if (accessor == null && dictionary != null)
				accessor = new DictionaryDataAccessor(dictionary);

			return accessor ?? new DataObjectAccessor(dataObject);
		}

		/// <summary>
		/// The text of the node's field for the column, converted by the column's converter, else
		/// the field's, else the generic one. Null when the node has no such field.
		/// </summary>
		public static string GetText(Node node, Column column)
		{
			var accessor = node.DataAccessor;
			var field = accessor != null && column != null
				? (accessor.SupportsIdentifiers ? accessor[column.Id] : accessor[column.Index])
				: null;
			if (field == null)
				return null;

			var converter = column.ValueConverter ?? field.ValueConverter ?? GenericConverter;
			var text = converter.Convert(field.Value, typeof(string), accessor.DataObject, CultureInfo.CurrentCulture);
			return text == null ? null : text.ToString();
		}
	}
}
