/*
 * Stands in as an accessor with no data. It has zero fields, returns null from lookups and for its
 * data object, has an empty enumerator, and its FieldChanged event discards handlers, so the event
 * is never raised.
 */
using System.Collections.Generic;

namespace Cysavan.Net.Data
{
	/// <summary>
	///   An implementation of <see cref="IDataAccessor" /> that returns no data.</summary>
	internal class NullDataAccessor : IDataAccessor
	{
		public NullDataAccessor()
		{
		}
		public IEnumerator<IDataField> GetEnumerator()
		{
			return new Enumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		IDataField IDataAccessor.this[string id]
		{
			get { return null; }
		}

		IDataField IDataAccessor.this[int index]
		{
			get { return null; }
		}

		public bool SupportsIdentifiers
		{
			get { return false; }
		}

		public bool SupportsNotifications
		{
			get { return false; }
		}

		public IList<IDataField> HierarchicalFields
		{
			get { return null; }
		}
		public int Count
		{
			get { return 0; }
		}
		public object DataObject
		{
			get { return null; }
		}
		public event System.EventHandler<FieldChangedEventArgs> FieldChanged
		{
			// Handlers are dropped without being stored.
			add { }
			remove { }
		}
		/// <summary>
		/// Every NullDataAccessor instance is equal to every other one, and the constant hash code
		/// keeps that consistent.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (obj is NullDataAccessor);
		}
		public override int GetHashCode()
		{
			return 0;
		}

		#region Nested type: Enumerator
		/// <summary>
		///   Enumerator for the NullDataAccessor.
		/// </summary>
		private sealed class Enumerator : IEnumerator<IDataField>
		{
			#region IEnumerator Members

			public void Dispose()
			{
			}

			/// <summary>
			/// Always false, so a foreach over this accessor runs no iterations and Current stays
			/// null.
			/// </summary>
			public bool MoveNext()
			{
				return false;
			}

			public void Reset()
			{
			}

			object System.Collections.IEnumerator.Current
			{
				get { return Current; }
			}
			public IDataField Current
			{
				get { return null; }
			}
			#endregion
		}
		#endregion
	}
}
