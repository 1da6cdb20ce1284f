using System;
using System.Collections;
using System.Windows.Data;

namespace Cysavan.Wpf.Data
{
	/// <summary>
	/// A dictionary entry addressed by its string key; the value is read from the live dictionary.
	/// </summary>
	internal sealed class DictionaryDataField : IDataField
	{
		private readonly IDictionary _collection;
		private readonly DictionaryDataAccessor _dataAccessor;
		private readonly int _index;
		private readonly string _key;

		public DictionaryDataField(DictionaryDataAccessor dataAccessor, IDictionary collection, string key, int index)
		{
			_dataAccessor = dataAccessor;
			_collection = collection;
			_key = key;
			_index = index;
		}

		public string Id { get { return _key; } }

		public int Index { get { return _index; } }

		public string DisplayName { get { return _key; } }

		public string Description { get { return null; } }

		public IValueConverter ValueConverter { get { return null; } }

		public bool Browsable { get { return true; } }

		public bool Bindable { get { return true; } }

		public bool Readonly { get { return _collection.IsReadOnly; } }

		public Type FieldType
		{
			get
			{
				var value = Value;
				return value != null ? value.GetType() : null;
			}
		}

		public IDataAccessor DataAccessor { get { return _dataAccessor; } }

		public bool IsComposite { get { return false; } }

		public bool IsHierarchical { get { return false; } }

		/// <summary>
		/// A key removed from the dictionary reads as null and is not added back by a write.
		/// </summary>
		public object Value
		{
			get { return _collection.Contains(_key) ? _collection[_key] : null; }
			set
			{
				if (Readonly)
				{
					throw new NotSupportedException("Trying to change the value of a read only field.");
				}

				if (_collection.Contains(_key))
				{
					_collection[_key] = value;
				}
			}
		}

		public void NotifyUpdate()
		{
			_dataAccessor.FireFieldChanged(this);
		}
	}
}
