using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using Cysavan.Net.Data;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.Miscellaneous.CurrencyViewer
{
    /// <summary>
    /// Represents a row in the currency viewer example, i.e a row that contains all the currency rates.
    /// </summary>
    public class CurrencyRow : IDataAccessor, IEnumerable<IDataField>
    {
        #region Fields

        /// <summary>
        /// Maps each enum member's name to its value so the string indexer resolves column ids
        /// without parsing; built once for all rows.
        /// </summary>
        private static readonly Dictionary<string, CurrencyType> _currencyDico;

        static CurrencyRow()
        {
            _currencyDico = new Dictionary<string, CurrencyType>();

            // Add throws on a duplicate key, but enum member names are unique, so each name is
            // added exactly once.
            foreach (CurrencyType c in Enum.GetValues(typeof(CurrencyType)))
                _currencyDico.Add(c.ToString(), c);
        }

        /// <summary>
        /// Gets the rates.
        /// </summary>
        private readonly CurrencyRate _rate;

        /// <summary>
        /// Gets the currency list.
        /// </summary>
        private readonly Array _currencyList = Enum.GetValues(typeof(CurrencyType));

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyRow"/> class.
        /// </summary>
        /// <param name="rate">The rate.</param>
        public CurrencyRow(CurrencyRate rate)
        {
            _rate = rate;
            // The lambda keeps this row alive as long as the rate object lives, and it is never
            // unsubscribed; every rate change becomes a FieldChanged for the matching currency's
            // column only.
            rate.RateChanged += (sender, e) =>
            {
                // Checked each time because no handler may be attached yet; a handler removed on
                // another thread between the check and the call would cause a
                // NullReferenceException.
                if (FieldChanged != null)
                    FieldChanged(this, new FieldChangedEventArgs(this, new CurrencyRowField(this, e.Currency)));
            };
        }

        #region Implements IDataAccessor

        /// ------------------------------------------------------------------
        /// <summary>
        /// Get all fields, one per currency.
        /// </summary>
        /// ------------------------------------------------------------------
        public IEnumerator<IDataField> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Occurs when [field changed].
        /// </summary>
        public event EventHandler<FieldChangedEventArgs> FieldChanged;

        #region Class data

        /// ------------------------------------------------------------------
        /// <summary>
        /// Get the field identified by 'id'.
        /// </summary>
        /// <param name="id">field identifier.</param>
        /// <returns>the 'IDataField' wich correspond to the id, <c>null</c> otherwise.</returns>
        /// ------------------------------------------------------------------
        IDataField IDataAccessor.this[string id]
        {
            get
            {
                CurrencyType c;
                // Ids are matched case-sensitively against the enum member names, so "usd" finds
                // no column when the member is USD; null, empty or unknown ids return null instead
                // of throwing.
                return string.IsNullOrEmpty(id) || !_currencyDico.TryGetValue(id, out c) ? null : new CurrencyRowField(this, c);
            }
        }

        /// ------------------------------------------------------------------
        /// <summary>
        /// Get the field identified by 'Index'.
        /// </summary>
        /// <param name="index">Field index.</param>
        /// <returns>
        /// the 'IDataField' wich correspond to the index, <c>null</c> otherwise, or if <c>Index</c>
        /// is not in the range <c>'[0 ; Count-1]'</c>.
        /// </returns>
        /// ------------------------------------------------------------------
        IDataField IDataAccessor.this[int index]
        {
            // Out-of-range indexes return null instead of throwing, as the accessor contract
            // documents; valid indexes follow the sorted enum value order.
            get { return index < 0 || index >= _currencyList.Length ? null : new CurrencyRowField(this, (CurrencyType)_currencyList.GetValue(index)); }
        }

        /// ------------------------------------------------------------------
        /// <summary>
        /// Get a value indicating wether the fields of the table supporte names 
        /// or identifiers to get / set values.
        /// </summary>
        /// ------------------------------------------------------------------
        public bool SupportsIdentifiers
        {
            get { return true; }
        }

        /// <summary>
        /// Get a value indicating wether the table supports notification mecanism.
        /// </summary>
        public bool SupportsNotifications
        {
            get { return true; }
        }

        /// ------------------------------------------------------------------
        /// <summary>
        /// Get the number of currencies, which is the colums number.
        /// </summary>
        /// ------------------------------------------------------------------
        public int Count
        {
            // One column per currency, including the base currency itself.
            get { return _currencyList.Length; }
        }

        /// <summary>
        /// Gets the data object referenced by the data accessor.
        /// </summary>
        public object DataObject
        {
            // Exposes the underlying rate object so the grid can reach the source data behind this
            // row.
            get { return _rate; }
        }

        /// <summary>
        /// Get the fields accessor of all hierarchical fields, if applicable, <c>null</c> otherwise.
        /// </summary>
        public IList<IDataField> HierarchicalFields
        {
            // Flat row: there are no child fields.
            get { return null; }
        }

        #endregion

        #endregion

        #region Class CurrencyRowField

        /// <summary>
        /// Represents a field in the <see cref="CurrencyRow"/>
        /// </summary>
        private class CurrencyRowField : IDataField
        {
            /// <summary>
            /// One shared format for all columns: two decimals, e.g. a rate of 1.23456 shows as
            /// 1.23, while Value still holds the full double.
            /// </summary>
            private static readonly IFormat _format = new DoubleFormat(2, false, false);

            /// <summary>
            /// Initializes a new instance of the <see cref="CurrencyRowField"/> class.
            /// </summary>
            /// <param name="owner">The owner.</param>
            /// <param name="currency">The currency.</param>
            public CurrencyRowField(CurrencyRow owner, CurrencyType currency)
            {
                _owner = owner;
                _currency = currency;
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Notifies the owner's subscribers that this field has changed.
            /// </summary>
            /// ------------------------------------------------------------------
            public void NotifyUpdate()
            {
                // Raises the owner's event with the owner as sender, so subscribers cannot tell a
                // manual notify from one caused by a rate change.
                if (_owner.FieldChanged != null)
                    _owner.FieldChanged(_owner, new FieldChangedEventArgs(_owner, this));
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Get the column Id
            /// </summary>
            /// ------------------------------------------------------------------
            public string Id
            {
                get { return _currency.ToString(); }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Get the column index.
            /// </summary>
            /// ------------------------------------------------------------------
            public int Index
            {
                // Index is the enum's numeric value, which matches the position in _currencyList
                // only if CurrencyType members are numbered 0, 1, 2, ... in declaration order;
                // Enum.GetValues returns them sorted by value, so explicit or gapped values would
                // make Index disagree with this[int] and the enumerator.
                get { return (int)_currency; }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Get the value displayed to user
            /// </summary>
            /// ------------------------------------------------------------------
            public string DisplayName
            {
                get
                {
                    // Shown as base/quote, e.g. EUR/USD when MainCurrency is EUR and this column
                    // is USD.
                    return string.Format("{0}/{1}", _owner._rate.MainCurrency, _currency);
                }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Get a descrition of the field, <c>null</c> otherwise.
            /// </summary>
            /// <returns>A <see cref="System.String"/> that represents the descrition of the field.</returns>
            /// ------------------------------------------------------------------
            public string Description
            {
                get { return null; }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Get the format used to format on screen value.
            /// </summary>
            /// ------------------------------------------------------------------
            public IFormat Format
            {
                get { return _format; }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Is the column visible or not
            /// </summary>
            /// ------------------------------------------------------------------
            public bool Browsable
            {
                get { return true; }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Is the column bindable
            /// </summary>
            /// ------------------------------------------------------------------
            public bool Bindable
            {
                get { return true; }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Defines if writing is authorized.
            /// </summary>
            /// ------------------------------------------------------------------
            public bool Readonly
            {
                // The base currency's column compares against MainCurrency on every read, so if
                // MainCurrency changes, the read-only column moves with it without rebuilding
                // fields.
                get { return Equals(_owner._rate.MainCurrency, _currency); }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Get the custom editor to use, <c>null</c> otherwise
            /// </summary>
            /// ------------------------------------------------------------------
            public UITypeEditor Editor
            {
                get { return null; }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Get the instance type.
            /// </summary>
            /// ------------------------------------------------------------------
            public Type FieldType
            {
                get { return typeof(double); }
            }

            /// ------------------------------------------------------------------
            /// <summary>
            /// Get or set the field's value.
            /// </summary>
            /// ------------------------------------------------------------------
            public object Value
            {
                // Reads through to the live rate object each time, so the grid always sees the
                // current value and nothing is cached here.
                get { return _owner._rate[_currency].Rate; }
                // The cast unboxes, so the grid must hand over a boxed double (FieldType says so);
                // a boxed int or decimal throws InvalidCastException rather than converting.
                set { _owner._rate[_currency].Rate = (double)value; }
            }

            /// <summary>
            /// Get wether the current field value is a composite or not.
            /// </summary>
            public bool IsComposite
            {
                get { return false; }
            }

            /// <summary>
            /// Get the value indicating wether one or more columns are used to compute the value.
            /// </summary>
            public bool IsHierarchical
            {
                get { return false; }
            }

            /// <summary>
            /// Gets a reference to the parent accessor.
            /// </summary>
            public IDataAccessor DataAccessor
            {
                get { return _owner; }
            }

            private readonly CurrencyType _currency;
            private readonly CurrencyRow _owner;
        }

        #endregion

        #region Class Enumerator

        /// <summary>
        /// Class Enumerator.
        /// </summary>
        private class Enumerator : IEnumerator<IDataField>
        {
            #region Fields

            private readonly IEnumerator _baseEnumerator;
            private readonly CurrencyRow _owner;

            #endregion

            /// <summary>
            /// Initializes a new instance of the <see cref="Enumerator"/> class.
            /// </summary>
            /// <param name="owner">The owner.</param>
            public Enumerator(CurrencyRow owner)
            {
                // Enumeration uses a fresh copy of the enum values rather than _currencyList, so
                // enumerators share no state with the row or with each other.
                _baseEnumerator = Enum.GetValues(typeof(CurrencyType)).GetEnumerator();
                _owner = owner;
            }

            #region Implements IEnumerator<IDataField>

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            /// <returns>
            /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
            /// </returns>
            /// <exception cref="T:System.InvalidOperationException">The collection was modified after the enumerator was created. </exception>
            public bool MoveNext()
            {
                return _baseEnumerator.MoveNext();
            }

            /// <summary>
            /// Sets the enumerator to its initial position, which is before the first element in the collection.
            /// </summary>
            /// <exception cref="T:System.InvalidOperationException">The collection was modified after the enumerator was created. </exception>
            public void Reset()
            {
                _baseEnumerator.Reset();
            }

            /// <summary>
            /// Gets the current element in the collection.
            /// </summary>
            /// <returns>
            /// The current element in the collection.
            /// </returns>
            public IDataField Current
            {
                get
                {
                    // A new field object is built on every read, so two reads of Current are equal
                    // in content but not the same instance; nothing should rely on reference
                    // identity of fields.
                    return new CurrencyRowField(_owner, (CurrencyType)_baseEnumerator.Current);
                }
            }

            /// <summary>
            /// Gets the current element in the collection.
            /// </summary>
            /// <returns>
            /// The current element in the collection.
            /// </returns>
            /// <exception cref="T:System.InvalidOperationException">The enumerator is positioned before the first element of the collection or after the last element. </exception>
            object IEnumerator.Current
            {
                get { return Current; }
            }

            #endregion
        }

        #endregion
    }
}
